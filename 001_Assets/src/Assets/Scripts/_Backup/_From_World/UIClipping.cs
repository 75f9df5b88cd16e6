using UnityEngine;
using UnityExtensions;

namespace Game
{
    public class UIClipping : MonoBehaviour
    {
        [DecoLabel(Label = "Do not Edit at Runtime !!!")]

        [DecoLabel(Label = "Group Contains Childs to Clip")]
        [SerializeField] private RectTransform m_ClippingGroup;

        [DecoLabel(Label = "Rectangle of Clipping Area", OffsetPre = 16f)]
        [SerializeField] private RectTransform m_MaskRect;

        private Rect m_ClipRect = Rect.zero;

        private void Update()
        {
            if (m_ClippingGroup == null)
                return;

            Rect newRect = CalcClipRect();
            if (newRect != m_ClipRect)
            {
                m_ClipRect = newRect;
                UpdateClippingRect();
            }
        }

        private Rect CalcClipRect()
        {
            if (m_MaskRect == null || m_ClippingGroup == null)
                return Rect.zero;

            return m_MaskRect.rect;
        }

        private void UpdateClippingRect()
        {
            if (m_ClippingGroup == null)
                return;

            bool disable = m_ClipRect == Rect.zero;

            var tfcs = m_ClippingGroup.transform.GetComponentsInChildren<CanvasRenderer>(true);
            foreach (var tfc in tfcs)
            {
                if (disable)
                    tfc.DisableRectClipping();
                else
                    tfc.EnableRectClipping(m_ClipRect);
            }
        }
    }
}

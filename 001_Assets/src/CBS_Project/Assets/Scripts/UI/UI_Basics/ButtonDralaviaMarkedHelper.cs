/*
 * Keeps one marked flag and mirrors it onto a linked ButtonDRALAVIA and a set of GameObjects, so
 * that setting Marked pushes the value to the button's own Marked property and shows or hides each
 * non-null mark object.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    public class ButtonDralaviaMarkedHelper : MonoBehaviour
    {
        [SerializeField]
        private ButtonDRALAVIA m_MainButton;

        public ButtonDRALAVIA MainButton
        {
            get
            {
                return m_MainButton;
            }
        }

        [SerializeField]
        private GameObject[] m_MarkObjects;

        private bool m_bIsMarked;
        public bool Marked
        {
            get
            {
                return m_bIsMarked;
            }
            set
            {
                // The setter calls UpdateMarks even when the value is unchanged, so assigning the
                // same value again re-applies it to the button and objects.
                m_bIsMarked = value;
                UpdateMarks();
            }
        }

        private void UpdateMarks()
        {
            // Mark
            if (m_MainButton != null)
            {
                m_MainButton.Marked = Marked;
            }

            // Object
            foreach (GameObject item in m_MarkObjects)
            {
                if (item == null)
                    continue;
                item.SetActive(Marked);
            }
        }
    }
}

/*
 * Plays a hover sound when the event system's selected element moves from one Selectable to
 * another, checked once per frame. The static Instance points to the last instance to wake.
 * DisableTracingForLoopCount pauses checking for a number of frames and forgets the last
 * selection, so the first selection after the pause is silent.
 */
using Game.Sound;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game
{
    public class UiSelectableHoverTracer : MonoBehaviour
    {
        public static UiSelectableHoverTracer Instance;
        private Selectable m_LastSelectedUI;
        private int m_DelayTracing;

        /// <summary>
        /// A count of zero or less ends any pause at once and keeps the last selection.
        /// </summary>
        public void DisableTracingForLoopCount(int _count)
        {
            if (_count <= 0)
            {
                m_DelayTracing = 0;
                return;
            }
            m_DelayTracing = _count;
            m_LastSelectedUI = null;
        }

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            Instance = null;
        }

        private void Update()
        {
            if (EventSystem.current == null)
            {
                return;
            }

            if (m_DelayTracing > 0)
            {
                m_LastSelectedUI = null;
                m_DelayTracing--;
                return;
            }

            GameObject goSelected = EventSystem.current.currentSelectedGameObject;
            Selectable selUI = null;
            if (goSelected != null)
            {
                selUI = goSelected.GetComponent<Selectable>();
                // The sound needs both a previous selection and a different new one. Going from
                // nothing to a selectable, for example after a pause, is silent.
                if (selUI != m_LastSelectedUI && selUI != null && m_LastSelectedUI != null)
                {
                    CSoundManager.PlayHover(false);
                }
            }

            // This is also set when nothing is selected, so deselecting and then reselecting the
            // same element makes no sound.
            m_LastSelectedUI = selUI;
        }
    }
}

/*
 * Holds the pause menu buttons set in the inspector and switches whether they are interactable.
 * OnEnterMain turns them on only while CHudPause has set EnterTriggerEnabled for the main tab.
 */
namespace Game.HudPause
{
    public class CPauseHudMono : UnityEngine.MonoBehaviour
    {
        public bool EnterTriggerEnabled { get; set; }

        [UnityEngine.SerializeField] private UnityEngine.UI.ButtonDRALAVIA[] m_Buttons = new UnityEngine.UI.ButtonDRALAVIA[] { };


        private void OnEnterMain()
        {
            if (!EnterTriggerEnabled) { return; }

            SetButtonsInteractable(true);
        }

        public void SetButtonsInteractable(bool _bEnabled)
        {
            foreach (UnityEngine.UI.ButtonDRALAVIA btn in m_Buttons)
            {
                if (btn == null) { continue; }

                btn.interactable = _bEnabled;

                // When enabling, the button that is the EventSystem's first selection is
                // deselected and selected again, so its selected state is refreshed.
                if (_bEnabled && UnityEngine.EventSystems.EventSystem.current.firstSelectedGameObject == btn.gameObject)
                {
                    UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
                    UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(btn.gameObject);
                }
            }
        }
    }
}

/*
 * Drives the shared forward/back bar of the pause HUD. CHudPause decides which directions are
 * allowed and their text ids, and this component shows the matching input hints. A bar button
 * press, or a submit or cancel input, is passed back to CHudPause as DoForwardHandling or
 * DoBackHandling once a 0.25 second cooldown has run out. The cooldown counts unscaled time
 * because the pause sets Time.timeScale to 0.
 */
namespace Game.HudPause
{
    public class CPauseBaseForwardBack : CPauseBaseComponent
    {
        private UnityEngine.UI.ObjectDRALAVIA m_Forward = null;
        private UnityEngine.UI.ObjectDRALAVIA m_Back = null;

        private UnityEngine.UI.ButtonDRALAVIA m_BtnForward = null;
        private UnityEngine.UI.ButtonDRALAVIA m_BtnBack = null;

        private UnityEngine.UI.TextAssignerFetcherDRALAVIA m_TextsForward = null;
        private UnityEngine.UI.TextAssignerFetcherDRALAVIA m_TextsBackward = null;

        private bool m_ForwardAllowed = false;
        private bool m_BackAllowed = false;

        /// <summary>
        /// Cooldown length, applied on activation and after each result.
        /// </summary>
        private const float m_ResultDelayConst = 0.25f;
        private float m_ResultDelay = m_ResultDelayConst;
        
        protected override void OnInitGuiElements()
        {
            base.OnInitGuiElements();

            m_Forward = FindElement<UnityEngine.UI.ObjectDRALAVIA>("info_InputButtonForward", true);
            m_Forward.SetActive(false);
            m_Back = FindElement<UnityEngine.UI.ObjectDRALAVIA>("info_InputButtonBack", true);
            m_Back.SetActive(false);

            m_BtnForward = FindElement<UnityEngine.UI.ButtonDRALAVIA>("btn_Forward", true);
            m_BtnBack = FindElement<UnityEngine.UI.ButtonDRALAVIA>("btn_Back", true);

            m_TextsForward = FindElement<UnityEngine.UI.TextAssignerFetcherDRALAVIA>("info_InputButtonForward", true);
            m_TextsBackward = FindElement<UnityEngine.UI.TextAssignerFetcherDRALAVIA>("info_InputButtonBack", true);
        }

        /// <summary>
        /// Activation clears both permissions and hides the hints. SetupForwardBack must therefore
        /// run after Active is set, which is the order ChangeBaseForwardBack uses.
        /// </summary>
        protected override void OnActivate()
        {
            base.OnActivate();

            m_ForwardAllowed = false;
            m_BackAllowed = false;

            m_ResultDelay = m_ResultDelayConst;

            UpdateLayout();
        }

        protected override void OnDeactivate()
        {
            base.OnDeactivate();
        }
        
        public override void OnUGuiButtonReleased(UnityEngine.UI.Selectable _Button, string _EventIdentifier)
        {
            base.OnUGuiButtonReleased(_Button, _EventIdentifier);

            // A button press counts only once the cooldown is within 0.001 of zero and the
            // direction is allowed.
            if (_Button.Equals(m_BtnForward) && m_ForwardAllowed && m_ResultDelay <= 0.001f)
            {
                DoResultHandling(true);

                return;
            }

            if (_Button.Equals(m_BtnBack) && m_BackAllowed && m_ResultDelay <= 0.001f)
            {
                DoResultHandling(false);
                return;
            }
        }

        public void SetupForwardBack(bool _allowForward, bool _allowBackward, int _forwardTxtId, int _backwardTxtId)
        {
            m_ForwardAllowed = _allowForward;
            m_BackAllowed = _allowBackward;

            // The text id goes into slot 1 of the hint's text fetcher; a negative id keeps the
            // current text.
            if (_forwardTxtId >= 0 && m_TextsForward != null) { m_TextsForward.SetLocaId(1, _forwardTxtId); }
            if (_backwardTxtId >= 0 && m_TextsBackward != null) { m_TextsBackward.SetLocaId(1, _backwardTxtId); }

            UpdateLayout();
        }

        public void SelectBackAsDefault()
        {
            // Without a back button, the first selection is cleared.
            if (m_BtnBack == null) { SetupFirstSelected((UnityEngine.UI.Selectable)null); return; }

            SetupFirstSelected(m_BtnBack);
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            // Example: 0.25 at 60 fps reaches 0 after about 15 frames. The value is clamped so it
            // never goes negative.
            if (m_ResultDelay > 0.0f)
            {
                m_ResultDelay -= UnityEngine.Time.unscaledDeltaTime;

                if (m_ResultDelay < 0.0f) { m_ResultDelay = 0.0f; }
            }

            if (m_ResultDelay <= 0.01f)
            {
                bool bSubmit = Game.Input.InputHandler.PlayerInput.Gui_Submit(false);
                bool bCancel = Game.Input.InputHandler.PlayerInput.Gui_Cancel();

                // Submit wins when submit and cancel arrive in the same frame.
                if (bSubmit && m_ForwardAllowed) { DoResultHandling(true); return; }

                if (bCancel && m_BackAllowed) { DoResultHandling(false); }
            }
        }

        private void UpdateLayout()
        {
            m_Forward.SetActive(m_ForwardAllowed);
            m_Back.SetActive(m_BackAllowed);
        }

        private void DoResultHandling(bool _bForward)
        {
            // Restarting the cooldown stops one press from acting again in the following frames.
            m_ResultDelay = m_ResultDelayConst;

            if (_bForward) { PauseLogic.DoForwardHandling(); return; }

            PauseLogic.DoBackHandling();
        }
    }
}

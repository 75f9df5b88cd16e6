/*
 * Shared forward/back bar with two input-hint objects and two buttons. The screen logic sets the
 * allowed directions and the label ids through SetupForwardBack. The bar then turns a released
 * button, or menu submit/cancel input, into a call to the screen's DoForwardHandling or
 * DoBackHandling. A 0.25 s cooldown blocks repeated triggers; it is reset on activation and after
 * each accepted press. Nothing is forwarded while a requester dialog is active.
 */
using Game.Input;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Menu
{
    // Base class that holds ForwardBack UI handling.
    public class CMenuBaseForwardBackComponent : CMenuBaseComponent
    {
        // Forward/Back handling members
        private ObjectDRALAVIA m_Forward;
        private ObjectDRALAVIA m_Back;
        private ButtonDRALAVIA m_BtnForward;
        private ButtonDRALAVIA m_BtnBack;
        private TextAssignerFetcherDRALAVIA m_TextsForward;
        private TextAssignerFetcherDRALAVIA m_TextsBackward;
        /// <summary>
        /// Both flags are false after every activation until SetupForwardBack sets them, so a
        /// freshly activated bar ignores all input.
        /// </summary>
        private bool m_ForwardAllowed = false;
        private bool m_BackAllowed = false;
        
        private const float m_ResultDelayConst = 0.25f;
        /// <summary>
        /// Cooldown in seconds. Input is accepted only after it has counted down to near zero.
        /// </summary>
        private float m_ResultDelay = m_ResultDelayConst;

        protected override void OnInitGuiElements()
        {
            base.OnInitGuiElements();

            // Base forward/back
            m_Forward = FindElement<ObjectDRALAVIA>("info_InputButtonForward");
            // Hints start hidden. UpdateLayout shows them according to the allowed flags.
            m_Forward.SetActive(false);
            m_Back = FindElement<ObjectDRALAVIA>("info_InputButtonBack");
            m_Back.SetActive(false);
            m_BtnForward = FindElement<ButtonDRALAVIA>("btn_Forward");
            m_BtnBack = FindElement<ButtonDRALAVIA>("btn_Back");
            // Looks up the same named objects as the hints, this time as text assigners that hold
            // the label ids.
            m_TextsForward = FindElement<TextAssignerFetcherDRALAVIA>("info_InputButtonForward");
            m_TextsBackward = FindElement<TextAssignerFetcherDRALAVIA>("info_InputButtonBack");
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            // ChangeBaseForwardBack sets Active before calling SetupForwardBack, so this reset is
            // immediately followed by the real flags.
            m_ForwardAllowed = false;
            m_BackAllowed = false;

            m_ResultDelay = m_ResultDelayConst;

            UpdateLayout();
        }

        protected override void OnDeactivate()
        {
            base.OnDeactivate();
        }

        public override void OnUGuiButtonReleased(Selectable _Button, string _EventIdentifier)
        {
            base.OnUGuiButtonReleased(_Button, _EventIdentifier);

            if (_Button.Equals(m_BtnForward))
            {
                if (m_ForwardAllowed == true)
                {
                    // OnUpdate clamps the countdown at exactly 0, so a click passes this check
                    // only once the whole cooldown has elapsed.
                    if (m_ResultDelay <= 0.001f)
                    {
                        DoResultHandling(true);
                    }
                }
            }
            else if (_Button.Equals(m_BtnBack))
            {
                if (m_BackAllowed == true)
                {
                    if (m_ResultDelay <= 0.001f)
                    {
                        DoResultHandling(false);
                    }
                }
            }
        }

        // ######################################### PUBLIC INTERFACE ########################################
        public void SetupForwardBack(bool _allowForward, bool _allowBackward, int _forwardTxtId, int _backwardTxtId)
        {
            m_ForwardAllowed = _allowForward;
            m_BackAllowed = _allowBackward;
            // A negative id leaves the current label unchanged. Labels are written into slot 1 of
            // the text assigner.
            if (_forwardTxtId >= 0)
            {
                if (m_TextsForward != null)
                {
                    m_TextsForward.SetLocaId(1, _forwardTxtId);
                }
            }
            if (_backwardTxtId >= 0)
            {
                if (m_TextsBackward != null)
                {
                    m_TextsBackward.SetLocaId(1, _backwardTxtId);
                }
            }

            UpdateLayout();
        }

        /// <summary>
        /// Without a back button, no first selection is set.
        /// </summary>
        public void SelectBackAsDefault()
        {
            if (m_BtnBack == null)
            {
                SetupFirstSelected(null);
            }
            else
            {
                SetupFirstSelected(m_BtnBack);
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            // Example: after a reset to 0.25, at about 0.0167 s per frame (60 fps), roughly 15
            // frames pass before input is accepted again.
            if (m_ResultDelay > 0)
            {
                m_ResultDelay -= Time.deltaTime;
                if (m_ResultDelay < 0)
                {
                    m_ResultDelay = 0;
                }
            }

            if (m_ResultDelay <= 0.01f)
            {
                // Submit is checked before cancel, so if both arrive in the same frame, only
                // forward is handled.
                if (InputHandler.PlayerInput.Gui_Submit() && (m_ForwardAllowed == true))
                {
                    DoResultHandling(true);
                }
                else if (InputHandler.PlayerInput.Gui_Cancel() && (m_BackAllowed == true))
                {
                    DoResultHandling(false);
                }
            }
        }

        // ######################################### INTERNALS ########################################
        private void UpdateLayout()
        {
            m_Forward.SetActive(m_ForwardAllowed);
            m_Back.SetActive(m_BackAllowed);
        }

        private void DoResultHandling(bool _bForward)
        {
            // The cooldown restarts before the request check, so even a press that is ignored
            // while a dialog is open blocks input for another 0.25 s.
            m_ResultDelay = m_ResultDelayConst;

            if (MenuLogic.IsRequestActive())
            {
                return;
            }

            if (_bForward)
            {
                MenuLogic.DoForwardHandling();
            }
            else
            {
                MenuLogic.DoBackHandling();
            }
        }
    }
}

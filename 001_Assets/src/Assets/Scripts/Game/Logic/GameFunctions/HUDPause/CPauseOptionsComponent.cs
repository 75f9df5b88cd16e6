using System;
using Game.Menu;
using Game.Sound;
using UnityEngine;
using UnityEngine.UI;

namespace Game.HudPause
{
    /// <summary>
    /// Options page of the pause menu: a button list that opens one of three sub pages. m_BtnToSub
    /// and m_SubComponents are indexed by (int)eOptionsSubComp. SOUND, LANGUAGE and CONTROLS must
    /// therefore stay at 0, 1 and 2, with MAX after them.
    /// </summary>
    public class CPauseOptionsComponent : CPauseBaseComponent
    {
        private ButtonDRALAVIA[] m_BtnToSub = new ButtonDRALAVIA[3];
        private CPauseBaseComponent[] m_SubComponents = new CPauseBaseComponent[3];

        /// <summary>
        /// MAX means no sub page is open and the button list is shown.
        /// </summary>
        private eOptionsSubComp m_eActiveComp = eOptionsSubComp.MAX;

        private RectTransform m_optionsBtnWrapper;
        private RectTransform m_optionsSubWrapper;

        protected override void OnInitGuiElements()
        {
            base.OnInitGuiElements();

            // Each slot must match its enum value, since every lookup goes through
            // (int)eOptionsSubComp.
            m_SubComponents[0] = new CPauseSoundComponent();
            m_SubComponents[0].Init(PauseLogic, FindTransform("Options_Sub_Sound", true), false, false);
            m_SubComponents[1] = new CPauseLanguageComponent();
            m_SubComponents[1].Init(PauseLogic, FindTransform("Options_Sub_Language", true), false, false);
            m_SubComponents[2] = new CPauseControllerComponent();
            m_SubComponents[2].Init(PauseLogic, FindTransform("Options_Sub_Controls", true), false, false);

            for (int i = 0; i < m_SubComponents.Length; i++)
            {
                if (m_SubComponents[i] != null)
                {
                    PauseLogic.AddGuiComponent(m_SubComponents[i]);
                }
            }

            m_BtnToSub[0] = this.FindElement<ButtonDRALAVIA>("btn_Sound");
            m_BtnToSub[1] = this.FindElement<ButtonDRALAVIA>("btn_Language");
            m_BtnToSub[2] = this.FindElement<ButtonDRALAVIA>("btn_Controls");

            m_optionsBtnWrapper = FindTransform("Grp_OptionBtn", true);
            m_optionsSubWrapper = FindTransform("Grp_OptionSub", true);
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            SetupFirstSelected(m_BtnToSub[0]);

            // Buttons of menus listed in s_disabledMenues are made non-interactable. The null
            // check also skips buttons that were not found.
            Constants.s_disabledMenues.ForEach(subComp =>
            {
                var button = m_BtnToSub.GetValueOrNull((int)subComp);

                if (button)
                {
                    button.interactable = false;
                }
            });

        }

        protected override void OnDeactivate()
        {
            base.OnDeactivate();

            for (int i = 0; i < m_SubComponents.Length; i++)
            {
                if (m_SubComponents[i] != null)
                {
                    m_SubComponents[i].Active = false;
                }
            }
        }

        public override void OnUGuiButtonReleased(Selectable _Button, string _EventIdentifier)
        {
            base.OnUGuiButtonReleased(_Button, _EventIdentifier);

            // WE CASTN'T JUST DO A TRYPARSE ON THE EVENT IDENTIFIER NAME, BECAUSE THE ENUM-VALUE-NAME DIFFER!
            foreach (eOptionsSubComp eOptionsSubComp in Enum.GetValues(typeof(eOptionsSubComp)))
            {
                // Only a switch that actually happens plays the button sound and ends the loop.
                // Pressing the button of the open page, or any page while another is open, does
                // nothing.
                if (eOptionsSubComp != eOptionsSubComp.MAX && _Button == m_BtnToSub[(int)eOptionsSubComp])
                {
                    if (TryEnableOptionsSubComp(eOptionsSubComp))
                    {
                        CSoundManager.PlayButtonSound(false);
                        break;
                    }
                }
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        /// <summary>
        /// Returns to the button list, so no sub page stays open across a pause menu switch.
        /// </summary>
        public void NotifyPauseMenuSwitch()
        {
            TryEnableOptionsSubComp(eOptionsSubComp.MAX);
        }

        /// <summary>
        /// Handles the enabling/disabling of actual options subcomponents..
        /// This method will check for state change first. State change means active=>notactive, not_active=>active, _eComp != m_eActiveComp
        /// On a state change it activates the requested subcomponent, reconfigures the forward/back navigation buttons,
        /// enables/disables the Sound/Language/Control options buttons and sets their marked state, and
        /// disables/enables the game object containing the buttons and the game object containing the content window.
        /// </summary>
        /// <param name="_eComp"> The sub-component that we want to be activated. If the subcomponent is of enum type "MAX", we will
        /// go back to the buttons (and disable all subcomponents along the way).
        /// </param>
        /// <returns>True if an actual state change occured. False otherwise</returns>
        private bool TryEnableOptionsSubComp(eOptionsSubComp _eComp)
        {
            if (m_eActiveComp == _eComp)
            {
                // STATE DID NOT CHANGE -> NOT CONTINUING
                return false;
            }
            
            if (m_eActiveComp != eOptionsSubComp.MAX && _eComp != eOptionsSubComp.MAX)
            {
                // THIS SHOULD NEVER HAPPEN! WE MUST BE IN STATE (NON_ACTIVE) or (ACTIVE | MAX) WHEN THIS FUNCTION EXECUTES
                return false;
            }

            // The only allowed moves are MAX to a page and a page back to MAX. Going from one page
            // to another has to pass through MAX.
            m_eActiveComp = _eComp;
            HandleSubEnable(m_eActiveComp);
            return true;
        }

        /// <summary>
        /// Applies a state to the whole page. It shows either the button list (MAX) or the sub page
        /// wrapper, activates only the chosen sub component, and marks that component's button.
        /// </summary>
        private void HandleSubEnable(eOptionsSubComp _eComp)
        {
            m_optionsBtnWrapper.gameObject.SetActive(_eComp == eOptionsSubComp.MAX);
            m_optionsSubWrapper.gameObject.SetActive(_eComp != eOptionsSubComp.MAX);

            foreach (eOptionsSubComp eOptionsSubComp in Enum.GetValues(typeof(eOptionsSubComp)))
            {
                if (eOptionsSubComp != eOptionsSubComp.MAX)
                {
                    if (m_SubComponents[(int)eOptionsSubComp] != null)
                    {
                        m_SubComponents[(int)eOptionsSubComp].Active = (_eComp == eOptionsSubComp);
                    }

                    switch (_eComp)
                    {
                        case eOptionsSubComp.SOUND:
                        case eOptionsSubComp.CONTROLS:
                            // The forward/back setting depends only on _eComp. SOUND and CONTROLS
                            // pass false first; LANGUAGE and MAX pass true. The call repeats for
                            // each enum value with the same arguments.
                            PauseLogic.ChangeBaseForwardBack(false, true);
                            break;
                        default:
                            PauseLogic.ChangeBaseForwardBack(true, true);
                            break;
                    }

                    if (m_BtnToSub[(int)eOptionsSubComp] != null)
                    {
                        // Buttons are usable only on the button list, and never for menus in
                        // s_disabledMenues.
                        m_BtnToSub[(int)eOptionsSubComp].interactable
                            = ((_eComp == eOptionsSubComp.MAX) && Constants.s_disabledMenues.IndexOf(eOptionsSubComp) == -1);

                        m_BtnToSub[(int)eOptionsSubComp].Marked = (_eComp == eOptionsSubComp);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false when it closed a sub page, meaning back was handled here. Returns true
        /// when already on the button list, so the caller handles back itself. After closing,
        /// selection returns to the button of the page that was closed.
        /// </summary>
        public override bool NotifyBack()
        {
            var oldActiveComp = m_eActiveComp;

            if (TryEnableOptionsSubComp(eOptionsSubComp.MAX))
            {
                switch (oldActiveComp)
                {
                    case eOptionsSubComp.SOUND:
                        SetupFirstSelected(m_BtnToSub[0]);
                        break;
                    case eOptionsSubComp.LANGUAGE:
                        SetupFirstSelected(m_BtnToSub[1]);
                        break;

                    case eOptionsSubComp.CONTROLS:
                        SetupFirstSelected(m_BtnToSub[2]);
                        break;
                }

                return false;
            }
            return true;
        }
    }
}

/*
 * Modal requester dialog: a title, a description and up to two buttons, configured from
 * CRequesterParams. In external mode it saves the enabled input maps on activation, limits input
 * to the menus category, and restores the saved maps on deactivation. In that mode it reports the
 * choice once through the result callback. Otherwise presses go to the screen logic's forward/back
 * handling, like the base bar. Button releases and submit/cancel are accepted after the same 0.25
 * s cooldown, and InitSelection sets the gamepad navigation between the buttons.
 */
using Game.Input;
using Rewired;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Menu
{
    // Parameter transport class for requester
    public class CRequesterParams
    {
        /// <summary>
        /// Localisation ids written into slots 1 and 2 of the request box.
        /// </summary>
        public int TitleTxtId;
        public int DescTxtId;
        public bool AllowForward = true;
        public bool AllowBackward = true;
        /// <summary>
        /// Default button labels. A negative id keeps whatever label is already shown.
        /// </summary>
        public int ForwardTxtId = 102;
        public int BackwardTxtId = 103;

        public Action<bool> ResultCallback;   // false = abort, true = executed
    }

    // Base class that supports request handling
    public class CMenuBaseRequesterComponent : CMenuBaseComponent
    {
        /// <summary>
        /// Fixed at construction. The menu screen builds its requester with false.
        /// </summary>
        public bool ExternalMode = false;
        private TextAssignerFetcherDRALAVIA m_RequestBox;
        private ObjectDRALAVIA m_Forward;
        private ObjectDRALAVIA m_Back;
        private TextAssignerFetcherDRALAVIA m_TextsForward;
        private TextAssignerFetcherDRALAVIA m_TextsBackward;
        private ButtonDRALAVIA m_ButtonForward;
        private ButtonDRALAVIA m_ButtonBackward;

        private bool m_ForwardAllowed = false;
        private bool m_BackAllowed = false;

        private const float m_ResultDelayConst = 0.25f;
        private float m_ResultDelay = m_ResultDelayConst;

        private Action<bool> m_ResultCallback;
        /// <summary>
        /// Captured only in external mode, on activation, and handed back to the input handler on
        /// deactivation.
        /// </summary>
        private List<int> m_EnabledRewiredInputMapsBeforeOpening;

        public CMenuBaseRequesterComponent(bool _externalMode)
        {
            ExternalMode = _externalMode;
        }

        protected override void OnInitGuiElements()
        {
            base.OnInitGuiElements();

            // Requester box
            m_RequestBox = FindElement<TextAssignerFetcherDRALAVIA>("Request_Box");
            m_Forward = FindElement<ObjectDRALAVIA>("obj_PlatformCtr_Forward");
            m_Forward.SetActive(false);
            m_Back = FindElement<ObjectDRALAVIA>("obj_PlatformCtrl_Back");
            m_Back.SetActive(false);
            // Uses the same objects as the hints, this time as text assigners for the button
            // labels.
            m_TextsForward = FindElement<TextAssignerFetcherDRALAVIA>("obj_PlatformCtr_Forward");
            m_TextsBackward = FindElement<TextAssignerFetcherDRALAVIA>("obj_PlatformCtrl_Back");
            m_ButtonForward = FindElement<ButtonDRALAVIA>("btn_Forward");
            m_ButtonBackward = FindElement<ButtonDRALAVIA>("btn_Back");
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            m_ForwardAllowed = false;
            m_BackAllowed = false;

            m_ResultDelay = m_ResultDelayConst;

            // Saves the current input maps before narrowing input to menus, so OnDeactivate can
            // undo the change.
            if(ExternalMode == true)
            {
                m_EnabledRewiredInputMapsBeforeOpening = InputHandler.Instance.GetEnabledMaps();
                InputHandler.Instance.SetSingleMapEnabeldByCategoryId(InputHandler.CID_CATEGORY_MENUS);
            }

            UpdateLayout();
        }

        protected override void OnDeactivate()
        {
            base.OnDeactivate();

            if(ExternalMode == true)
            {
                InputHandler.Instance.SetEnabledMaps(m_EnabledRewiredInputMapsBeforeOpening);
            }
        }

        public override void OnUGuiButtonReleased(Selectable _Button, string _EventIdentifier)
        {
            base.OnUGuiButtonReleased(_Button, _EventIdentifier);

            if (_Button.Equals(m_ButtonForward))
            {
                if (m_ForwardAllowed == true)
                {
                    if (m_ResultDelay <= 0.001f)
                    {
                        DoResultHandling(true);
                    }
                }
            }
            else if (_Button.Equals(m_ButtonBackward))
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

        public void Setup(CRequesterParams _params)
        {
            // Title and description are always written. A negative id is passed on unchanged here,
            // unlike the button labels.
            m_RequestBox.SetLocaId(1, _params.TitleTxtId);
            m_RequestBox.SetLocaId(2, _params.DescTxtId);

            m_ForwardAllowed = _params.AllowForward;
            m_BackAllowed = _params.AllowBackward;
            
            if (_params.ForwardTxtId >= 0)
            {
                if (m_TextsForward != null)
                {
                    m_TextsForward.SetLocaId(1, _params.ForwardTxtId);
                }
            }
            if (_params.BackwardTxtId >= 0)
            {
                if (m_TextsBackward != null)
                {
                    m_TextsBackward.SetLocaId(1, _params.BackwardTxtId);
                }
            }

            // Stored for external mode only. In the other mode presses go to the screen logic and
            // the callback is never called.
            m_ResultCallback = _params.ResultCallback;

            UpdateLayout();
            // Selection and navigation are set after the layout, based on the flags just set.
            InitSelection();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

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
                // Submit wins over cancel if both occur in the same frame.
                if(InputHandler.PlayerInput.Gui_Submit() && (m_ForwardAllowed == true))
                {
                    DoResultHandling(true);
                }
                else if(InputHandler.PlayerInput.Gui_Cancel() && (m_BackAllowed == true))
                {
                    DoResultHandling(false);
                }
            }
        }

        // ######################################### INTERNALS ########################################
        void InitSelection()
        {
            // With no buttons, nothing is selected. With only one button, that button gets
            // selection and navigation is turned off. With both, back is selected first and
            // left/right moves between the two.
            if ((m_ForwardAllowed == false) && (m_BackAllowed == false))
            {
                SetupFirstSelected((Selectable)null);
            }
            else
            {
                if (m_BackAllowed == true)
                {
                    SetupFirstSelected(m_ButtonBackward);
                    if (m_ForwardAllowed == true)
                    {
                        // Navigation is a struct, so each copy is changed and then assigned back
                        // to its button.
                        var forwardNav = m_ButtonForward.navigation;
                        var backNav = m_ButtonBackward.navigation;
                        forwardNav.mode = Navigation.Mode.Explicit;
                        // Left and right both jump to the other button, so moving past either end
                        // wraps around. Up and down are cleared so focus cannot leave the dialog.
                        forwardNav.selectOnLeft = m_ButtonBackward;
                        forwardNav.selectOnRight = m_ButtonBackward;
                        forwardNav.selectOnUp = null;
                        forwardNav.selectOnDown = null;
                        backNav.mode = Navigation.Mode.Explicit;
                        backNav.selectOnLeft = m_ButtonForward;
                        backNav.selectOnRight = m_ButtonForward;
                        backNav.selectOnUp = null;
                        backNav.selectOnDown = null;
                        m_ButtonForward.navigation = forwardNav;
                        m_ButtonBackward.navigation = backNav;
                    }
                    else
                    {
                        var backNav = m_ButtonBackward.navigation;
                        // A lone button gets no navigation, so directional input cannot move focus
                        // away from it.
                        backNav.mode = Navigation.Mode.None;
                        m_ButtonBackward.navigation = backNav;
                    }
                }
                else
                {
                    // Only forward is visible
                    SetupFirstSelected(m_ButtonForward);
                    var forwardNav = m_ButtonForward.navigation;
                    forwardNav.mode = Navigation.Mode.None;
                    m_ButtonForward.navigation = forwardNav;
                }
            }
        }

        private void UpdateLayout()
        {
            m_Forward.SetActive(m_ForwardAllowed);
            m_Back.SetActive(m_BackAllowed);
        }

        private void DoResultHandling(bool _bForward)
        {
            // The cooldown restarts on every accepted press, including in external mode when no
            // callback is set. In that case the dialog stays open.
            m_ResultDelay = m_ResultDelayConst;

            if (ExternalMode == true)
            {
                if(m_ResultCallback != null)
                {
                    // Deactivating first restores the saved input maps before the caller's code
                    // runs.
                    Active = false;

                    Action<bool> callback = m_ResultCallback;
                    // The callback is cleared before it is invoked, so it fires at most once per
                    // Setup and may call Setup again to open a new request.
                    m_ResultCallback = null;

                    callback(_bForward);
                }
            }
            else
            {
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
}

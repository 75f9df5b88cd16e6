/*
 * Runs the menu scene. On start it builds the main, shop-links, end-screen, requester and
 * forward/back components, each bound to a named transform, and limits input to the menus
 * category. Each update counts down a short loading delay and advances the loading screen's
 * progress bar. When the delay runs out, or no loading screen is shown, it hides the loader and
 * opens the start screen given in the logic params. Visited screens sit on a stack along with the
 * selection they had, so back navigation can pop to the previous screen and restore its focus.
 * Components call back into this class to switch screens, set the shared forward/back bar and open
 * or close the requester dialog.
 */
using Game.Input;
using Game.Worldmap;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game.Menu
{
    // Logic Params
    public class CDralaviaMenuScreenParam : CLogicParams
    {
        /// <summary>
        /// Screen that opens once loading finishes. CREDITS also places MAIN underneath it on the
        /// stack, so back returns to the main menu.
        /// </summary>
        public CDralaviaMenuScreen.MenuScreens startScreen = CDralaviaMenuScreen.MenuScreens.MAIN;

        public CDralaviaMenuScreenParam()
        {
        }

        /// <summary>
        /// Lets the caller choose the screen that opens after the loading delay, instead of the
        /// MAIN default.
        /// </summary>
        public CDralaviaMenuScreenParam(CDralaviaMenuScreen.MenuScreens _screen)
        {
            startScreen = _screen;
        }
    }

    /// <summary>
    /// The per-screen components are created in OnStart, so SwitchMenu, ShowComponent and the
    /// forward/back and request members need OnStart to have run first.
    /// </summary>
    public class CDralaviaMenuScreen : CGuiLogicBase
    {
        // ######################################### INTERNAL TYPES ########################################
        public enum MenuScreens
        {
            /// <summary>
            /// Default value of a fresh stack element. FetchScreenComponent maps it to no
            /// component.
            /// </summary>
            NONE = -1,

            MAIN = 0,
            SHOPLINKS,
            CREDITS,
            /// <summary>
            /// FetchScreenComponent has no case for this value, so SwitchMenu(WORLDMAP) returns
            /// without pushing anything or changing the visible screen.
            /// </summary>
            WORLDMAP
        };

        /// <summary>
        /// One visited screen. SwitchMenu saves the two selection fields from the EventSystem when
        /// the screen is covered, and DoBackHandling puts them back when it is uncovered.
        /// </summary>
        class ScreenStackElement
        {
            public MenuScreens screen = MenuScreens.NONE;
            public CMenuBaseComponent component = null;
            public GameObject firstSelected = null;
            public GameObject currentSelected = null;
        }

        // ######################################### MEMBERS ########################################
        private ImageDRALAVIA m_BackgroundImage;
        /// <summary>
        /// The top element is the visible screen. The bottom element is never popped, so back
        /// navigation always leaves at least one screen.
        /// </summary>
        private Stack<ScreenStackElement> m_ScreenStack = new Stack<ScreenStackElement>();
        /// <summary>
        /// Keeps the MAIN start screen unless OnParams receives a CDralaviaMenuScreenParam.
        /// </summary>
        private CDralaviaMenuScreenParam m_Params = new CDralaviaMenuScreenParam();

        // Screen Components
        private CMenuMainMenuComponent m_compMain;
        private CMenuShopLinksComponent m_compShopLinks;
        private CMenuEndMenuPromoComponent m_compEndScreen;
        private CMenuBaseRequesterComponent m_compBaseRequester;
        private CMenuBaseForwardBackComponent m_compBaseForwardBack;

        /// <summary>
        /// Set only at the very end of OnStart, after every component exists. IsInitDone exposes
        /// it.
        /// </summary>
        private bool m_InitDone = false;
        // Timer to keep the loading screen
        private float m_fLoadingDelay = 0.75f;
        // ######################################### SINGLETON ################
        private static CDralaviaMenuScreen m_Instance = null;

        // ######################################### PROPERTIES ########################################
        public ImageDRALAVIA BackgroundImage
        {
            get { return m_BackgroundImage; }
        }

        public bool IsInitDone
        {
            get { return m_InitDone; }
        }

        public static CDralaviaMenuScreen Instance
        {
            get { return m_Instance; }
        }

        // ######################################### CONSTRUCTION ########################################
        public CDralaviaMenuScreen()
        {
            // Scene this logic is loaded with; it is shown as a full screen, not a popup.
            Scene = "Menu_Promo";
            IsPopup = false;
        }

        // ######################################### APPLICATION ########################################
        public override void OnPostConstruct()
        {
            base.OnPostConstruct();
        }

        public override void OnParams(CLogicParams _Params)
        {
            base.OnParams(_Params);
            // Parameters of any other type are ignored, so the previous m_Params (by default a
            // MAIN start) stays in place.
            if (_Params is CDralaviaMenuScreenParam)
            {
                m_Params = _Params as CDralaviaMenuScreenParam;
            }
        }

        public override void OnStart()
        {
            base.OnStart();
            // The static instance is published before the components are created, and OnEnd clears
            // it again.
            m_Instance = this;

            m_BackgroundImage = FindElement<ImageDRALAVIA>("Background");

            // Init menu components

            // Create main menu
            m_compMain = new CMenuMainMenuComponent();
            m_compMain.Init(this, FindTransform("Main_Menu"), false, false);
            AddGuiComponent(m_compMain);

            // Create shoplinks
            m_compShopLinks = new CMenuShopLinksComponent();
            m_compShopLinks.Init(this, FindTransform("Shoplinks_Menu"), false, false);
            AddGuiComponent(m_compShopLinks);

            // Create endscreen
            m_compEndScreen = new CMenuEndMenuPromoComponent();
            m_compEndScreen.Init(this, FindTransform("EndScreen_Menu"), false, false);
            AddGuiComponent(m_compEndScreen);

            // Base request handler
            m_compBaseRequester = new CMenuBaseRequesterComponent(false);
            // External mode is off here, so the requester's button presses go to
            // DoForwardHandling/DoBackHandling instead of to a result callback.
            m_compBaseRequester.Init(this, FindTransform("Requester"), false, false);
            AddGuiComponent(m_compBaseRequester);

            // Base Forward/Back handler
            m_compBaseForwardBack = new CMenuBaseForwardBackComponent();
            m_compBaseForwardBack.Init(this, FindTransform("Base_Forward/Back"), false, false);
            AddGuiComponent(m_compBaseForwardBack);

            // Only the menus input category stays enabled while this screen runs.
            InputHandler.Instance.SetSingleMapEnabeldByCategoryId(InputHandler.CID_CATEGORY_MENUS);

            m_InitDone = true;
        }

        public override void OnEnd()
        {
            base.OnEnd();
            m_Instance = null;
        }

        /// <summary>
        /// False when no loading screen exists. The update loop then ends the loading delay on its
        /// very first tick.
        /// </summary>
        private bool IsLoadingShown
        {
            get
            {
                if (CLoadingScreen.currentInstance == null)
                {
                    return false;
                }
                return CLoadingScreen.currentInstance.Enabled;
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            // Runs until the delay reaches zero. It is then clamped to exactly 0 and never reset,
            // so OnLoadingFinished runs only once per instance.
            if (m_fLoadingDelay > 0.0f)
            {
                m_fLoadingDelay -= Time.deltaTime;
                // Worked example: the delay starts at 0.75. After a 0.25 s frame it is 0.5 and
                // progress is set to 0.5. Once it drops to 0 or below, or the loader is no longer
                // enabled, loading ends.
                if ((m_fLoadingDelay <= 0.0f) || (IsLoadingShown == false))
                {
                    m_fLoadingDelay = 0.0f;
                    if (CLoadingScreen.currentInstance != null)
                    {
                        CLoadingScreen.currentInstance.HideLoading();
                    }
                    OnLoadingFinished();
                }
                else
                {
                    if (CLoadingScreen.currentInstance != null)
                    {
                        // Progress is 1 minus the remaining delay, so the bar runs from about 0.25
                        // up toward 1 over the 0.75 s.
                        CLoadingScreen.currentInstance.Progress = 1.0f - m_fLoadingDelay;
                    }
                }
            }
        }

        // #################################### INIT HANDLING ####################################
        void RestoreToStack(MenuScreens _screen)
        {
            // Pushes a screen beneath the target without showing it or saving any selection.
            // Screens with no component are skipped.
            ScreenStackElement stackElement = new ScreenStackElement();
            stackElement.screen = _screen;
            stackElement.component = FetchScreenComponent(_screen);

            if (stackElement.component == null)
            {
                // No screen in logic
                return;
            }

            m_ScreenStack.Push(stackElement);
        }

        private void OnLoadingFinished()
        {
            // An empty stack means this is the first arrival, so a CREDITS start first places MAIN
            // below it: the result is [MAIN, CREDITS], and back returns to main. A non-empty stack
            // is kept from earlier and collapsed onto the start screen with a cleared switch.
            if (m_ScreenStack.Count == 0)
            {
                // Fill the virtual menu stack if we start screen is different since thats our target
                lock (m_ScreenStack)
                {
                    switch (m_Params.startScreen)
                    {
                        case MenuScreens.CREDITS:
                            {
                                RestoreToStack(MenuScreens.MAIN);
                                Sound.CSoundManager.PlayMenuMusic();
                            }
                            break;
                        case MenuScreens.MAIN:
                            {
                                Sound.CSoundManager.PlayMenuMusic();
                            }
                            break;
                    }
                }
                // SHOPLINKS and the other values start menu music here neither directly nor with a
                // screen below them, so back from them has nowhere to go.
                SwitchMenu(m_Params.startScreen);
            }
            else
            {
                // A play or save game request has happend while we were in a world map status..restore..
                SwitchMenu(m_Params.startScreen, true);
            }
        }

        // #################################### MENU HANDLING ####################################
        private CMenuBaseComponent FetchScreenComponent(MenuScreens _screen)
        {
            // Only MAIN, SHOPLINKS and CREDITS have components. Every other value yields null, and
            // callers treat null as "do nothing".
            switch (_screen)
            {
                case MenuScreens.MAIN:
                    return m_compMain;
                case MenuScreens.SHOPLINKS:
                    return m_compShopLinks;
                case MenuScreens.CREDITS:
                    return m_compEndScreen;
            }
            return null;
        }

        /// <summary>
        /// Pushes the requested screen and shows it. Asking for the current top again is ignored,
        /// unless _bClearStack is set, in which case the stack collapses to that single element.
        /// Otherwise _bClearStack empties the stack before the push, so the new screen becomes the
        /// root and back cannot leave it.
        /// </summary>
        public void SwitchMenu(MenuScreens _screen, bool _bClearStack = false, bool _adjustDebugStart = true)
        {
            if (UiSelectableHoverTracer.Instance != null)
            {
                // Pauses hover tracing for two loops while the screen changes, as DoBackHandling
                // does.
                UiSelectableHoverTracer.Instance.DisableTracingForLoopCount(2);
            }

            CLogicStarter.DebugStart = false;
            lock (m_ScreenStack)
            {
                // Check current screen first
                ScreenStackElement current = null;
                if (m_ScreenStack.Count > 0)
                {
                    current = m_ScreenStack.Peek();
                }

                if ((current != null) && (current.screen == _screen))
                {
                    if (_bClearStack == false)
                    {
                        // Prevent switch to be the same
                        return;
                    }
                    // Keeps the same element object, including its saved selections, as the only
                    // entry.
                    m_ScreenStack.Clear();
                    m_ScreenStack.Push(current); // The same..
                    return;
                }

                if (_bClearStack == true)
                {
                    m_ScreenStack.Clear();
                }

                if (current != null)
                {
                    // Records which selection the covered screen had, so DoBackHandling can
                    // restore it later.
                    current.firstSelected = EventSystem.current.firstSelectedGameObject;
                    current.currentSelected = EventSystem.current.currentSelectedGameObject;
                }

                // Switch to new screen..but do not disable old until new is fetched
                ScreenStackElement element = new ScreenStackElement();
                element.screen = _screen;
                element.component = FetchScreenComponent(_screen);

                // Unmapped screens return here before anything is pushed or shown, so the visible
                // component stays as it was.
                if (element.component == null)
                {
                    // No screen in logic
                    return;
                }

                // Entering the main menu sets the required player count to one.
                if (_screen == MenuScreens.MAIN)
                {
                    // No context and local mode
                    InputHandler.RequiredPlayers = 1;
                }

                m_ScreenStack.Push(element);

                // Hide others and show current
                ShowComponent(_screen);
            }
        }

        /// <summary>
        /// Leaves exactly one of the three screen components active and sets the shared bar for
        /// that screen. Any other value deactivates all three and leaves the bar untouched.
        /// </summary>
        public void ShowComponent(MenuScreens _screen)
        {
            // Switch activation..(should not happen very often)
            m_compMain.Active = _screen == MenuScreens.MAIN;
            m_compShopLinks.Active = _screen == MenuScreens.SHOPLINKS;
            m_compEndScreen.Active = _screen == MenuScreens.CREDITS;
            switch (_screen)
            {
                case MenuScreens.MAIN:
                    {
                        // Start disabled and enable when a menu situation is reachable or needed
                        ChangeBaseForwardBack(true, false);
                        break;
                    }
                case MenuScreens.SHOPLINKS:
                case MenuScreens.CREDITS:
                    {
                        // Start disabled and enable when a menu situation is reachable or needed
                        ChangeBaseForwardBack(false, true);
                        break;
                    }
            }
        }

        /// <summary>
        /// Asks the top screen whether back applies. If it does and a screen lies below, it pops
        /// the top, shows the one below and restores its saved selections. The root screen is never
        /// popped.
        /// </summary>
        public void DoBackHandling()
        {
            lock (m_ScreenStack)
            {
                if (m_ScreenStack.Count < 1)
                {
                    return;
                }

                ScreenStackElement element = m_ScreenStack.Peek();
                if (element != null)
                {
                    // A component returning false consumes the back press itself. The stack and
                    // the sound stay unchanged.
                    if (element.component.NotifyBack() == false)
                    {
                        // No back needed
                        return;
                    }

                    if (m_ScreenStack.Count > 1)
                    {
                        // Remove element
                        element = m_ScreenStack.Pop();
                    }
                    else
                    {
                        Debug.Log("############ IGNORE BACK HANDLING WHILE NO BACK SCREEN AVIABLE.");

                        return;
                    }
                }

                Sound.CSoundManager.PlayButtonBack();
                // Disable UI until next update, see UiSelectableHoverTracer for explanation.
                if (UiSelectableHoverTracer.Instance != null)
                {
                    UiSelectableHoverTracer.Instance.DisableTracingForLoopCount(2);
                }

                // After the pop, the new top is shown again. Its stored firstSelected object is
                // converted to a Selectable before it is passed to the component.
                element = m_ScreenStack.Peek();
                ShowComponent(element.screen);

                if (element.firstSelected != null)
                {
                    element.component.SetupFirstSelected(element.firstSelected.GetComponent<Selectable>());
                }
                if (element.currentSelected != null)
                {
                    EventSystem.current.SetSelectedGameObject(element.currentSelected);
                }
            }
        }

        /// <summary>
        /// Forward never changes the stack. It only notifies the top screen's component, which
        /// decides what to do.
        /// </summary>
        public void DoForwardHandling()
        {
            lock (m_ScreenStack)
            {
                if (m_ScreenStack.Count < 1)
                {
                    return;
                }

                ScreenStackElement element = m_ScreenStack.Peek();
                element.component.NotifyForward();
            }
        }

        // #################################### FORWARD / BACK ####################################
        public void ChangeBaseForwardBack(bool _allowForward, bool _allowBackward, int _forwardTxtId = -1, int _backwardTxtId = -1)
        {
            // The bar is hidden completely when neither direction is allowed.
            m_compBaseForwardBack.Active = (_allowForward || _allowBackward);

            // Negative ids fall back to the defaults. For example, ChangeBaseForwardBack(true,
            // false) uses 106 for forward and 101 for back, even though the back hint stays
            // hidden.
            int forwardTxtId = (_forwardTxtId >= 0) ? _forwardTxtId : 106; // Continue
            int backwardTxtId = (_backwardTxtId >= 0) ? _backwardTxtId : 101;   // Back

            // Setup logic
            m_compBaseForwardBack.SetupForwardBack(_allowForward, _allowBackward, forwardTxtId, backwardTxtId);
        }

        // #################################### REQUEST ####################################
        public void EnableRequest(CRequesterParams _params)
        {
            // The requester's OnActivate clears both allowed flags, so Setup has to come after
            // activation for the params to stick.
            m_compBaseRequester.Active = true;
            m_compBaseRequester.Setup(_params);
        }

        public bool IsRequestActive()
        {
            // The forward/back bar checks this and ignores presses while a dialog is open.
            return m_compBaseRequester.Active;
        }

        public void DisableRequest()
        {
            m_compBaseRequester.Active = false;
        }

        public void SelectBaseBackAsDefault()
        {
            // Used by screens, such as the end screen, whose only available action is the shared
            // back button.
            m_compBaseForwardBack.SelectBackAsDefault();
        }
    }
}

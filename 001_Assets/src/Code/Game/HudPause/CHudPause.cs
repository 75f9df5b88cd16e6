/*
 * Runs the in-game pause HUD. EnablePause freezes time by setting Time.timeScale to 0, saves the
 * UI selection, moves the tab animator to MAIN and pushes the main menu onto a screen stack, and
 * DoUnpause undoes each of these steps. SwitchMenu pushes sub-screens onto the stack, and
 * DoBackHandling pops them and restores the focus saved for the screen below, closing the pause
 * when only one entry is left. The child components reach this class through PauseLogic, and
 * ShowComponent enables the component of the shown screen and disables the other. m_LoopDelayInput
 * is a frame counter set to 2 on pause and unpause; it blocks back, unpause and tab changes until
 * OnUpdate counts it down.
 */
namespace Game.HudPause
{
    public class CHudPause : CGuiLogicBase
    {
        /// <summary>
        /// Screens that can sit on the stack. Only MAIN and OPTIONS map to a component in
        /// FetchScreenComponent; NONE hides both.
        /// </summary>
        public enum PauseScreens
        {
            NONE = -1,
            MAIN,
            OPTIONS,
        }

        /// <summary>
        /// Values go straight into the animator's integer State parameter, so their numbers (NONE 0
        /// up to MAP 3) must match the animator. DoBackHandling also relies on CHECKLIST and MAP
        /// comparing greater than MAIN.
        /// </summary>
        public enum eAnimTabState
        {
            NONE = 0,
            MAIN,
            CHECKLIST,
            MAP
        }

        /// <summary>
        /// One stack entry. It holds the screen, its component, and the EventSystem first and
        /// current selection captured when another screen was pushed over it, so going back can
        /// restore that focus.
        /// </summary>
        class ScreenStackElement
        {
            public PauseScreens screen = PauseScreens.NONE;
            public CPauseBaseComponent component = null;
            public UnityEngine.GameObject firstSelected = null;
            public UnityEngine.GameObject currentSelected = null;
        }

        private CPauseHudMono m_MonoHud = null;

        private UnityEngine.GameObject m_Background = null;

        private CPauseMainMenuComponent m_compMain = null;
        private CPauseOptionsComponent m_compOptions = null;
        private CPauseBaseForwardBack m_compBaseForwardBack = null;

        /// <summary>
        /// The top entry is the visible screen. EnablePause replaces this with a new stack and
        /// pushes MAIN as the bottom entry.
        /// </summary>
        private System.Collections.Generic.Stack<ScreenStackElement> m_ScreenStack = new System.Collections.Generic.Stack<ScreenStackElement>();

        public bool PauseActive { get; private set; }

        private IPauseCallback m_Logic = null;
        private UnityEngine.GameObject m_LastFirst = null;
        private UnityEngine.GameObject m_LastSelected = null;

        /// <summary>
        /// Time.timeScale in effect before pausing; HandleTimeScale puts it back on unpause.
        /// </summary>
        private float m_BackupTimeScale = 1.0f;

        /// <summary>
        /// Frames left during which back, unpause and tab changes are ignored. EnablePause and
        /// DoUnpause set it to 2, and OnUpdate decrements it only while PauseActive is true.
        /// </summary>
        private int m_LoopDelayInput = 0;

        
        private UnityEngine.Animator m_Animator = null;
        private eAnimTabState m_eAnimatorState = eAnimTabState.NONE;

        public bool IsInitDone
        {
            get { return m_InitDone; }
        }
        private bool m_InitDone = false;
        

        /// <summary>
        /// Set in OnStart and cleared in OnEnd, so Instance is null before the scene starts and
        /// after it ends.
        /// </summary>
        private static CHudPause m_Instance = null;
        public static CHudPause Instance
        {
            get { return m_Instance; }
        }


        public CHudPause()
        {
            Scene = "Hud_Pause";
            IsPopup = false;
        }

        public override void OnStart()
        {
            base.OnStart();
            
            m_Instance = this;

            // ### main navi stuff ... belong to Hud_Pause
            m_MonoHud = FindTransform("Hud_Pause", true).gameObject.GetComponent<CPauseHudMono>();
            // The menu buttons stay non-interactable until CPauseHudMono.OnEnterMain turns them
            // on, which it does only while EnterTriggerEnabled is set.
            m_MonoHud.SetButtonsInteractable(false);

            m_Background = FindTransform("BG_Black", true).gameObject;
            // The black background stays hidden until EnablePause shows it.
            if (m_Background != null) { m_Background.SetActive(false); }

            // Each component is created, bound to its child transform and registered through
            // AddGuiComponent.
            m_compMain = new CPauseMainMenuComponent();
            m_compMain.Init(this, FindTransform("Main_Menu_Ingame", true), false, false);
            AddGuiComponent(m_compMain);

            m_compOptions = new CPauseOptionsComponent();
            m_compOptions.Init(this, FindTransform("Options_Menu", true), false, false);
            AddGuiComponent(m_compOptions);

            m_compBaseForwardBack = new CPauseBaseForwardBack();
            m_compBaseForwardBack.Init(this, FindTransform("Base_Forward_Back", true), false, false);
            AddGuiComponent(m_compBaseForwardBack);

            m_Animator = FindTransform("Hud_Pause", true).gameObject.GetComponent<UnityEngine.Animator>();
            // Starting in NONE leaves the tab animator closed and the enter trigger disabled.
            SetAnimatorState(eAnimTabState.NONE, true);

            // IsInitDone turns true only after all three components and the animator are set up.
            m_InitDone = true;
        }


        public override void OnEnd()
        {
            base.OnEnd();
            m_Instance = null;
        }

        /// <summary>
        /// Pushes a fresh entry for the screen without saving the current selection or showing
        /// anything. A screen with no component, such as NONE, is not pushed.
        /// </summary>
        private void RestoreToStack(PauseScreens _screen)
        {
            ScreenStackElement elm = new ScreenStackElement();
            elm.screen = _screen;

            elm.component = FetchScreenComponent(_screen);
            if (elm.component == null) { return; }

            m_ScreenStack.Push(elm);
        }

        /// <summary>
        /// Returns null for NONE and any other unmapped value; callers treat null as nothing to
        /// show.
        /// </summary>
        private CPauseBaseComponent FetchScreenComponent(PauseScreens _screen)
        {
            switch (_screen)
            {
                case PauseScreens.MAIN:
                    return m_compMain;

                case PauseScreens.OPTIONS:
                    return m_compOptions;
            }

            return null;
        }


        /// <summary>
        /// Every change turns the menu buttons off and enables the enter trigger only for MAIN, so
        /// the buttons become usable again only after the main tab's enter event. ToLeft and
        /// FromLeft are always opposite and pick the slide direction.
        /// </summary>
        private void SetAnimatorState(eAnimTabState _state, bool _bForward = true)
        {
            if (m_Animator == null) { return; }

            m_MonoHud.EnterTriggerEnabled = (_state == eAnimTabState.MAIN);
            m_MonoHud.SetButtonsInteractable(false);

            m_eAnimatorState = _state;

            m_Animator.SetBool("ToLeft", !_bForward);
            m_Animator.SetBool("FromLeft", _bForward);

            m_Animator.SetInteger("State", (int)_state);
        }

        /// <summary>
        /// Ignored while the input delay runs. From NONE the state goes to MAIN. From MAIN, forward
        /// goes to CHECKLIST and backward to MAP. From CHECKLIST or MAP the switch leaves newState
        /// at NONE.
        /// </summary>
        public void ChangeAnimState(bool _bForward)
        {
            if (m_Animator == null || m_LoopDelayInput > 0) { return; }

            eAnimTabState newState = eAnimTabState.NONE;

            switch (m_eAnimatorState)
            {
                case eAnimTabState.NONE:
                    newState = eAnimTabState.MAIN;
                    break;

                case eAnimTabState.MAIN:
                    newState = _bForward ? eAnimTabState.CHECKLIST : eAnimTabState.MAP;
                    break;
            }

            // Leaving the main tab notifies the options component of the switch.
            if (m_eAnimatorState == eAnimTabState.MAIN) { m_compOptions.NotifyPauseMenuSwitch(); }

            // Entering MAIN steps the screen stack back one level through DoMainMenuReset.
            if (newState == eAnimTabState.MAIN) { DoMainMenuReset(); }

            SetAnimatorState(newState, _bForward);
        }


        /// <summary>
        /// MAIN and OPTIONS show the forward/back bar with both directions and the default texts;
        /// NONE hides the bar.
        /// </summary>
        public void ShowComponent(PauseScreens _screen)
        {
            m_compMain.Active = (_screen == PauseScreens.MAIN);
            m_compOptions.Active = (_screen == PauseScreens.OPTIONS);

            switch (_screen)
            {
                case PauseScreens.NONE:
                    ChangeBaseForwardBack(false, false, -1, -1);
                    break;

                case PauseScreens.MAIN:
                case PauseScreens.OPTIONS:
                    ChangeBaseForwardBack(true, true, -1, -1);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// If the screen is already on top, nothing changes unless _bClearStack is set, in which
        /// case that entry is kept alone. Otherwise the EventSystem focus is saved into the current
        /// top, and a new entry is pushed and shown. Example: with [MAIN], SwitchMenu(OPTIONS)
        /// saves MAIN's focus and gives [MAIN, OPTIONS].
        /// </summary>
        public void SwitchMenu(PauseScreens _screen, bool _bClearStack = false)
        {
            lock (m_ScreenStack)
            {
                ScreenStackElement current = null;

                if (m_ScreenStack.Count > 0) { current = m_ScreenStack.Peek(); }

                if (current != null && current.screen == _screen)
                {
                    if (!_bClearStack) { return; }

                    m_ScreenStack.Clear();
                    m_ScreenStack.Push(current);

                    return;
                }
                
                if (_bClearStack) { m_ScreenStack.Clear(); }

                if (current != null)
                {
                    current.firstSelected = UnityEngine.EventSystems.EventSystem.current.firstSelectedGameObject;
                    current.currentSelected = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
                }

                ScreenStackElement next = new ScreenStackElement();
                next.screen = _screen;

                next.component = FetchScreenComponent(_screen);
                // NONE, as passed by DoUnpause, ends here: both screens are hidden and nothing is
                // pushed.
                if (next.component == null) 
                {
                    ShowComponent(PauseScreens.NONE);
                    return; 
                }

                m_ScreenStack.Push(next);

                ShowComponent(_screen);
            }
        }


        /// <summary>
        /// Without _bWithExit, this goes back one level only when a sub-screen is open, for example
        /// from OPTIONS to MAIN. With _bWithExit, DoBackHandling runs once per entry, plus once
        /// more if a sub-screen is open. Example: [MAIN, OPTIONS] gives three calls: pop OPTIONS,
        /// unpause, then a call that DoUnpause ignores because the pause is already off.
        /// </summary>
        private void DoMainMenuReset(bool _bWithExit = false)
        {
            if (m_LoopDelayInput > 0) { return; }

            // When the tab is not MAIN, one DoBackHandling call runs first. For CHECKLIST or MAP,
            // that call moves the animator back to MAIN.
            if (m_eAnimatorState != eAnimTabState.MAIN) { DoBackHandling(); }

            if (!_bWithExit)
            {
                if (m_ScreenStack.Count > 1)
                {
                    m_compOptions.NotifyPauseMenuSwitch();
                    DoBackHandling();
                }

                return;
            }

            int iterations = m_ScreenStack.Count;

            if (m_ScreenStack.Count > 1)
            {
                m_compOptions.NotifyPauseMenuSwitch();
                iterations++;
            }

            // The delay is reset before each call because DoUnpause sets it to 2, which would
            // otherwise block the remaining iterations.
            for (int i=0; i< iterations; i++)
            {
                m_LoopDelayInput = 0;
                DoBackHandling();
            }
        }

        /// <summary>
        /// A side tab returns to MAIN first. Otherwise the top component can refuse through
        /// NotifyBack. With more than one entry, the top is popped and the entry below is shown
        /// with its saved focus. With a single entry, the pause is closed instead.
        /// </summary>
        public void DoBackHandling(bool bWithSound = true)
        {
            if (m_LoopDelayInput > 0) { return; }

            if (m_eAnimatorState > eAnimTabState.MAIN)
            {
                SetAnimatorState(eAnimTabState.MAIN, true);
                DoMainMenuReset();
                return;
            }

            lock (m_ScreenStack)
            {
                if (m_ScreenStack.Count < 1) { return; }

                ScreenStackElement activeElm = m_ScreenStack.Peek();

                if (activeElm != null)
                {
                    // When NotifyBack returns false, the screen stays, so a component can handle
                    // back itself.
                    if (!activeElm.component.NotifyBack()) { return; }

                    if (m_ScreenStack.Count > 1)
                        activeElm = m_ScreenStack.Pop();
                    else
                    {
                        DoUnpause();
                        return;
                    }
                }

                if (bWithSound) { Game.Sound.CSoundManager.PlayButtonBack(); }
                

                // After the pop, Peek gives the screen that is now on top.
                activeElm = m_ScreenStack.Peek();
                
                ShowComponent(activeElm.screen);

                // The saved focus exists only if SwitchMenu pushed another screen over this entry.
                if (activeElm.firstSelected != null)
                {
                    activeElm.component.SetupFirstSelected(activeElm.firstSelected.GetComponent<UnityEngine.UI.Selectable>());
                }
                
                if (activeElm.currentSelected != null)
                {
                    UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(activeElm.currentSelected);
                }
            }
        }

        /// <summary>
        /// Forward goes to the top component only; the stack is not changed here.
        /// </summary>
        public void DoForwardHandling()
        {
            lock (m_ScreenStack)
            {
                if (m_ScreenStack.Count < 1) { return; }

                ScreenStackElement activeElm = m_ScreenStack.Peek();

                if (activeElm != null) { activeElm.component.NotifyForward(); }
            }
        }

        public void ChangeBaseForwardBack(bool _allowForward, bool _allowBackward, int _forwardTxtId = -1, int _backwardTxtId = -1)
        {
            // The bar is active when either direction is allowed. A negative text id falls back to
            // 106 or 101, and ShowComponent always passes -1.
            m_compBaseForwardBack.Active = (_allowForward | _allowBackward);

            int fTxt = (_forwardTxtId >= 0) ? _forwardTxtId : 106;
            int bTxt = (_backwardTxtId >= 0) ? _backwardTxtId : 101; 

            m_compBaseForwardBack.SetupForwardBack(_allowForward, _allowBackward, fTxt, bTxt);
        }

        public void SelectBaseBackAsDefault()
        {
            m_compBaseForwardBack.SelectBackAsDefault();
        }
        
        /// <summary>
        /// Pausing saves the current scale and sets it to 0. Unpausing restores it only while
        /// PauseActive is still true, which is why DoUnpause calls this before clearing the flag.
        /// </summary>
        private void HandleTimeScale(bool _toPauseActive)
        {
            if (_toPauseActive) { m_BackupTimeScale = UnityEngine.Time.timeScale; UnityEngine.Time.timeScale = 0.0f; return; }

            if (PauseActive) { UnityEngine.Time.timeScale = m_BackupTimeScale; }
        }

        /// <summary>
        /// Runs only while paused. Once the delay is over, the unpause input first returns a side
        /// tab to MAIN. From MAIN, it unwinds the whole stack and unpauses through
        /// DoMainMenuReset(true).
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();

            if (!PauseActive) { return; }
            
            if (m_LoopDelayInput > 0)
            {
                m_LoopDelayInput--;
            }

            if (m_LoopDelayInput <= 0 && Game.Input.InputHandler.PlayerInput.Gui_Unpause())
            {
                if (m_eAnimatorState != eAnimTabState.MAIN)
                {
                    SetAnimatorState(eAnimTabState.MAIN, true);
                    return;
                }

                DoMainMenuReset(true);
            }
        }
        
        public void EnablePause(IPauseCallback _logic, eAnimTabState _initialScreen)
        {
            // Ignored without a callback or when already paused.
            if (_logic == null || PauseActive) { return; }

            m_ScreenStack = new System.Collections.Generic.Stack<ScreenStackElement>();

            PauseActive = true;

            m_Logic = _logic;

            // For the next two updates, back, unpause and tab changes are ignored.
            m_LoopDelayInput = 2;
            
            HandleTimeScale(true);

            m_Background.active = true;

            // The selection from before the pause is saved here and cleared, so DoUnpause can hand
            // it back.
            m_LastFirst = UnityEngine.EventSystems.EventSystem.current.firstSelectedGameObject;
            m_LastSelected = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;

            UnityEngine.EventSystems.EventSystem.current.firstSelectedGameObject = null;
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);

            SetAnimatorState(eAnimTabState.MAIN, true);

            SwitchMenu(PauseScreens.MAIN, false);

            if (m_Logic != null) { m_Logic.PauseHudCallback(true); }

            Game.Sound.CSoundManager.PlayPauseOpen();
        }

        /// <summary>
        /// Refused while the delay runs, so it cannot take effect in the first two updates after
        /// EnablePause. The callback gets false and is then dropped.
        /// </summary>
        public void DoUnpause()
        {
            if (m_Logic == null || !PauseActive || m_LoopDelayInput > 0) { return; }

            HandleTimeScale(false);

            PauseActive = false;

            m_Background.active = false;

            Game.Sound.CSoundManager.PlayPauseContinueGame();

            SetAnimatorState(eAnimTabState.NONE, true);

            SwitchMenu(PauseScreens.NONE, false);

            if (m_Logic != null) { m_Logic.PauseHudCallback(false); }
            m_Logic = null;

            m_LoopDelayInput = 2;

            UnityEngine.EventSystems.EventSystem.current.firstSelectedGameObject = m_LastFirst;
            // The selection is cleared first because EventSystem.SetSelectedGameObject does
            // nothing when the object is already selected. The current selection from before the
            // pause is preferred over the first one.
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);

            if (m_LastSelected != null) { UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(m_LastSelected); }
            else if (m_LastFirst != null) { UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(m_LastFirst); }
        }

        /// <summary>
        /// Restores the time scale and asks the callback to process the return to the menu;
        /// PauseActive and the stack are left unchanged.
        /// </summary>
        public void NotifyBackToMenu()
        {
            if (m_Logic == null && !PauseActive) { return; }
            
            Game.Sound.CSoundManager.PlayPauseExitToMenu();
            HandleTimeScale(false);
           
            m_Logic.ProcessBack();
        }
    }
}

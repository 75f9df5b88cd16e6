/*
 * Runs game startup as a forward-only state machine on one component. SwitchToState records the
 * new state and runs that state's entry method. An entry method either starts work and moves to
 * the matching WAIT_ state, or switches onward at once, so several steps can chain inside one
 * call. Update polls the current WAIT_ state each frame: managers, loading screen, input scene,
 * splash screen, splash intro and menu. It advances once the condition holds. The state is static,
 * so it outlives this object, and FINISHED deactivates and destroys the object.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Game.Menu;
using Game.Input;
using System;
using System.Threading;
using System.Globalization;
using UnityEngine.Rendering;

namespace Game
{
  [AddComponentMenu("DRALAVIACore/GameINIT")]
  public class CDralaviaGameInit : MonoBehaviour
  {
    //INIT STEPS
    private enum StartType
    {
      LocalStart,//Local set StartupInit as Startup Scene in Build
      GameStart,// GameSetup as Startup Scene
    }

    #region InitStates
    private enum INIT_STATE
    {
      INITIAL_STATE, //!!! Never Set that State !!!
      WAIT_FOR_START,
      WAIT_FOR_FIRST_UPDATE,
      PREPARE_BASICS,
      LOADING_MANAGERS,
      WAIT_FOR_MANAGERS,
      POST_PREPARE_MANAGERS,
      LOAD_LOADING_SCREEN,
      WAIT_FOR_LOADING_SCREEN,
      LOAD_REWIRED_INPUT_SYSTEM,
      WAIT_REWIRED_INPUT_SYSTEM,
      WAIT_SPLASHSCREEN_FINISHED,
      WAIT_SPLASHINTRO_FINISHED,
      LOAD_INITIAL_MENU,
      WAIT_INITIAL_MENU,
      FINISHED
    };
    #endregion

    public static CDralaviaGameInit Instance;

    /// <summary>
    /// Switched to LocalStart in PrepareBasics when the active scene is not named Startup. That
    /// skips creating the loading screen and the menu.
    /// </summary>
    private StartType m_StartType = StartType.GameStart;

    //Editor settings
    public CLanguageManager.EAVIABLELANGUAGES EditorLanguage = CLanguageManager.EAVIABLELANGUAGES.GER;

    public bool CursorVisibilty = true;

    private bool m_bSplashIntroFinished = false;
    /// <summary>
    /// Refuses a repeat of the current state without logging, and logs and refuses any earlier
    /// state. The new state is stored before the entry method runs, so switches made inside that
    /// method move forward from it and the chain does not loop.
    /// </summary>
    bool SwitchToState(INIT_STATE _newState)
    {
      if (_newState == m_CurInitState)
        return false;

      if (_newState < m_CurInitState)
      {
        Debug.LogError(" Cant switch to " + _newState.ToString() + " while current State (" + m_CurInitState.ToString() + ") already after State.");
        return false;
      }

      m_CurInitState = _newState;
      switch (_newState)
      {
        case INIT_STATE.PREPARE_BASICS:
          PrepareBasics();
          break;
        case INIT_STATE.LOADING_MANAGERS:
          LoadingManagers();
          break;
        case INIT_STATE.POST_PREPARE_MANAGERS:
          PostPrepareManagers();
          break;

        case INIT_STATE.LOAD_LOADING_SCREEN:
          LoadLoadingScreen();
          break;
        case INIT_STATE.LOAD_REWIRED_INPUT_SYSTEM:
          LoadRewiredInputSystem();
          break;
        case INIT_STATE.LOAD_INITIAL_MENU:
          LoadInitialMenu();
          break;
        case INIT_STATE.FINISHED:
          FinishInit();
          break;
      }
      return true;
    }

    void Awake()
    {
      Instance = this;

      // The static state is already past WAIT_FOR_START once any instance has run Awake. A later
      // instance's switch fails, and it removes itself.
      if (!SwitchToState(INIT_STATE.WAIT_FOR_START))
      {
        gameObject.SetActive(false);
        Destroy(gameObject);
        return;
      }
    }

    void Start()
    {
      // Start needs Awake's state exactly. If the state has already moved on, the object is only
      // deactivated.
      if (!SwitchToState(INIT_STATE.WAIT_FOR_FIRST_UPDATE))
      {
        Debug.LogError("Failed to Start GameInit while already Started.");
        gameObject.SetActive(false);
        return;
      }
    }
    /// <summary>
    /// Unhooks the sceneLoaded handler added in PrepareBasics. FinishInit's SetActive(false) also
    /// triggers this.
    /// </summary>
    private void OnDisable()
    {
      if (m_RegisteredOnSceneLoad)
      {
        m_RegisteredOnSceneLoad = false;
        SceneManager.sceneLoaded -= OnSceneLoaded;
      }
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
      Debug.Log("OnSceneLoaded: " + scene.name);
      Debug.Log(mode);
      // This is the only signal that WAIT_REWIRED_INPUT_SYSTEM waits for; every scene load is
      // logged, but only this name sets the flag.
      if (scene.name.Equals("RewiredInput"))
        m_RewiredLoaded = true;
    }

    private bool m_RegisteredOnSceneLoad = false;
    private bool m_RewiredLoaded = false;
    void Update()
    {
      // The state is read once per frame, so only the state current at the start of the frame is
      // polled. Any switches chained from it still run within the same call.
      INIT_STATE curVisibleInitState = m_CurInitState;
      switch (curVisibleInitState)
      {
        case INIT_STATE.WAIT_FOR_FIRST_UPDATE:
          // The first Update chains PREPARE_BASICS, LOADING_MANAGERS and WAIT_FOR_MANAGERS in one
          // frame.
          if (!SwitchToState(INIT_STATE.PREPARE_BASICS))
            Debug.LogError("Failed Switch to PREPARE_BASICS.");
          break;
        case INIT_STATE.WAIT_FOR_MANAGERS:
          // Only the language manager is checked; it is added last in LoadingManagers.
          if (CLanguageManager.Instance == null || !CLanguageManager.Instance.IsInitDone)
            break;

          if (!SwitchToState(INIT_STATE.POST_PREPARE_MANAGERS))
            Debug.LogError("Failed Switch to POST_PREPARE_MANAGERS.");
          break;
        case INIT_STATE.WAIT_FOR_LOADING_SCREEN:
          if (CLoadingScreen.currentInstance == null || !CLoadingScreen.currentInstance.IsInitDone)
            break;

          if (!SwitchToState(INIT_STATE.LOAD_REWIRED_INPUT_SYSTEM))
            Debug.LogError("Failed Switch to LOAD_REWIRED_INPUT_SYSTEM.");
          break;
        case INIT_STATE.WAIT_REWIRED_INPUT_SYSTEM:
          if (!m_RewiredLoaded)
            break;

          // With SKIP_INTRO active, both splash states are jumped over and the menu loads
          // directly.
          INIT_STATE nextInitState = CheatExtensions.IsActive(CHEATS.SKIP_INTRO) ? INIT_STATE.LOAD_INITIAL_MENU : INIT_STATE.WAIT_SPLASHSCREEN_FINISHED;

          if (!SwitchToState(nextInitState))
          Debug.LogError("Failed Switch to WAIT_SPLASHSCREEN_FINISHED.");
          break;

        case INIT_STATE.WAIT_SPLASHSCREEN_FINISHED:
          if (!SplashScreen.isFinished)
            break;

          // The state is switched before the additive load starts, so the intro scene is requested
          // only once.
          if (!SwitchToState(INIT_STATE.WAIT_SPLASHINTRO_FINISHED))
          {
            Debug.LogError("Failed Switch to WAIT_SPLASHINTRO_FINISHED.");
            return;
          }
      
          SceneManager.LoadSceneAsync("SplashIntroScene", LoadSceneMode.Additive);
          break;
        case INIT_STATE.WAIT_SPLASHINTRO_FINISHED:
          // The flag is set only in OnSplashIntroFinished.
          if (!m_bSplashIntroFinished)
            break;

          if (!SwitchToState(INIT_STATE.LOAD_INITIAL_MENU))
            Debug.LogError("Failed Switch to LOAD_INITIAL_MENU.");
          break;
        case INIT_STATE.WAIT_INITIAL_MENU:
          if (CDralaviaMenuScreen.Instance == null || !CDralaviaMenuScreen.Instance.IsInitDone)
            break;
          
          // The intro scene is loaded only on the path without SKIP_INTRO, so it is unloaded only
          // in that case.
          if (CheatExtensions.IsInActive(CHEATS.SKIP_INTRO))
          {
            SceneManager.UnloadScene("SplashIntroScene");
          }

          if (!SwitchToState(INIT_STATE.FINISHED))
            Debug.LogError("Failed Switch to FINISHED.");
          break;
      }
    }

    void OnSplashIntroFinished()
    {
      m_bSplashIntroFinished = true;
    }

    /// <summary>
    /// Static, so it survives this object's destruction and blocks a second run of startup by any
    /// later instance.
    /// </summary>
    static INIT_STATE m_CurInitState = INIT_STATE.INITIAL_STATE;
    void PrepareBasics()
    {
      // Registered before the input system loads so the RewiredInput scene load is not missed.
      SceneManager.sceneLoaded += OnSceneLoaded;
      m_RegisteredOnSceneLoad = true;

      CDralaviaDebug.UseUnityLog = true;

      if (SceneManager.GetActiveScene().name != "Startup")
        m_StartType = StartType.LocalStart;

      // Formatting and parsing use the invariant culture regardless of device locale.
      Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture; //global for multithreading access
      Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture; //global for multithreading access

      //global mobile specs
      Screen.sleepTimeout = SleepTimeout.NeverSleep;

      Cursor.visible = CursorVisibilty;

      CLogic.ForceAdditiveLoad = true;

      //Replace default Button SFX
      CUGuiButtonData.SfxPressDefault = "#NONE#";
      CUGuiButtonData.SfxHoverDefault = "#NONE#";

      // The listener's parent is marked DontDestroyOnLoad, so the listener survives scene changes.
      GameObject audioListenerContainer = new GameObject("AudioListenerContainer");
      DontDestroyOnLoad(audioListenerContainer);
      new GameObject("AudioListenerGameObject") { transform = { parent = audioListenerContainer.transform } }.AddComponent<AudioListener>();

      // PrepareBasics continues straight into manager loading within the same call.
      if (!SwitchToState(INIT_STATE.LOADING_MANAGERS))
      {
        Debug.LogError("Failed to Load Managers.");
        return;
      }
    }

    void LoadingManagers()
    {
      // Moves to the waiting state before creating managers, so Update polls for their readiness
      // from the next frame.
      if (!SwitchToState(INIT_STATE.WAIT_FOR_MANAGERS))
      {
        Debug.LogError("Failed Switch to WAIT_FOR_MANAGERS.");
        return;
      }

      Debug.Log("--LoadingManagers");

      CDralaviaMasterManager.Instance.AddManager<CLogicManager>("LogicManager");
      CDralaviaMasterManager.Instance.AddManager<CLogicQueueManager>("LogicQueueManager");
      CDralaviaMasterManager.Instance.AddManager<CTimerManager>("TimerManager");
      CDralaviaMasterManager.Instance.AddManager<CStaticDataManager>("StaticDataManager");
      CDralaviaMasterManager.Instance.AddManager<CAudioManager>("AudioManager");
      CDralaviaMasterManager.Instance.AddManager<Game.Sound.CSoundManager>("SoundManager");
      CDralaviaMasterManager.Instance.AddManager<CSaveDataManager>("SaveDataManager");
      CDralaviaMasterManager.Instance.AddManager<COverviewManager>("OverviewManager");
      CDralaviaMasterManager.Instance.AddManager<CPlayerManager>("PlayerManager");
      CDralaviaMasterManager.Instance.AddManager<CZaltetixPlayerDataManager>("ZaltetixPlayerDataManager");
      CDralaviaMasterManager.Instance.AddManager<CCreatureShoutsManager>("CreatureShoutsManager");
      CDralaviaMasterManager.Instance.AddManager<CTutorialManager>("TutorialManager");
      CDralaviaMasterManager.Instance.AddManager<CVSLFunctionManager>("VSLFunctionManager");
      CDralaviaMasterManager.Instance.AddManager<CQuestManager>("QuestManager");
      // Init runs right after QuestManager is added and before the managers that follow.
      CQuestManager.Instance.Init();

      CLogicManager.Instance.AddLogic<CEntityShotLogic>();

      CDralaviaMasterManager.Instance.AddManager<CLanguageManager>("LanguageManager");
      // The readiness of this manager is what WAIT_FOR_MANAGERS polls.
      CLanguageManager.Instance.Init();

      ProcessInitialCheats();
    }

    void ProcessInitialCheats() 
    {
    }


    void PostPrepareManagers()
    {
      Debug.Log("--PostPrepareManagers");

      // Needs CStaticDataManager, which is why this runs only after the managers are ready.
      Application.targetFrameRate = CStaticDataManager.Instance.GetInt("TargetFrameRate");

      if (!SwitchToState(INIT_STATE.LOAD_LOADING_SCREEN))
      {
        Debug.LogError("Failed Switch to WAIT_FOR_MANAGERS.");
        return;
      }
    }

    void LoadLoadingScreen()
    {
      if (!SwitchToState(INIT_STATE.WAIT_FOR_LOADING_SCREEN))
      {
        Debug.LogError("Failed Switch to WAIT_FOR_LOADING_SCREEN.");
        return;
      }

      // With GameStart, the loading screen is created and WAIT_FOR_LOADING_SCREEN waits for its
      // IsInitDone. With LocalStart, the wait is skipped by switching straight to input loading.
      if (m_StartType == StartType.GameStart)
      {
        Debug.Log("--LoadLoadingScreen");
        CLogicManager.Instance.AddLogic<CLoadingScreen>();
      }
      else // global overjump
      {
        Debug.Log("--LoadLoadingScreen-overjump");
        if (!SwitchToState(INIT_STATE.LOAD_REWIRED_INPUT_SYSTEM))
        {
          Debug.LogError("Failed Switch to LOAD_REWIRED_INPUT_SYSTEM.");
          return;
        }
      }
    }

    void LoadRewiredInputSystem()
    {
      if (!SwitchToState(INIT_STATE.WAIT_REWIRED_INPUT_SYSTEM))
      {
        Debug.LogError("Failed Switch to WAIT_REWIRED_INPUT_SYSTEM.");
        return;
      }

      Debug.Log("--LoadInputSystem");
      // The input handler's scene load is what OnSceneLoaded detects to release
      // WAIT_REWIRED_INPUT_SYSTEM.
      InputHandler.InitInputHandler();
    }

    CDralaviaMenuScreen.MenuScreens GetInitialScreen()
    {
      if (CheatExtensions.IsActive(CHEATS.AUTO_LOGIN_SLOT_1))
      {
        return CDralaviaMenuScreen.MenuScreens.MAIN;
      }

      return CDralaviaMenuScreen.MenuScreens.MAIN;
    }

    void LoadInitialMenu()
    {
      if (!SwitchToState(INIT_STATE.WAIT_INITIAL_MENU))
      {
        Debug.LogError("Failed Switch to WAIT_INITIAL_MENU.");
        return;
      }

      // With GameStart, the menu logic is created and WAIT_INITIAL_MENU waits for it. With
      // LocalStart, startup finishes immediately.
      if (m_StartType == StartType.GameStart)
      {
        Debug.Log("--LoadInitialMenu");
        CLogicManager.Instance.AddLogic<CDralaviaMenuScreen>(new CDralaviaMenuScreenParam(GetInitialScreen()));
      }
      else //user global jump menu
      {
        Debug.Log("--LoadInitialMenu-overjump");
        if (!SwitchToState(INIT_STATE.FINISHED))
        {
          Debug.LogError("Failed Switch to FINISHED.");
          return;
        }
      }
    }
    [SerializeField] GameObject InitialRendering = null;

    /// <summary>
    /// Removes the startup rendering object and hides any loading screen. It then disables and
    /// destroys this component, which unhooks the scene-load handler via OnDisable.
    /// </summary>
    void FinishInit()
    {
      Debug.Log("--FinishInit");
      if (InitialRendering != null)
      {
        Destroy(InitialRendering);
        InitialRendering = null;
      }
      
      if (CLoadingScreen.currentInstance != null)
      { 
        CLoadingScreen.currentInstance.HideLoading();
      }

      gameObject.SetActive(false);
      Destroy(gameObject);
    }
  }
}

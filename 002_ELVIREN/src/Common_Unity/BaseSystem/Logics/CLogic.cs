using UnityEngine.SceneManagement;

/** \brief	A mode or screen of the game, run by CLogicManager: it loads its Scene when added,
 *          is started by the manager once all scenes are loaded and unloads its Scene when it ends. */
public class CLogic
{
    /// <summary> True: logics load their scenes additively, beside the scenes already loaded. </summary>
    public static bool ForceAdditiveLoad = false;

    public bool m_bStarted = false;
    public bool m_bScreenInit = true;
    public bool m_bOnlyDirectRemove = false;

    public string Identifier { get; set; }
    public string Scene { get; set; }
    public Scene SceneHandle { get; private set; }
    /// <summary> False: the Scene stays loaded after the logic ended (and is reused when loaded again). </summary>
    public bool SceneAutoRemove { get; set; } = true;
    public bool SkipCleanupAfterRemoval { get; set; }

    public CLogic()
    {
        Identifier = GetType().Name;
    }

    public virtual void OnPostConstruct()
    {
    }

    public virtual void OnParams(CLogicParams _Params)
    {
        if (_Params != null && _Params.m_Identifier != null)
            Identifier = _Params.m_Identifier;
    }

    public virtual void OnLoad()
    {
        if (string.IsNullOrEmpty(Scene))
            return;

        Scene rLoaded = SceneManager.GetSceneByName(Scene);
        if (!SceneAutoRemove && rLoaded.isLoaded)
        {
            SceneHandle = rLoaded;
            return;
        }
        SceneManager.LoadSceneAsync(Scene, ForceAdditiveLoad ? LoadSceneMode.Additive : LoadSceneMode.Single);
        SceneHandle = SceneManager.GetSceneAt(SceneManager.sceneCount - 1);
    }

    public virtual void OnStart()
    {
    }

    public virtual void OnUpdate()
    {
    }

    public virtual void PostUpdate()
    {
    }

    public virtual CLogicResult OnRemove()
    {
        return null;
    }

    public virtual void OnChildLogicRemoved(CLogicResult _Result)
    {
    }

    public virtual void OnEnd()
    {
        if (SceneAutoRemove && SceneHandle.IsValid() && SceneHandle.isLoaded)
            SceneManager.UnloadSceneAsync(SceneHandle);
    }
}

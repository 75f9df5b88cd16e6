/*
 * Loads a scene given by path and hands its CEntityShot to a callback. OnParams registers the load
 * handler and sets Scene. When the matching scene loads, the handler optionally makes it active
 * and takes the first root object carrying a CEntityShot. It gives that shot a layer from
 * CShotInstances and reports it through LoadedCallback. OnEnd detaches the handler.
 */
using Game;
using System;

using UnityEngine;
using UnityEngine.SceneManagement;

public class CShotAsSceneLogicParams : CLogicParams
{
    public string ScenePath;
    public Action<CEntityShot> LoadedCallback;

    public bool SetSceneActive;
}

public class CShotAsSceneLogic : CLogic
{
    #region properties
    private CShotAsSceneLogicParams Params { get; set; }

    private CEntityShot Shot { get; set; }

    #endregion properties

    #region methods
    /// <summary>
    /// constructor
    /// </summary>
    public CShotAsSceneLogic()
    {
        m_bOnlyDirectRemove = true;
    }

    public override void OnParams(CLogicParams _Params)
    {
        base.OnParams(_Params);
        // Expects CShotAsSceneLogicParams; any other parameter type makes Params null.
        Params = _Params as CShotAsSceneLogicParams;
        SceneManager.sceneLoaded += OnSceneLoaded;
        Scene = Params.ScenePath;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Other scenes loading in the meantime are ignored, and the handler stays registered until
        // the matching one arrives.
        if(scene.path != Params.ScenePath)
        {
            return;
        }

        if(Params.SetSceneActive)
        {
            SceneManager.SetActiveScene(SceneHandle);
        }

        var rootGos = SceneHandle.GetRootGameObjects();
        if(rootGos != null && rootGos.Length > 0)
        {
            // The handler is removed as soon as the scene has root objects, before the search
            // runs, so a missing shot is reported only once.
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        foreach (GameObject go in rootGos)
        {
            var shot = go.GetComponent<CEntityShot>();
            if (shot)
            {
                shot.Initialize(CShotInstances.Instance.RequestLayer());
                Params.LoadedCallback(shot);
                return;
            }
        }

        if(rootGos != null && rootGos.Length > 0)
        {
            $"No CEntityShot script found in scene {scene.name}".ThrowException();
        }
    }

    public override void OnEnd()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        base.OnEnd();
    }
    #endregion methods
}

/*
 * RawImage that displays a CEntityShot through a render texture. Depending on m_type, the shot
 * comes from a prefab reference, a Resources path or a scene loaded through CShotAsSceneLogic.
 * Prefab shots are created synchronously by CEntityShotLogic, while scene shots arrive later
 * through OnMiniSceneLoaded. m_sceneLifetime ties creation and removal either to Awake and
 * OnDestroy or to OnEnable and OnDisable. Until the shot is ready a shared transparent texture is
 * shown, and callbacks queued through GetShotInstanceAsync run when the render texture is
 * attached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Game;

public class CShotRenderer : RawImage
{
    #region types
    public enum EReferenceMode
    {
        Prefab,
        PrefabResourcePath,
        Scene
    }

    public enum ESceneLifeTime
    {
        WhileRendererEnabled,
        WhileRendererLiving
    }
    #endregion types

    #region properties
    public CEntityShot ShotInstance { get; private set; }
    #endregion properties


    #region members
    #region inspector
    /// <summary>
    /// Selects which of m_miniScenePrefab, m_entityShotId or m_miniScene InstantiateScene reads.
    /// </summary>
    public EReferenceMode m_type;

    [Tooltip("The name of the prefab")]
    public ESceneLifeTime m_sceneLifetime;


    [Tooltip("The name of the prefab")]
    public string m_entityShotId;

    [Tooltip("Prefab reference with CEntityShot script attached")]
    [SerializeField]
    private CEntityShot m_miniScenePrefab;

    [Tooltip("Scene reference with CEntityShot script on a root gameobject")]
    [SerializeField]
    public string m_miniScene;

    [Tooltip("Set target scene active after loading (e.g. for respecting light settings)" )]
    [SerializeField]
    public bool m_setSceneActive;
    #endregion inspector

    private RenderTexture m_renderTex;

    private CShotAsSceneLogic m_miniSceneLogic;

    /// <summary>
    /// Callers waiting for the shot; the list is emptied after each setup.
    /// </summary>
    private List<Action<CEntityShot>> m_shotCallBacks = new List<Action<CEntityShot>>();

    /// <summary>
    /// One 1x1 transparent texture shared by all renderers, created by the first Awake.
    /// </summary>
    static Texture2D s_dummyTex;
    #endregion members


    #region methods

    public void GetShotInstanceAsync(Action<CEntityShot> _callBack)
    {
        // If the shot already exists the callback runs at once; otherwise it waits for
        // SetupRenderTextureOnShotInstance.
        if(ShotInstance)
        {
            _callBack(ShotInstance);
            return;
        }

        m_shotCallBacks.Add(_callBack);
    }

    private RenderTexture GetOrCreateRenderTexture(bool _forceRecreate = false)
    {
        if(m_renderTex && _forceRecreate == false)
        {
            return m_renderTex;
        }

        // The size follows the rect at creation time, truncated to whole pixels, with a 16-bit
        // depth buffer; later rect changes only apply when _forceRecreate is true.
        m_renderTex = new RenderTexture((int)rectTransform.rect.width, (int)rectTransform.rect.height, 16, RenderTextureFormat.ARGB32);
        m_renderTex.Create();
        return m_renderTex;
    }

    protected override void Awake()
    {
        base.Awake();
        if (s_dummyTex == null)
        {
            s_dummyTex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
            var fillColor = Color.clear;
            var fillPixels = new Color[s_dummyTex.width * s_dummyTex.height];
            for (int i = 0; i < fillPixels.Length; i++)
            {
                fillPixels[i] = fillColor;
            }
            s_dummyTex.SetPixels(fillPixels);
            s_dummyTex.Apply();
        }

        // With WhileRendererLiving the shot is created once here and kept across disable and
        // enable.
        if(m_sceneLifetime == ESceneLifeTime.WhileRendererLiving)
        {
            InstantiateScene();
        }
    }

    protected override void OnDestroy()
    {
        if (m_sceneLifetime == ESceneLifeTime.WhileRendererLiving)
        {
            RemoveScene();
        }

        base.OnDestroy();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        if(m_sceneLifetime == ESceneLifeTime.WhileRendererEnabled)
        {
            InstantiateScene();
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (m_sceneLifetime == ESceneLifeTime.WhileRendererEnabled)
        {
            RemoveScene();
        }
    }

    private void SetupRenderTextureOnShotInstance(CEntityShot _shot)
    {
        foreach (var callback in m_shotCallBacks)
        {
            // Waiting callbacks run before the texture is attached.
            callback.InvokeIfNotNull(_shot);
        }

        m_shotCallBacks.Clear();

        var rendTex = GetOrCreateRenderTexture();
        _shot.SetRenderTexture(rendTex);
        texture = rendTex;
    }

    private void InstantiateScene()
    {
        // Without a logic manager nothing is created, and the image keeps its current texture.
        if(CLogicManager.Instance == null)
        {
            return;
        }

        texture = s_dummyTex;
        var shotLogic = CLogicManager.Instance.GetLogic<CEntityShotLogic>();

        switch (m_type)
        {
            case EReferenceMode.Prefab:
                // The renderer's instance id serves as the shot uid, so each renderer owns at most
                // one shot and RemoveScene can find it again.
                ShotInstance = shotLogic.RequestShot(m_miniScenePrefab, GetInstanceID().ToString());
                break;

            case EReferenceMode.PrefabResourcePath:
                ShotInstance = shotLogic.RequestShot(m_entityShotId, GetInstanceID().ToString());
                break;

            case EReferenceMode.Scene:
                if (m_miniScene.NotNullOrEmpty())
                {
                    m_miniSceneLogic = CLogicManager.Instance.AddLogic<CShotAsSceneLogic>(new CShotAsSceneLogicParams 
                    { ScenePath = m_miniScene, LoadedCallback = OnMiniSceneLoaded, SetSceneActive = m_setSceneActive });
                }
                else
                {
                    "No valid Scene given for Shot Renderer".ThrowException();
                }
                break;
        }

        if (ShotInstance)
        {
            // Setup is delayed by two updates. Scene mode skips this block because ShotInstance is
            // still null here, and OnMiniSceneLoaded does the setup instead.
            CTimerManager.Instance.AddWaitForUpdates(string.Empty, 2, (t) =>
            {
                SetupRenderTextureOnShotInstance(ShotInstance);
            });
        }

    }

    private void OnMiniSceneLoaded(CEntityShot _shot)
    {
        ShotInstance = _shot;
        SetupRenderTextureOnShotInstance(_shot);
    }

    private void RemoveScene()
    {
        if (CLogicManager.Instance == null)
        {
            return;
        }

        var shotLogic = CLogicManager.Instance.GetLogic<CEntityShotLogic>();
        if (shotLogic != null)
        {
            // Removes the prefab shot by the same uid; in scene mode no shot is stored under that
            // uid, so the call returns without effect.
            shotLogic.RemoveShot(GetInstanceID().ToString());
        }

        if(m_miniSceneLogic != null)
        {
            CLogicManager.Instance.RemoveLogic(m_miniSceneLogic);
        }

        ShotInstance = null;
    }
    #endregion methods
}

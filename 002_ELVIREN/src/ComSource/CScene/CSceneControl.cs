using UnityEngine;

#region CSceneControl
/**
* Class for scene control.
* @remarks This class should be added to controlling game object.
*/
//----------------------------------------------------------------------
[System.Reflection.ObfuscationAttribute(Exclude = true)]
[AddComponentMenu("DRALAVIACore/SceneControl")]
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class CSceneControl : MonoBehaviour
{    
    #region variables - movement
    // scene layer definitions
    public SceneLayerDefinition[] SceneLayers;

    // original positions of layers
    private Vector3[] m_SceneLayerOriginalPositions;

    // position of the main layer
    public Vector3 MainLayerPosition = Vector3.zero;

    #endregion variables - movement

    #region variables - dynamic content

    // high prio scene effects - will be multiplied using effects quality value
    public GameObject[] HighPrioEffects;

    // normal prio scene effects - will be multiplied using effects quality value
    public GameObject[] NormalPrioEffects;

    // low prio scene effects - will be multiplied using effects quality value
    public GameObject[] LowPrioEffects;

    // intro animation of a scene
    public Animation[] IntroAnimations;

    // the left fortress - will not be removed from resources until the scene is changed.
    // use this to add reference to you base object
    [HideInInspector]
    public GameObject FortressLeft;

    // the right fortress - will not be removed from resources until the scene is changed
    // use this to add reference to you base object
    [HideInInspector]
    public GameObject FortressRight;

    // the foreground scenarios that will be placed on correct position
    public SceneCollisionDefinition[] ForegroundScenarios;
    
    // particle system start effect for scenes
    public GameObject StartEffect;

    // particle system for start effect
    protected ParticleSystem StartParticleSystem;

    // global foregreound scene object
    public GameObject ForegroundObject;

    // stores player fortress positions scene object
    private GameObject m_PlayerFortressPositions;
    
    // stores enemy fortress positions scene object
    private GameObject m_EnemyFortressPositions;

    // stores left bottom game object
    private GameObject m_LeftBottom;

    // stores right top game object
    private GameObject m_RightTop;

    // stores interactive objects game object
    private GameObject m_InteractiveObjects;

    // stores custom scene layers game object
    private GameObject m_CustomSceneLayers;
    #endregion variables - dynamic content

    #region properties
    /// <summary>
    /// The lookup by name runs lazily and is cached. It is retried while the cache compares equal
    /// to null, which includes destroyed objects. GameObject.Find only returns active objects.
    /// </summary>
    public GameObject PlayerFortressPositions
    {
        get
        {
            if(m_PlayerFortressPositions == null)
            {
                m_PlayerFortressPositions = GameObject.Find("PlayerPositions");
            }

            return m_PlayerFortressPositions;
        }
    }

    public GameObject EnemyFortressPositions
    {
        get
        {
            if(m_EnemyFortressPositions == null)
            {
                m_EnemyFortressPositions = GameObject.Find("EnemyPositions");
            }

            return m_EnemyFortressPositions;
        }
    }

    public GameObject LeftBottom
    {
        get
        {
            if(m_LeftBottom == null)
            {
                m_LeftBottom = GameObject.Find("LeftBottom");
            }
            return m_LeftBottom;
        }
    }

    public GameObject RightTop
    {
        get
        {
            if(m_RightTop == null)
            {
                m_RightTop = GameObject.Find("RightTop");
            }
            return m_RightTop;
        }
    }

    public GameObject InteractiveObjects
    {
        get
        {
            if(m_InteractiveObjects == null)
            {
                m_InteractiveObjects = GameObject.Find("LevelDecoration");
            }
            return m_InteractiveObjects;
        }
    }

    public GameObject CustomSceneLayersObject
    {
        get
        {
            if(m_CustomSceneLayers == null)
            {
                m_CustomSceneLayers = GameObject.Find("LevelSettings");
            }
            return m_CustomSceneLayers;
        }
    }

    /// <summary>
    /// Null until Start has run, and stays null when SceneLayers is null.
    /// </summary>
    public Vector3[] SceneLayerOriginalPositions
    {
        get { return m_SceneLayerOriginalPositions; }
    }
    #endregion properties

    #region methods - unity life cycle
     
    protected virtual void Start()
    {
        // store the original camera position to scene control
        if(SceneLayers != null)
        {
            // The array has the same length as SceneLayers so indices line up. Slots with a null
            // layer or LayerObject stay Vector3.zero.
            m_SceneLayerOriginalPositions = new Vector3[SceneLayers.Length];

            for(int i = 0; i < SceneLayers.Length; ++i)
            {
                if(SceneLayers[i] != null)
                {
                    if(SceneLayers[i].LayerObject != null)
                    {
                        m_SceneLayerOriginalPositions[i] = SceneLayers[i].LayerObject.transform.position;
                    }
                }
            }
        }

        // A null array is turned into an empty one so the name-based fallback below runs.
        if(IntroAnimations == null)
        {
            IntroAnimations = new Animation[0];
        }

        // The fallback applies only when no animation is assigned. "IntroAnimation" is preferred,
        // then "LoadingIntro".
        if(IntroAnimations != null && IntroAnimations.Length == 0)
        {
            // !hack: try to assign intro animation to intro animation from the scene
            GameObject introAniScenario = GameObject.Find("IntroAnimation");
            if(introAniScenario == null)
            {
                // !hack: for old scenes
                introAniScenario = GameObject.Find("LoadingIntro");
            }

            if(introAniScenario != null)
            {
                Animation anim = introAniScenario.GetComponent<Animation>();
                if(anim != null)
                {
                    IntroAnimations = new Animation[1];
                    IntroAnimations[0] = anim;
                }
            }
        }

        // set start effect if exists
        if(StartEffect != null)
        {
            // StartEffect is expected to hold a ParticleSystem on itself or a child. It stays
            // stopped until PlayStartEffect.
            StartParticleSystem = StartEffect.GetComponentInChildren<ParticleSystem>();
            StartParticleSystem.Stop();
        }

        // Registering makes CSceneManager scale this control's effect groups for the current
        // performance index.
        if (CSceneManager.Instance != null)
        {
            CSceneManager.Instance.SceneControl = this;
        }
    }

    //----------------------------------------------------------------------
    #endregion methods - unity life cycle

    #region methods 
    //----------------------------------------------------------------------
    public void PlayStartEffect()
    {
        // Does nothing when StartEffect was unset at Start.
        if(StartParticleSystem != null)
        {
            StartParticleSystem.Play();
        }
    }
    //----------------------------------------------------------------------
    #endregion methods

} // class CSceneControl
#endregion CSceneControl

#region CSceneInit
/*
 * Class for scene init - this should be placed on the first game object of the scene.
 * Remarks: This is a class for old scenes. will not work with the new architecture
*/
//----------------------------------------------------------------------
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class CSceneInit : MonoBehaviour
{
	#region methods - unity life cycle
	//----------------------------------------------------------------------
	private void Awake()
	{	
	}
	//----------------------------------------------------------------------
	#endregion methods - unity life cycle

} // class CSceneInit
#endregion CSceneInit

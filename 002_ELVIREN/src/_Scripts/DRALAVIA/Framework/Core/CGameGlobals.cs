using UnityEngine;

public class CGameGlobals
{
#if UNITY_EDITOR
    public const bool DevVersion = true;
#else
	public const bool DevVersion = true;
#endif

    public static bool BuildVersionDRALAVIA = true;

    /////////////////////////////////////////////////
    // RESOLUTION
    /////////////////////////////////////////////////
   	public static float GUIScreenFactor = 1.0f;

    public static float GUITextFactor = 1.0f;

    public static float screenAspectRatio
    {
        get
        {
            if ( Screen.width > Screen.height )
                return ( ((float)Screen.width) / ((float)Screen.height) );
            else
                return ( ((float)Screen.height) / ((float)Screen.width) );
        }
    }

    public const float screenAspectRatioNormal = 4f/3f;

    public const string CoreDefinition = "DRALAVIACore";
    public const string CannonCrackerDefinition = "IASCC";

    /////////////////////////////////////////////////
    // CAMERA CONTROLLER
    /////////////////////////////////////////////////
    // cameracontrol: move and zoom factors
    public static bool cameraSmoothOption = true;
    public static bool cameraYFix = false;
    public static float cameraOrthoSnapArea = 15f; //(PixelPerUnit = 11,25) 15wp = 1280 X /720 Y
    // cameracontrol: orthographic
    public const float PixelXArena = 1928.5f;
    public const float PixelYArena = 1444f;
    public static float pixelPerUnit = 11.25f;
    public static Vector2 ArenaSize = new Vector2(PixelXArena / pixelPerUnit, PixelYArena / pixelPerUnit);
    public static Vector2 ArenaPos = Vector2.zero;
    // cameracontrol: borders
    public const float yTotalMax = 5f;
    public const float yTotalMin = -3f;
    public const float yTouchBorder = 100f;
    // cameracontrol: resolution dependent values
    public const uint ResolutionLowScreenX = 480;
    public const uint ResolutionLowScreenY = 320;
    public const uint ResolutionMiddleScreenX = 1400;
    public const uint ResolutionMiddleScreenY = 1100;
    // cameracontrol: relation between bg parallax levels and fg (speed)
    public const float OrthoSizeBorder = 1.0f;
    public const float cameraMaxZoom = 1.0f;
    public const float cameraSmoothZoomMultiplicator = 250;
    public const float cameraSmoothZoomPositionMultiplicator = 400;
    public const float cameraSmoothPositionMultiplicator = 300;
	public const float cameraZoomDeltaTimeMultiplicator = 500f;
    /////////////////////////////////////////////////
    // LAYERS for fading parallax background scene pictures
    /////////////////////////////////////////////////
    public const float parallaxLayerSpeedRelationFg = 1.1f;
    public const float parallaxLayerSpeedRelationBg = 0.1f;

    /////////////////////////////////////////////////
    // LAYER DEPTHS
    /////////////////////////////////////////////////
    public const int DepthGUIForegroundLayer1 = -10;
    public const int DepthGUIForegroundLayer2 = -9;
    public const int DepthGUIBackgroundLayer1 = 9; // used for MoveText
    public const int DepthGUIBackgroundLayer2 = 10;
    public const int DepthForegroundLayer1 = -5;
    public const int DepthForegroundLayer2 = -4;
    public const int DepthForegroundLayer3 = -3;
    public const int DepthBackgroundLayer1 = 3;
    public const int DepthBackgroundLayer2 = 4;
    public const int DepthBackgroundLayer3 = 5;

    /////////////////////////////////////////////////
    // PERFORMANCE & QUALITY
    /////////////////////////////////////////////////

    // fps refresh time
    public const float FpsTimerDefaultValue = 5.0f;
    // fps min and max values
    public const int FpsMinValue = 15;
    public const int FpsRefValue = 30;
    public const int FpsMaxValue = 60;
    public static float PerformanceIndexMin = 0.5f;
    public static float PerformanceIndexRef = 1.0f;

    // constant values for effect quality level calculation
    public const float EffectQualityMinValueLowPrioEffects = 0.0f;
    public const float EffectQualityMinValueNormalPrioEffects = 0.33f;
    public const float EffectQualityMinValueHighPrioEffects = 0.5f;
    public const float EffectQualityMaxValue = 1.0f;

    // Name Quality Level (must match with the settings of the uGUI Shader.)
    public const string QualityLevelMobileGood = "MobileGood";
    public const string QualityLevelMobileSimple = "MobileSimple";
    public const string QualityLevelMobileFast = "MobileFast";

    /////////////////////////////////////////////////
    // INPUT
    /////////////////////////////////////////////////

    public const string InputDefinitionFire = "Fire1";
    public const string InputMouseScrollWheel = "Mouse ScrollWheel";
    public const string InputButtonClick = "Fire1";
	
    // escape button -> used as back button
	public const KeyCode KEY_BACK = KeyCode.Escape;

    public const float InputZoomCalcFaktor = 1000.0f;
    public const float InputRotateCalcFaktor = 25000.0f;
    public const float InputZoomBrowserMultiplicator = 100.0f;
    public const float InputRotateBrowserMultiplicator = 100.0f;

    public const float InputScrollMinValue = 0.05f;
    public const float InputScrollAccelerationMinValue = 0.1f;
    public const float InputMouseScrollCalcFaktor = 1.0f;
    public static float InputTouchScrollCalcFaktor = 18.0f;
    public static float InputAccelerationScrollCalcFaktor = 10.0f;

    // GUI ALIVE TIME
	public static float GUIAliveTimeStdText = 3f;
	public static float GUIAliveTimeMovedText = 3f;

    /////////////////////////////////////////////////
    // GAME OBJECT NAMES
    /////////////////////////////////////////////////

    public static string NameGameObjectDBManager= "DBManager";
    public static string NameGameObjectGuiManager = "GuiManager";
    public static string NameGameObjectSceneManager = "SceneManager";
    public static string NameGameObjectSceneInit = "SceneINIT";
    public static string NameGameObjectSceneControl = "SceneControl";
    public static string NameGameObjectSoundManager = "SoundManager";
    //aditional GameObjects
    public static string NameGameObjectUserManager = "UserManager";
    public static string NameGameObjectDevManager = "DevManager";
    public static string NameGameObjectGameInit = "GameINIT";
    public static string NameGameObjectGameManager = "GameManager";
    public static string NameGameObjectInputManager = "InputManager";

    //Scenes
    public static string sceneNameMenu = "Menu";

    //Plugin Ids
    public const int gatewayPluginID = 101;
    public const int gamePluginID = 102;
    public const int chatPluginID = 103;
}

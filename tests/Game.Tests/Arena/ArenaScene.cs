using System;
using Cinemachine;
using Data.Arena;
using Game;
using Game.Arena;
using Tools;
using UnityEngine;
using UnityEngine.UI;

// The arena the way the game reaches it: boots, then CLogicStarter.LoadArenaScene; when the engine loads the (unwritten) scenes
// "Arena" and "CreatureUnlock", creates the objects those scenes would hold (the others: SceneObjects layouts). Start() returns once the
// session's first phase runs.
public static class ArenaScene
{
	public const string SceneName = "Arena";

	public static CArenaSession Session { get { return CArenaSession.Instance; } }
	// the player's unit behaviour as the HUD's action selection shows it (set when a player unit's turn starts)
	public static CPlayerUnitBehaviour Player { get { return CIngameHUD.CurrentInstance?.ActionSelection.DataProvider; } }
	/// <summary>
	/// This is the engine's data path as it was before Boot's fresh save folder, so End can set it
	/// back.
	/// </summary>
	static string s_PersistentDataPath;

	// boots (saves in a fresh folder), selects save slot 0 as the save menu does, loads level _level of package _package and
	// runs frames until the first phase is running (level 0 of Region1: P1's turn, Move mode)
	public static CArenaSession Start(int _level = 0, string _package = "Region1", int _worldmapLocationId = -1)
	{
		Boot();
		return Load(_level, _package, _worldmapLocationId);
	}

	// loads the level after Boot (the save slot's deck, faction and minis set as the player left them)
	public static CArenaSession Load(int _level = 0, string _package = "Region1", int _worldmapLocationId = -1)
	{
		// CArenaSession.Instance is static, so the wait has to see a different session, not one
		// left over from an earlier load.
		CArenaSession previous = Session;
		CLogicStarter.LoadArenaScene(null, SceneName, new SArenaId(_package, _level), _worldmapLocationId);
		// Within 600 frames; the throw makes a test fail at the load rather than at its first
		// check.
		Assert(TestGame.RunUntil(() => Session != previous && Session.PhaseController.CurrentPhase != null, 600), "arena session did not start its first phase");
		return Session;
	}

	// the boot alone (the scenes' objects built as they load), save slot 0 selected
	public static void Boot()
	{
		// This is read before NewSaveFolder so End can restore it.
		s_PersistentDataPath = EnginePlayer.PersistentDataPath;
		TestGame.NewSaveFolder();
		TestGame.Boot(0, [.. SceneObjects.Boot, "Hud_Ingame"]);
		CEventBus.Instance.ClearAllListeners();
		// Both builders are registered before the level is loaded, so they are in place when the
		// engine loads those scenes.
		SceneObjects.Provide(SceneName, _scene => BuildArena());
		SceneObjects.Provide("CreatureUnlock", _scene => BuildCreatureUnlock());
		// Lets the boot run its frames before save slot 0 is selected.
		TestGame.Run(30);
		CSaveDataManager.Instance.SaveMenuInitSaveGame(0);
	}

	// ends the run (TestGame.Reset) and clears what the game's statics still hold of it (a quit ends the process, a test run goes on)
	public static void End()
	{
		TestGame.Reset();
		// The static would otherwise still point at this run's HUD, and Player reads through it.
		CIngameHUD.CurrentInstance = null;
		CEventBus.Instance.ClearAllListeners();
		// This is null when Boot never ran, and then the path is left alone.
		if (s_PersistentDataPath != null) EnginePlayer.PersistentDataPath = s_PersistentDataPath;
	}

	// runs frames until a player unit's turn has begun (a mode is chosen, after the camera's focus), returns its behaviour
	public static CPlayerUnitBehaviour PlayerTurn(int _maxFrames = 600)
	{
		// A running behaviour with Mode None is still waiting on the camera focus, so that does
		// not count as the turn's start.
		Assert(TestGame.RunUntil(() => Player != null && Player.IsRunning && Player.Mode != EBehaviourMode.None, _maxFrames), "no player turn began");
		return Player;
	}

	// the cursor's submit on a grid tile, as CInputCursorMovement dispatches it
	public static void Submit(SGridCoord _coord)
	{
		INGAME_EVENT.CURSOR_GRIDPOS_SUBMIT.Dispatch(_coord);
	}

	/// <summary>
	/// This hides xunit's Assert inside this class and throws InvalidOperationException.
	/// </summary>
	static void Assert(bool _ok, string _message) { if (!_ok) throw new InvalidOperationException(_message); }

	/// <summary>
	/// With _active false, the object is set up inactive, so Unity delays its components' Awake
	/// until it is activated. Fields set before then are seen in Awake.
	/// </summary>
	static GameObject Obj(string _name, Transform _parent = null, string _tag = null, bool _active = true)
	{
		GameObject go = new GameObject(_name);
		go.SetActive(_active);
		if (_parent != null) go.transform.SetParent(_parent);
		if (_tag != null) go.tag = _tag;
		return go;
	}

	static T Set<T>(T _component, string _json) where T : Component
	{
		// Only the fields named in the JSON are written, private serialized ones included; the
		// rest keep their values.
		JsonUtility.FromJsonOverwrite(_json, _component);
		return _component;
	}

	// a private serialized field that refers to an object of the scene (the inspector's link)
	static void SetField(object _target, string _field, object _value)
	{
		// A renamed or missing field makes GetField return null, and SetValue then throws a
		// NullReferenceException.
		_target.GetType().GetField(_field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(_target, _value);
	}

	// the arena's asset provider and builder with its layer parsers (scenes Arena and CreatureUnlock)
	static void BuildBuilder()
	{
		// This stays inactive until m_assets is set, so the provider's Awake sees it.
		GameObject assets = Obj("GlobalAssets", null, null, false);
		Set(assets.AddComponent<CGlobalAssetsProvider>(), "{\"m_assets\":\"Arena/GlobalAssets\"}");
		assets.SetActive(true);

		GameObject builderObj = Obj("ArenaBuilder", null, null, false);
		CMappingLayerToParser parsers = builderObj.AddComponent<CMappingLayerToParser>();
		Set(builderObj.AddComponent<CArenaBuilder>(), "{\"m_entityMapping\":\"Arena/EntityTypeToConcreteEntity\"}");
		GameObject grid = Obj("VirtualGrid", builderObj.transform);
		grid.AddComponent<CVirtualGridRenderer>();
		CGridLayerParser baseParser = Set(Obj("Base", grid.transform).AddComponent<CGridBaseLayerParser>(), "{\"m_floorTile\":\"Arena/Prefabs/FloorTileVisual\"}");
		CGridLayerParser trapParser = Obj("Traps", builderObj.transform).AddComponent<CGridTrapLayerParser>();
		// The key and value lists are parallel: the key at index i maps to the parser at index i
		// ("Base" to baseParser, "Traps" to trapParser).
		parsers.m_keyList.AddRange(new[] { "Base", "Traps" });
		parsers.m_valList.AddRange(new[] { baseParser, trapParser });
		SetField(builderObj.GetComponent<CArenaBuilder>(), "m_layerParsers", parsers);
		// The builder is activated only after its layer parsers are linked.
		builderObj.SetActive(true);
	}

	static void BuildArena()
	{
		BuildBuilder();
		// Each layer object is named and tagged with the same string.
		foreach (string layer in new[] { "OwnUnitsLayer", "ForeignUnitsLayer", "FakerUnitsLayer", "EntitiesLayer", "MinisLayer" }) Obj(layer, null, layer);

		CPathRenderer path = Obj("MovePathRenderer", null, "MovePathRenderer").AddComponent<CPathRenderer>();
		path.m_lineRenderer = path.gameObject.AddComponent<LineRenderer>();
		Obj("EntityPaths").AddComponent<CPathRendererContainer>().m_lineRendererPrefab = path;

		Camera cam = Obj("MainCamera", null, "MainCamera").AddComponent<Camera>();
		cam.gameObject.AddComponent<CMainCam>();

		// The rig stays inactive until every link below is set, then is activated together.
		GameObject camRig = Obj("CameraRig", null, null, false);
		Transform camTarget = Obj("CamTarget", camRig.transform).transform;
		BoxCollider bounds = Obj("CamBounds", camRig.transform).AddComponent<BoxCollider>();
		bounds.size = new Vector3(40f, 1f, 40f);
		CinemachineVirtualCamera isoCam = Obj("IsoCam", camRig.transform).AddComponent<CinemachineVirtualCamera>();
		isoCam.gameObject.AddComponent<CinemachineFramingTransposer>();
		CCameraInterface camInterface = camRig.AddComponent<CCameraInterface>();
		camInterface.m_camInput = camRig.AddComponent<CInputCamMovement>();
		camInterface.m_camInput.m_camTarget = camTarget;
		camInterface.m_camInput.m_bounds = bounds;
		camInterface.m_camInput.m_vIsoCam = isoCam;
		camInterface.m_camAutoFocus = camRig.AddComponent<CCamAutoFocus>();
		camInterface.m_camAutoFocus.m_camTarget = camTarget;
		camInterface.m_camAutoFocus.m_bounds = bounds;
		camInterface.m_camMovableFocus = camRig.AddComponent<CCamMovableFocus>();
		camInterface.m_camMovableFocus.m_camTarget = camTarget;
		camInterface.m_camEntityOrbiter = camRig.AddComponent<CCamEntityOrbiter>();
		camInterface.m_camEntityOrbiter.m_cam = Obj("OrbitCam", camRig.transform).AddComponent<CinemachineVirtualCamera>();
		camInterface.m_camEntityOrbiter.m_focusTarget = Obj("OrbitTarget", camRig.transform).transform;
		camInterface.m_camMultiFocus = camRig.AddComponent<CCamMultiFocus>();
		camInterface.m_camMultiFocus.m_cam = Obj("MultiCam", camRig.transform).AddComponent<CinemachineVirtualCamera>();
		camInterface.m_camMultiFocus.m_targetGroup = Obj("TargetGroup", camRig.transform).AddComponent<CinemachineTargetGroup>();

		GameObject cursorObj = Obj("CursorInput", camRig.transform);
		CArenaCursor cursor = Obj("ArenaCursor", cursorObj.transform).AddComponent<CArenaCursor>();
		cursor.m_renderer = cursor.gameObject.AddComponent<MeshRenderer>();
		cursor.m_particles = cursor.gameObject.AddComponent<ParticleSystemRenderer>();
		cursor.m_animationTarget = Obj("CursorVisual", cursor.transform).transform;
		cursor.m_cursorStates = Resources.Load<CMappingCursorStateToAssetDefinition>("Arena/CursorStateToAssetDefinition");
		CInputCursorMovement cursorInput = cursorObj.AddComponent<CInputCursorMovement>();
		cursorInput.m_arenaCursor = cursor;
		cursorInput.m_bounds = bounds;
		cursorInput.m_camTarget = camTarget;
		cursorInput.m_camMovement = camInterface.m_camInput;
		// All camera and cursor links are set, so the rig can wake.
		camRig.SetActive(true);

		GameObject canvas = Obj("RewiredCanvas", null, "RewiredCanvas");
		canvas.AddComponent<Canvas>();
		GameObject cursor2d = Obj("Cursor2D", canvas.transform);
		Set(cursor2d.AddComponent<C2DCursor>(), "{}");
	}

	// a GUI scene: its root with the CUGuiScreen that registers to the logic of that scene, and the named RectTransforms
	static GameObject BuildGui(string _scene, string[] _parts)
	{
		// The root is inactive while m_SceneName is set, so CUGuiScreen's Awake sees the scene
		// name.
		GameObject root = Obj(_scene, null, null, false);
		root.AddComponent<RectTransform>();
		root.AddComponent<Canvas>();
		Set(root.AddComponent<CUGuiScreen>(), "{\"m_SceneName\":\"" + _scene + "\"}");
		foreach (string part in _parts) Obj(part, root.transform).AddComponent<RectTransform>();
		root.SetActive(true);
		return root;
	}

	static T Ui<T>(Transform _parent, string _name, bool _active = true) where T : Component
	{
		GameObject go = Obj(_name, _parent, null, _active);
		go.AddComponent<RectTransform>();
		// A RectTransform is already added above and a GameObject cannot take a second one, so for
		// that type the existing one is fetched.
		return typeof(T) == typeof(RectTransform) ? go.GetComponent<T>() : go.AddComponent<T>();
	}

	static TextAssignerDRALAVIA Label(Transform _parent, string _name)
	{
		TextAssignerDRALAVIA label = Ui<TextAssignerDRALAVIA>(_parent, _name);
		label.m_uiText = label.gameObject.AddComponent<Text>();
		return label;
	}

	// the reward arena with the creature's profile card
	static void BuildCreatureUnlock()
	{
		BuildBuilder();
		Obj("OwnUnitsLayer", null, "OwnUnitsLayer");
		Transform root = BuildGui("CreatureUnlock", new[] { "Background", "ProfileCard" }).transform;
		Label(root, "txt_CreatureTitle");
		root.Find("Background").gameObject.AddComponent<CThemedImage>();
		CProfileCard card = root.Find("ProfileCard").gameObject.AddComponent<CProfileCard>();
		card.m_image = Ui<CThemedImage>(card.transform, "Image");
		card.m_specialLocked = Obj("SpecialLocked", card.transform);
		card.m_specialUnlocked = Obj("SpecialUnlocked", card.transform);
		card.m_passiveLocked = Obj("PassiveLocked", card.transform);
		card.m_passiveUnlocked = Obj("PassiveUnlocked", card.transform);
		card.m_armorCheck = Obj("ArmorCheck", card.transform);
		card.m_specialTxt = Label(card.transform, "SpecialTxt");
		card.m_passiveTxt = Label(card.transform, "PassiveTxt");
		card.m_hpVal = Label(card.transform, "Hp");
		card.m_moveVal = Label(card.transform, "Move");
		card.m_attackVal = Label(card.transform, "Attack");
		card.m_stars = new[] { Ui<Image>(card.transform, "Star1"), Ui<Image>(card.transform, "Star2"), Ui<Image>(card.transform, "Star3") };
	}
}

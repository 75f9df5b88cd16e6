using Cinemachine;
using Game;
using UnityEngine;
using UnityEngine.Playables;
using static SceneKit;

// The objects of the scenes "WorldMap" (map, camera rig, continents LAVA and JUNGLE with the locations 1 and 2) and
// "Hud_Worldmap" (the HUD's component roots and the elements they look up).
static class WorldMapScene
{
	// _sameContinent: location 2 lies on LAVA beside location 1 (else on JUNGLE)
	public static void Register(bool _sameContinent = false)
	{
		SceneObjects.Provide("WorldMap", _scene => Map(_sameContinent));
		SceneObjects.Provide("Hud_Worldmap", c_Hud);
	}

	const string c_Hud = "Canvas:Canvas,CUGuiScreen{ Hud_WorldMap_FactionSelect Hud_WorldMap_ActionSelect{ BtnZoomOut:Button BtnSelectCurrent:Button BtnSubmit:Button }"
		+ " Hud_Dialog{ grp_Info:TextAssignerFetcherDRALAVIA } Hud_Subtitle{ txt_Subtitle:TextAssignerDRALAVIA }"
		+ " Requester{ Request_Box:TextAssignerFetcherDRALAVIA obj_PlatformCtr_Forward:ObjectDRALAVIA,TextAssignerFetcherDRALAVIA"
		+ " obj_PlatformCtrl_Back:ObjectDRALAVIA,TextAssignerFetcherDRALAVIA btn_Forward:ButtonDRALAVIA btn_Back:ButtonDRALAVIA } TutorialOverlay_ContinentSelect }";

	static void Map(bool _sameContinent)
	{
		GameObject cam = Obj(null, "Main Camera", typeof(Camera), typeof(CinemachineBrain), typeof(CPolarCam));
		cam.tag = "MainCamera";
		GameObject tracks = Obj(null, "Tracks");
		GameObject continents = Obj(null, "Continents");
		GameObject lava = Continent(continents, CTypes.EFaction.LAVA, new Vector2Int(0, 1), new Vector3(-10, 0, 0));
		GameObject jungle = Continent(continents, CTypes.EFaction.JUNGLE, new Vector2Int(2, 1), new Vector3(10, 0, 0));
		Location(lava, 1);
		Location(_sameContinent ? lava : jungle, 2);
		Obj(tracks, "Track_1_2", typeof(CSplineBehaviour), typeof(MeshRenderer));

		GameObject root = Obj(null, "WorldMapController");
		root.SetActive(false);
		CVisWorldMapController ctrl = root.AddComponent<CVisWorldMapController>();
		Set(ctrl, "m_PolarCam", cam.GetComponent<CPolarCam>());
		Set(ctrl, "m_PolarSystem", Obj(null, "PolarSystem", typeof(CPolarSystem)).GetComponent<CPolarSystem>());
		Set(ctrl, "m_CinemachineBrain", cam.GetComponent<CinemachineBrain>());
		Set(ctrl, "m_PlayableDirector", Obj(root, "Intro", typeof(PlayableDirector)).GetComponent<PlayableDirector>());
		Set(ctrl, "m_OutroAnimator", Obj(root, "OutroSword", typeof(Animator)).GetComponent<Animator>());
		Set(ctrl, "m_ContinentsRoot", continents);
		Set(ctrl, "m_LocationsRoot", continents);
		Set(ctrl, "m_TracksRoot", tracks);
		Set(ctrl, "m_TrackMaterialFull", new Material((Shader)null));
		Set(ctrl, "m_TrackMaterialEmpty", new Material((Shader)null));
		root.SetActive(true);
	}

	static GameObject Continent(GameObject _root, CTypes.EFaction _faction, Vector2Int _gridPos, Vector3 _pos)
	{
		GameObject go = Obj(_root, "Continent_" + _faction, typeof(BoxCollider));
		go.transform.position = _pos;
		CVisWorldContinent c = go.AddComponent<CVisWorldContinent>();
		c.Faction = _faction;
		c.NaviGridPos = _gridPos;
		c.GONormal = Obj(go, "Normal");
		c.GOSelected = Obj(go, "Selected");
		c.Locations = Obj(go, "Locations").transform;
		c.CameraTarget = Obj(go, "CameraTarget").transform;
		c.CameraTarget.position = _pos + new Vector3(0, 5, 0);
		return go;
	}

	static void Location(GameObject _continent, int _id)
	{
		GameObject go = Obj(_continent.GetComponent<CVisWorldContinent>().Locations.gameObject, "Location_" + _id);
		CVisWorldLocation l = go.AddComponent<CVisWorldLocation>();
		l.GOLocked = Obj(go, "Locked");
		l.GOCurrent = Obj(go, "Current");
		l.GOUnlocked = Obj(go, "Unlocked");
		l.GOSelected = Obj(go, "Selected");
		l.UnlockEffect = Obj(go, "UnlockEffect");
		l.UnlockEffect.SetActive(false);
	}
}

using Game;
using Game.Menu;
using Game.Worldmap;
using UnityEngine;
using Xunit;
using static TestGame;

public class WorldMapTests
{
	// _played: the locations won before, with their stars; the player's faction is LAVA then
	static CWorldMapLogic Load(EWorldMapPhase _phase, bool _sameContinent = false, int _lastCompleted = -1, int _starsBefore = 0, params int[] _played)
	{
		Start(_phase, _sameContinent, _lastCompleted, _starsBefore, _played);
		CWorldMapLogic logic = null;
		Assert.True(RunUntil(() => (logic = CLogicManager.Instance.GetLogic<CWorldMapLogic>()) != null && logic.LoadFinished));
		return logic;
	}

	static void Start(EWorldMapPhase _phase, bool _sameContinent, int _lastCompleted, int _starsBefore, int[] _played)
	{
		TestGame.NewSaveFolder();
		Boot(30, SceneObjects.Boot);
		WorldMapScene.Register(_sameContinent);
		if (_phase != EWorldMapPhase.INTRO) CZaltetixPlayerDataManager.Instance.PlayerFaction = CTypes.EFaction.LAVA;
		foreach (int id in _played) CZaltetixPlayerDataManager.Instance.SetLocationProgress(id, 2);
		CLogicStarter.LoadWorldMapScene(new CWorldMapLogicParams() { InitialPhase = _phase, LastCompletedLocationId = _lastCompleted, NumStarsBeforeCompletion = _starsBefore }, null);
	}

	static CWorldMapHUD Hud { get { return CLogicManager.Instance.GetLogic<CWorldMapHUD>(); } }
	static CVisWorldMapController Vis { get { return Object.FindObjectOfType<CVisWorldMapController>(); } }

	// confirms the open dialog (by mouse: the end of loading may have enabled the world map's input only) as often as it opens again
	static void ConfirmDialogs(int _count)
	{
		for (int i = 0; i < _count; i++)
		{
			Assert.True(RunUntil(() => Hud.IsDialogOpen));
			EnginePlayer.RunFrames(20);
			Press("MOUSELEFTBUTTON");
		}
	}

	[Fact]
	public void IntroSelectFactionAndPickTheFirstArena()
	{
		CWorldMapLogic logic = Load(EWorldMapPhase.INTRO);
		Assert.True(RunUntil(() => logic.Phase == EWorldMapPhase.SELECT_FACTION));
		Assert.Equal(CDralaviaLocaManager.GetInstance().Get(300), GameObject.Find("txt_Subtitle").GetComponent<UnityEngine.UI.TextAssignerDRALAVIA>().Text);
		ConfirmDialogs(1);
		Assert.True(RunUntil(() => logic.TutorialStep == EWorldMapTutorialStep.LEARN_CONTINENT_SELECTION));
		Press("WORLDMAPCONFIRM");
		Assert.True(RunUntil(() => Hud.IsRequestActive()));
		EnginePlayer.RunFrames(20);
		Press("UIHORIZONTAL"); // from the selected back button to the forward button
		Press("UISUBMIT");
		Assert.Equal(CTypes.EFaction.LAVA, CZaltetixPlayerDataManager.Instance.PlayerFaction);
		ConfirmDialogs(2);
		Assert.True(RunUntil(() => logic.Phase == EWorldMapPhase.INGAME));
		Assert.Equal(CVisWorldMapController.EZoomState.IN, Vis.ZoomState);
		Assert.Equal(1, Vis.SelectedLocation.LocationId);

		EnginePlayer.RunFrames(20);
		Press("WORLDMAPCONFIRM");
		CArenaLogic arena = null;
		Assert.True(RunUntil(() => (arena = CLogicManager.Instance.GetLogic<CArenaLogic>()) != null));
		Assert.Equal(("Region1", 0, 1), (arena.GetArenaId().m_packageId, arena.GetArenaId().m_arenaIdx, arena.GetWorldMapLocationId()));
		Assert.Null(CLogicManager.Instance.GetLogic<CWorldMapLogic>());
		Assert.Empty(Errors);
		arena.OnEnd(); // its scene "Arena" is not built here: it stops waiting for it
	}

	// a newly won location unlocks the next one: on the same continent the track fills, else the camera moves to the next continent
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void NewlyWonLocationPresentsTheNext(bool _sameContinent)
	{
		CWorldMapLogic logic = Load(EWorldMapPhase.INGAME, _sameContinent, 1, 0, 1);
		Assert.Equal(_sameContinent ? EWorldMapPhase.PRESENT_NEXT_LOCATION : EWorldMapPhase.PRESENT_NEXT_CONTINENT, logic.Phase);
		CVisWorldLocation next = Vis.CurrentLocation;
		Assert.Equal((2, CVisWorldLocation.EState.LOCKED), (next.LocationId, next.State));
		ConfirmDialogs(2);
		Assert.True(RunUntil(() => logic.Phase == EWorldMapPhase.INGAME));
		Assert.Equal(CVisWorldLocation.EState.CURRENT, next.State);
		Assert.True(next.UnlockEffect.activeSelf);
		Assert.Equal(next.Continent, Vis.SelectedContinent);
		Assert.Equal(CVisWorldMapController.EZoomState.IN, Vis.ZoomState);
		Assert.Empty(Errors);
	}

	// the last location of the sequence won: the outro ends the world map with the credits
	[Fact]
	public void FinalLocationWonPlaysTheOutro()
	{
		Start(EWorldMapPhase.INGAME, false, 2, 0, new[] { 1, 2 });
		Assert.True(RunUntil(() => CLogicManager.Instance.GetLogic<CWorldMapLogic>() != null));
		Assert.True(RunUntil(() => CLogicManager.Instance.GetLogic<CDralaviaMenuScreen>() != null));
		Assert.Null(CLogicManager.Instance.GetLogic<CWorldMapLogic>());
		Assert.Empty(Errors);
	}

	// the cheats load the world map anew: the location before the current one newly won presents the current one; the current one newly won plays the outro
	[Fact]
	public void CheatsPresentTheNextLocationAndPlayTheOutro()
	{
		CWorldMapLogic first = Load(EWorldMapPhase.INGAME, true, -1, 0, 1);
		CheatManager cheats = new GameObject("CheatManager").AddComponent<CheatManager>();
		cheats.m_activeCheats = new CheatDefinition();
		cheats.InvokeCheatAction(CHEAT_ACTION.WORLDMAP_TEST_NEXT_LOCATION);
		CWorldMapLogic logic = null;
		Assert.True(RunUntil(() => (logic = CLogicManager.Instance.GetLogic<CWorldMapLogic>()) != first && logic != null && logic.LoadFinished));
		Assert.Equal((EWorldMapPhase.PRESENT_NEXT_LOCATION, 1, 2), (logic.Phase, Vis.LastCompletedLocation.LocationId, Vis.CurrentLocation.LocationId));

		cheats.InvokeCheatAction(CHEAT_ACTION.WORLDMAP_TEST_OUTRO);
		Assert.True(RunUntil(() => CLogicManager.Instance.GetLogic<CDralaviaMenuScreen>() != null));
		Assert.Null(CLogicManager.Instance.GetLogic<CWorldMapLogic>());
		Assert.Empty(Errors);
	}

	// zoomed out the stick moves between continents, confirm zooms in; a locked location does not start; jump back to the current one
	[Fact]
	public void IngameNavigationAndLockedLocations()
	{
		CWorldMapLogic logic = Load(EWorldMapPhase.INGAME);
		Assert.Equal((EWorldMapPhase.INGAME, 1), (logic.Phase, Vis.CurrentLocation.LocationId));
		Press("WORLDMAPZOOMOUT");
		Assert.True(RunUntil(() => !Vis.IsMapControlRevoked));
		Assert.Equal(CVisWorldMapController.EZoomState.OUT, Vis.ZoomState);
		Press("WORLDMAPRIGHT");
		Assert.Equal(CTypes.EFaction.JUNGLE, Vis.SelectedContinent.Faction);
		Press("WORLDMAPCONFIRM");
		Assert.True(RunUntil(() => !Vis.IsMapControlRevoked));
		Assert.Equal((CVisWorldMapController.EZoomState.IN, 2), (Vis.ZoomState, Vis.SelectedLocation.LocationId));
		Press("WORLDMAPCONFIRM");
		EnginePlayer.RunFrames(120);
		Assert.Null(CLogicManager.Instance.GetLogic<CArenaLogic>());
		Press("WORLDMAPCURRENT");
		Assert.True(RunUntil(() => Vis.SelectedContinent.Faction == CTypes.EFaction.LAVA && Vis.ZoomState == CVisWorldMapController.EZoomState.IN && !Vis.IsMapControlRevoked));
		Assert.Equal(1, Vis.SelectedLocation.LocationId);
		Assert.Empty(Errors);
	}
}

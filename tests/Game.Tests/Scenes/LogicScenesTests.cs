using Game;
using Game.Menu;
using Game.Video;
using UnityEngine;
using Xunit;
using static SceneKit;
using static TestGame;

// The video, demo, template and test-scene logics load their scene, run and end.
public class LogicScenesTests
{
	// what a CLogicStarter.Load* does (the video and test-scene logics have none): the loading screen, then the logic
	static void StartBehindLoadingScreen(System.Action _addLogic)
	{
		CLoadingScreen.currentInstance.Reset();
		CLoadingScreen.currentInstance.ShowDelayedLoading(() => _addLogic(), true);
	}

	// each logic loads its scene, hands the input to the game once loaded, and back ends it (OnGameFinished) for the main menu
	[Theory]
	[InlineData("template")]
	[InlineData("demo")]
	[InlineData("testscene")]
	public void LogicLoadsRunsAndEndsOnBack(string _which)
	{
		TestGame.NewSaveFolder();
		Boot(30, [.. SceneObjects.Boot, "Hud_Ingame"]);
		bool finished = false;
		System.Action onFinished = () => finished = true;
		if (_which == "template") CLogicStarter.LoadGameTemplate(null);
		else if (_which == "demo") CLogicStarter.LoadDemoGame(null);
		else StartBehindLoadingScreen(() => CLogicManager.Instance.AddLogic<CTestSceneLogic>(new CTestSceneLogicParams { sceneName = "TestScene", OnGameFinished = new CDralaviaGenericDelegate<System.Action>() + onFinished }));
		string type = _which == "template" ? "Game.CGameLogicTemplate" : _which == "demo" ? "Game.CDemoLogic" : "Game.CTestSceneLogic";
		CBaseLogic logic = null;
		Assert.True(RunUntil(() => (logic = (CBaseLogic)CLogicManager.Instance.GetLogic(type)) != null && logic.LoadFinished));
		Assert.Equal(_which == "template" ? "GameTemplateScene" : _which == "demo" ? "TerrainCreation" : "TestScene", logic.Scene);
		Assert.True(UnityEngine.SceneManagement.SceneManager.GetSceneByName(logic.Scene).isLoaded);
		Assert.False(CLoadingScreen.currentInstance.Enabled);
		Assert.Contains(Game.Input.InputHandler.CID_CATEGORY_INGAME, Game.Input.InputHandler.Instance.GetEnabledMaps());
		if (_which == "demo") Assert.Equal((true, 1), (CQuestManager.Instance.UpdatingEnabled, Assert.Single(CQuestManager.Instance.ActiveQuestsList).uid)); // the main chain's first quest
		if (_which != "testscene") Set(Get(logic, "m_Params"), "OnGameFinished", new CDralaviaGenericDelegate<System.Action>() + onFinished);

		logic.ProcessBack();
		Assert.True(RunUntil(() => CLogicManager.Instance.GetLogic<CDralaviaMenuScreen>() != null));
		Assert.Null(CLogicManager.Instance.GetLogic(type));
		Assert.True(finished);
		Assert.Empty(Errors);
	}

	// the video scene's handler plays the logic's cutscene from the streaming assets and ends with it, back to the menu; a cutscene without a clip ends at once
	[Theory]
	[InlineData(CVideoLogicParams.eCUTSCENE.C01_TRA_01, true)]
	[InlineData(CVideoLogicParams.eCUTSCENE.C04_END, false)]
	public void VideoLogicPlaysTheCutscene(CVideoLogicParams.eCUTSCENE _cutscene, bool _hasClip)
	{
		TestGame.NewSaveFolder();
		Boot(30, SceneObjects.Boot);
		VideoHandler handler = null;
		SceneObjects.Provide("VideoCutscenes", _scene =>
		{
			GameObject go = Obj(null, "VideoHandler");
			go.SetActive(false);
			handler = go.AddComponent<VideoHandler>();
			VideoClipProperty clip = new VideoClipProperty();
			Set(clip, "clipFile", "C01_TRA_01");
			Set(clip, "clip", CVideoLogicParams.eCUTSCENE.C01_TRA_01);
			Set(handler, "VideoClips", new[] { clip });
			Set(handler, "VideoCamera", Obj(null, "VideoCamera", typeof(Camera)).GetComponent<Camera>());
			go.SetActive(true);
		});
		StartBehindLoadingScreen(() => CLogicManager.Instance.AddLogic<CVideoLogic>(new CVideoLogicParams { cutscene = _cutscene }));
		CVideoLogic logic = null;
		Assert.True(RunUntil(() => (logic = CLogicManager.Instance.GetLogic<CVideoLogic>()) != null && logic.LoadFinished));
		Assert.False((bool)Get(handler, "m_EndHandled"));
		EnginePlayer.Step();
		UnityEngine.Video.VideoPlayer player = GameObject.Find("VideoCamera").GetComponent<UnityEngine.Video.VideoPlayer>();
		Assert.Equal(_hasClip ? Application.streamingAssetsPath + "/C01_TRA_01.mp4" : null, player.url);
		Assert.True(RunUntil(() => (bool)Get(handler, "m_EndHandled"), 10));
		Assert.False(player.isPlaying);

		// its end goes back (CLogicStarter.HandleBack): no back screen set, so the main menu
		Assert.True(RunUntil(() => CLogicManager.Instance.GetLogic<CDralaviaMenuScreen>() != null));
		Assert.Null(CLogicManager.Instance.GetLogic<CVideoLogic>());
		Assert.Null(CVideoLogic.Instance);
		Assert.Empty(Errors);
	}
}

using Cinemachine;
using Game;
using Game.Input;
using SimpleJSON;
using UnityEngine;
using Xunit;
using static SceneKit;
using static TestGame;

public class AdventureTests
{
	// the scene "AdvTest": a camera rig with its controller and one persistent object (guid "chest") whose state was saved
	static CAdvPersistBaseBehaviour Load()
	{
		TestGame.NewSaveFolder();
		Boot(30, [.. SceneObjects.Boot, "Hud_Ingame"]);
		CAdvPersistBaseBehaviour chest = null;
		SceneObjects.Provide("AdvTest", _scene =>
		{
			Obj(null, "Main Camera", typeof(Camera), typeof(CinemachineBrain)).tag = "MainCamera";
			Obj(null, "CameraController", typeof(CAdvCameraController));
			GameObject go = Obj(null, "Chest");
			go.SetActive(false);
			chest = go.AddComponent<CAdvPersistBaseBehaviour>();
			chest.persistence.ShouldPersist = true;
			chest.persistence.GUID = "chest";
			go.SetActive(true);
		});
		CSaveDataManager.Instance.GetCurrentSlot().GetAdvLevelData().AddObjectData("chest", JSON.Parse("{\"open\":true}"));
		CLogicStarter.LoadTestScene(null, "AdvTest");
		CAdvLogic logic = null;
		Assert.True(RunUntil(() => (logic = CLogicManager.Instance.GetLogic<CAdvLogic>()) != null && logic.LoadFinished));
		Assert.Same(logic, CAdvLogic.Current);
		return chest;
	}

	[Fact]
	public void TestSceneRestoresPersistentObjects()
	{
		CAdvPersistBaseBehaviour chest = Load();
		Assert.Equal("true", chest.persistence.Data["open"].Value);
		Assert.False(CLoadingScreen.currentInstance.Enabled);
		Assert.Equal(new System.Collections.Generic.List<int> { 0, InputHandler.CID_CATEGORY_INGAME }, InputHandler.Instance.GetEnabledMaps());
		Assert.Empty(Errors);
	}

	// a changed object state is written back to the slot's level data once the level asks for it; back leads to the main menu
	[Fact]
	public void ChangedStateIsSavedAndBackLeavesTheLevel()
	{
		CAdvPersistBaseBehaviour chest = Load();
		chest.persistence.Data = JSON.Parse("{\"open\":false}");
		EnginePlayer.RunFrames(10);
		CAdvLevelBlockData level = CSaveDataManager.Instance.GetCurrentSlot().GetAdvLevelData();
		Assert.Equal("true", level.GetObjectData("chest")["open"].Value);
		CAdvLogic.Current.LevelDataRequiresSerialization = true;
		EnginePlayer.RunFrames(10);
		Assert.Equal("false", level.GetObjectData("chest")["open"].Value);

		CAdvLogic.Current.ProcessBack();
		Assert.True(RunUntil(() => CLogicManager.Instance.GetLogic<Game.Menu.CDralaviaMenuScreen>() != null));
		Assert.Null(CLogicManager.Instance.GetLogic<CAdvLogic>());
		Assert.Null(CAdvLogic.Current);
		Assert.Empty(Errors);
	}
}

/*
 * Tests the game boot through TestGame.Boot: the managers and data in place, the order of init
 * states, the wait at a loading screen without its scene, the intro-skip cheat, and a second
 * GameInit removing itself. Each test boots on its own and steps the engine frame by frame.
 */
using System.Collections.Generic;
using Game;
using Game.Input;
using Game.Menu;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests
{
	[Fact]
	public void BootRegistersTheManagersAndLoadsTheData()
	{
		TestGame.Boot(30);

		// Each listed manager type must have an entry in the master manager's list.
		foreach (System.Type type in new[] { typeof(CLogicManager), typeof(CLogicQueueManager), typeof(CTimerManager), typeof(CStaticDataManager),
			typeof(CAudioManager), typeof(Game.Sound.CSoundManager), typeof(CSaveDataManager), typeof(COverviewManager), typeof(CPlayerManager),
			typeof(CZaltetixPlayerDataManager), typeof(CCreatureShoutsManager), typeof(CTutorialManager), typeof(CLanguageManager), typeof(CQuestManager) })
			Assert.Contains(CDralaviaMasterManager.Instance.Managers, _entry => _entry.m_Manager.GetType() == type);
		Assert.NotNull(CLogicManager.Instance.GetLogic<CEntityShotLogic>());
		Assert.True(CLanguageManager.Instance.IsInitDone);
		// The target frame rate comes from static data.
		Assert.Equal(CStaticDataManager.Instance.GetInt("TargetFrameRate"), UnityEngine.Application.targetFrameRate);
		Assert.NotNull(CLogicManager.Instance.GetLogic<CLoadingScreen>());
	}

	[Fact]
	public void BootWaitsThroughLoadingScreenInputSplashAndMenuInOrder()
	{
		// With 0 the boot starts but runs no frames, so the loop below sees every state.
		CDralaviaGameInit init = TestGame.Boot(0, SceneObjects.Menu);
		List<string> states = new List<string> { TestGame.InitState };
		for (int i = 0; i < 30; i++)
		{
			EnginePlayer.Step();
			// A state is added only when it changes, so each state appears once per stretch.
			if (states[states.Count - 1] != TestGame.InitState)
				states.Add(TestGame.InitState);
		}

		Assert.Equal(new[] { "WAIT_FOR_START", "WAIT_FOR_MANAGERS", "WAIT_FOR_LOADING_SCREEN", "WAIT_REWIRED_INPUT_SYSTEM",
			"WAIT_SPLASHSCREEN_FINISHED", "WAIT_SPLASHINTRO_FINISHED", "WAIT_INITIAL_MENU", "FINISHED" }, states);
		// Unity's == reports a destroyed object as null, so this passes once GameInit has removed
		// itself. Assert.Null would not.
		Assert.True(init == null);
		Assert.True(CLoadingScreen.currentInstance.IsInitDone);
		Assert.False(CLoadingScreen.currentInstance.Enabled);
		Assert.True(InputHandler.IsReady);
		Assert.True(CDralaviaMenuScreen.Instance.IsInitDone);
		// The default map 0 and the menus category are the enabled maps.
		Assert.Equal(new[] { 0, InputHandler.CID_CATEGORY_MENUS }, InputHandler.Instance.GetEnabledMaps());
	}

	[Fact]
	public void BootStopsAtTheLoadingScreenWithoutItsSceneSkipsTheIntroByCheatAndRunsOnce()
	{
		// the player's boot: the LoadingScreen scene holds nothing, so CLoadingScreen.OnStart fails and the boot waits
		TestGame.Boot(120);
		// Without the menu scene objects, the boot stays waiting for the loading screen.
		Assert.Equal("WAIT_FOR_LOADING_SCREEN", TestGame.InitState);
		Assert.False(CLoadingScreen.currentInstance != null && CLoadingScreen.currentInstance.IsInitDone);

		foreach (bool skipIntro in new[] { true, false })
		{
			TestGame.Boot(0);
			CheatManager cheats = new GameObject("CheatManager").AddComponent<CheatManager>();
			cheats.m_activeCheats = new CheatDefinition();
			// A value of 0 clears all cheat flags.
			cheats.m_activeCheats.m_activeCheats = skipIntro ? CHEATS.SKIP_INTRO : 0;
			List<string> loaded = new List<string>();
			SceneManager.sceneLoaded += (_scene, _mode) => loaded.Add(_scene.name);
			// The scene objects are provided only after the boot has started, and the boot then
			// continues past the loading screen.
			SceneObjects.Provide(SceneObjects.Menu);
			EnginePlayer.RunFrames(30);

			Assert.Equal("FINISHED", TestGame.InitState);
			// The intro scene is loaded only without the cheat, and it isn't left loaded
			// afterwards.
			Assert.Equal(!skipIntro, loaded.Contains("SplashIntroScene"));
			Assert.False(SceneManager.GetSceneByName("SplashIntroScene").isLoaded);
		}

		// a second GameInit (the Startup scene loaded again) finds the boot done and removes itself
		CDralaviaGameInit second = new GameObject("GameInit").AddComponent<CDralaviaGameInit>();
		EnginePlayer.Step();
		// The == check again: the second GameInit is destroyed within one frame.
		Assert.True(second == null);
		Assert.Equal("FINISHED", TestGame.InitState);
	}
}

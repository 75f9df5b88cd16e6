/*
 * Tests scene switches through CLogicStarter: the loading screen during a menu load, the swap from
 * old logic to new, going back from a game logic to the menu, and the loading screen's progress
 * and delayed load. The timings are counted in engine frames after booting to the menu.
 */
using Game;
using Game.Menu;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SceneSwitchTests
{
	[Fact]
	public void LoadMenuShowsTheLoadingScreenRemovesTheOldLogicAndAddsTheNewOneAfterTheDelay()
	{
		TestGame.Boot(90, SceneObjects.Menu);
		CDralaviaMenuScreen oldMenu = CDralaviaMenuScreen.Instance;
		CLoadingScreen loading = CLoadingScreen.currentInstance;
		Image bar = loading.FindElement<Image>("ProgressBar");
		// The loading screen shows at once.
		CLogicStarter.LoadMenu(CDralaviaMenuScreen.MenuScreens.CREDITS, oldMenu);

		Assert.True(loading.Enabled);
		TextAssignerDRALAVIA tips = loading.FindElement<TextAssignerDRALAVIA>("Tips");
		// The tip's loca id is between 11 and 10 plus NumTips, and its text is that string.
		Assert.InRange(tips.LocaId, 11, 10 + CStaticDataManager.Instance.GetInt("NumTips"));
		Assert.Equal(CDralaviaLocaManager.GetInstance().Get(tips.LocaId), tips.Text);

		EnginePlayer.RunFrames(50);
		Assert.Null(CLogicManager.Instance.GetLogic<CDralaviaMenuScreen>());
		Assert.False(SceneManager.GetSceneByName("Menu_Promo").isLoaded);
		// By frame 50 the old menu logic is removed, the new one isn't there yet, and the bar is
		// at 0.01.
		Assert.Equal(0.01f, bar.fillAmount);

		EnginePlayer.RunFrames(15);
		CDralaviaMenuScreen newMenu = CLogicManager.Instance.GetLogic<CDralaviaMenuScreen>();
		Assert.NotNull(newMenu);
		Assert.NotSame(oldMenu, newMenu);
		Assert.True(loading.Enabled);
		// By frame 65 a new menu instance exists, while the loading screen still shows partial
		// progress.
		Assert.InRange(bar.fillAmount, 0.2f, 0.9f);

		EnginePlayer.RunFrames(60);
		// By frame 125 the loading screen is hidden.
		Assert.False(loading.Enabled);
		Assert.NotNull(GameObject.Find("EndScreen_Menu"));
	}

	[Fact]
	public void HandleBackReturnsFromAGameLogicToTheMenuRemovingTheLogicsAboveIt()
	{
		TestGame.Boot(90, SceneObjects.Menu);
		// With no logic to leave, HandleBack doesn't show the loading screen.
		CLogicStarter.HandleBack(null);
		EnginePlayer.Step();
		Assert.False(CLoadingScreen.currentInstance.Enabled);

		CLogicStarter.LoadGameTemplate(CDralaviaMenuScreen.Instance);
		EnginePlayer.RunFrames(70);
		CGameLogicTemplate game = CGameLogicTemplate.Instance;
		Assert.NotNull(game);
		Assert.NotNull(CLogicManager.Instance.GetLogic<Game.HudPause.CHudPause>());
		Assert.Equal("GameTemplateScene", SceneManager.GetActiveScene().name);
		// While the game template runs, the menu logic is gone.
		Assert.Null(CDralaviaMenuScreen.Instance);

		// Going back removes the game and pause logics, unloads their scene and restores a menu.
		CLogicStarter.HandleBack(game);
		EnginePlayer.RunFrames(70);
		Assert.Null(CLogicManager.Instance.GetLogic<CGameLogicTemplate>());
		Assert.Null(CLogicManager.Instance.GetLogic<Game.HudPause.CHudPause>());
		Assert.False(SceneManager.GetSceneByName("GameTemplateScene").isLoaded);
		Assert.NotNull(CDralaviaMenuScreen.Instance);
	}

	[Fact]
	public void LoadingProgressOnlyRisesAndTheDelayedLoadRunsOnlyWhileShown()
	{
		TestGame.Boot(90, SceneObjects.Menu);
		CLoadingScreen loading = CLoadingScreen.currentInstance;
		int loads = 0;
		loading.ShowDelayedLoading(() => loads++);
		loading.Progress = 0.5f;
		loading.Progress = 0.3f;
		// A lower value doesn't lower the progress, but Reset takes it back to 0.
		Assert.Equal(0.5f, loading.Progress);
		loading.Reset();
		Assert.Equal(0f, loading.Progress);

		EnginePlayer.RunFrames(59);
		Assert.Equal(0, loads);
		EnginePlayer.RunFrames(61);
		Assert.Equal(1, loads);
		// The delayed load runs once, between 60 and 120 frames after showing, and then sets
		// progress to 1.
		Assert.Equal(1f, loading.Progress);

		loading.ShowDelayedLoading(() => loads++);
		// Hiding the screen first drops the pending load.
		loading.HideLoading();
		EnginePlayer.RunFrames(120);
		Assert.Equal(1, loads);
	}
}

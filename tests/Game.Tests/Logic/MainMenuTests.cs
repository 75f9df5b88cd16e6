using System;
using System.IO;
using Game;
using Game.Menu;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// The main menu that the boot adds (CDralaviaMenuScreen).
public class MainMenuTests
{
	// the player's start with the objects of the loading screen, input, splash and menu scenes, run until the menu shows
	public static CDralaviaMenuScreen BootToMenu()
	{
		// 120 frames let the loading screen, splash and menu finish before the menu is read.
		TestGame.Boot(120, SceneObjects.Menu);
		return CDralaviaMenuScreen.Instance;
	}

	/// <summary>
	/// Gives null when nothing is selected, so an assert on it fails on the value rather than with
	/// an exception.
	/// </summary>
	static string Selected { get { GameObject go = EventSystem.current.currentSelectedGameObject; return go == null ? null : go.name; } }

	[Fact]
	public void BootShowsTheMainMenuWhoseScreensGoForwardAndBackAndStartTheWorldMap()
	{
		CDralaviaMenuScreen menu = BootToMenu();
		Assert.Equal("FINISHED", TestGame.InitState);
		Assert.False(CLoadingScreen.currentInstance.Enabled);
		Assert.True(SceneObjects.Shown("Main_Menu") && !SceneObjects.Shown("Shoplinks_Menu") && !SceneObjects.Shown("Requester"));
		Assert.True(SceneObjects.Shown("info_InputButtonForward") && !SceneObjects.Shown("info_InputButtonBack"));
		Assert.Equal("btn_Game", Selected);

		SceneObjects.Stack("Main_Menu"); // by keyboard: down to the button below, submit
		TestGame.Press("UIVERTICAL", -1f);
		Assert.Equal("btn_ShopLinks", Selected);
		TestGame.Press("UISUBMIT");
		Assert.True(SceneObjects.Shown("Shoplinks_Menu") && !SceneObjects.Shown("Main_Menu"));
		Assert.True(SceneObjects.Shown("info_InputButtonBack") && !SceneObjects.Shown("info_InputButtonForward"));
		// Opening the shop links screen selects the entry named here.
		Assert.Equal("Amazon_PS4", Selected);

		EnginePlayer.RunFrames(20);
		TestGame.Press("UICANCEL");
		Assert.True(SceneObjects.Shown("Main_Menu") && !SceneObjects.Shown("Shoplinks_Menu"));
		Assert.Equal("btn_ShopLinks", Selected); // the button it was left by

		TestGame.Press("UIVERTICAL", 1f);
		Assert.Equal("btn_Game", Selected);
		TestGame.Press("UISUBMIT");
		// Starting the game shows the loading screen first; 80 frames later the menu is gone and
		// the world map logic runs.
		Assert.True(CLoadingScreen.currentInstance.Enabled);
		EnginePlayer.RunFrames(80);
		Assert.Null(CDralaviaMenuScreen.Instance);
		Assert.NotNull(CLogicManager.Instance.GetLogic<Game.Worldmap.CWorldMapLogic>());
	}

	[Fact]
	public void ARequestTakesOverForwardAndBackAndTheBackStackEndsAtTheMainScreen()
	{
		CDralaviaMenuScreen menu = BootToMenu();
		menu.SwitchMenu(CDralaviaMenuScreen.MenuScreens.SHOPLINKS);
		// AllowForward false hides the forward hint, leaving only back.
		menu.EnableRequest(new CRequesterParams { AllowForward = false });
		Assert.True(menu.IsRequestActive());
		Assert.True(SceneObjects.Shown("obj_PlatformCtrl_Back") && !SceneObjects.Shown("obj_PlatformCtr_Forward"));
		Assert.Equal("btn_Back", Selected);
		// The selection is the Requester's btn_Back, not the one of the same name under
		// Base_Forward/Back.
		Assert.Same(SceneObjects.Find("Requester", "btn_Back"), EventSystem.current.currentSelectedGameObject);
		EnginePlayer.RunFrames(20);

		SceneObjects.Click("Base_Forward/Back", "btn_Back"); // held back while the request is shown
		Assert.True(SceneObjects.Shown("Shoplinks_Menu"));
		// Back on the request goes back a screen, here to the main one.
		SceneObjects.Click("Requester", "btn_Back");
		Assert.True(SceneObjects.Shown("Main_Menu") && !SceneObjects.Shown("Shoplinks_Menu"));
		menu.DisableRequest();
		Assert.False(SceneObjects.Shown("Requester"));

		menu.DoBackHandling(); // the main screen is the bottom of the stack
		Assert.True(SceneObjects.Shown("Main_Menu"));

		// the credits are opened above the main screen
		CLogicStarter.LoadMenu(CDralaviaMenuScreen.MenuScreens.CREDITS, menu);
		EnginePlayer.RunFrames(120);
		Assert.NotSame(menu, CDralaviaMenuScreen.Instance);
		Assert.True(SceneObjects.Shown("EndScreen_Menu") && !SceneObjects.Shown("Main_Menu"));
		Assert.Equal("btn_Back", Selected);
		EnginePlayer.RunFrames(20);
		SceneObjects.Click("Base_Forward/Back", "btn_Back");
		Assert.True(SceneObjects.Shown("Main_Menu") && !SceneObjects.Shown("EndScreen_Menu"));
	}

	[Fact]
	public void ShopLinksOpenTheShopsPageAndQuitEndsTheGame()
	{
		CDralaviaMenuScreen menu = BootToMenu();
		SceneObjects.Click("Main_Menu", "btn_ShopLinks");
		// Opening a page is written to the console; it is captured here and restored even if a
		// click throws.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			SceneObjects.Click("Shoplinks_Menu", "Steam_PC");
			SceneObjects.Click("Shoplinks_Menu", "Mediamarkt_PS4"); // no page for this shop
		}
		finally { Console.SetOut(console); }
		Assert.Contains("OpenURL https://store.steampowered.com/app/1374850/", log.ToString());
		// Two parts after the split mean OpenURL was written once, so the second shop opened
		// nothing.
		Assert.Equal(2, log.ToString().Split("OpenURL").Length);

		menu.SwitchMenu(CDralaviaMenuScreen.MenuScreens.MAIN);
		SceneObjects.Click("Main_Menu", "btn_Quit");
		// Quit only asks the player to end, which the test player records.
		Assert.True(EnginePlayer.QuitRequested);
	}
}

using Game;
using Game.HudPause;
using Game.Menu;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The pause menu (CHudPause) that every CBaseLogic loads and opens on the pause input.
public class PauseMenuTests
{
	// boot to the main menu (the pause HUD's objects built), load the game template (a CBaseLogic) from it and open the pause menu
	static CGameLogicTemplate BootToPause()
	{
		CDralaviaMenuScreen menu = MainMenuTests.BootToMenu();
		CLogicStarter.LoadGameTemplate(menu);
		EnginePlayer.RunFrames(150);
		CGameLogicTemplate game = CGameLogicTemplate.Instance;
		Assert.True(game.LoadFinished);
		Assert.False(CHudPause.Instance.PauseActive);
		TestGame.Press("PAUSE");
		Assert.True(CHudPause.Instance.PauseActive);
		return game;
	}

	static string Selected { get { GameObject go = EventSystem.current.currentSelectedGameObject; return go == null ? null : go.name; } }

	static void Wait() { EnginePlayer.RunFrames(20); }

	[Fact]
	public void PauseInputOpensThePauseMenuWhichContinuesAndGoesBackToTheMainMenu()
	{
		CGameLogicTemplate game = BootToPause();
		Assert.True(game.PauseEnabled);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(SceneObjects.Shown("BG_Black") && SceneObjects.Shown("Main_Menu_Ingame") && !SceneObjects.Shown("Options_Menu"));
		Assert.Equal("btn_Continue", Selected);

		Wait();
		TestGame.Press("UISUBMIT");
		Assert.False(CHudPause.Instance.PauseActive);
		Assert.False(game.PauseEnabled);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(SceneObjects.Shown("BG_Black") || SceneObjects.Shown("Main_Menu_Ingame"));

		Wait();
		TestGame.Press("PAUSE");
		Wait();
		SceneObjects.Click("Main_Menu_Ingame", "btn_MainMenu");
		EnginePlayer.RunFrames(150);
		Assert.Null(CGameLogicTemplate.Instance);
		Assert.Null(CHudPause.Instance);
		Assert.NotNull(CDralaviaMenuScreen.Instance);
		Assert.True(SceneObjects.Shown("Main_Menu"));
	}

	[Fact]
	public void OptionsSetTheSoundVolumesLanguageSubtitlesAndRumbleAndBackReturnsStepByStep()
	{
		BootToPause();
		Wait();
		SceneObjects.Stack("Main_Menu_Ingame"); // by keyboard: down to the button below, submit
		TestGame.Press("UIVERTICAL", -1f);
		TestGame.Press("UISUBMIT");
		Assert.True(SceneObjects.Shown("Options_Menu") && SceneObjects.Shown("Grp_OptionBtn") && !SceneObjects.Shown("Options_Sub_Sound") && !SceneObjects.Shown("Main_Menu_Ingame"));
		Assert.Equal("btn_Sound", Selected);
		Assert.False(SceneObjects.Find("btn_Language").GetComponent<ButtonDRALAVIA>().interactable); // disabled in this game
		Assert.False(SceneObjects.Find("btn_Controls").GetComponent<ButtonDRALAVIA>().interactable);

		SceneObjects.Click("Grp_OptionBtn", "btn_Sound");
		Assert.True(SceneObjects.Shown("Options_Sub_Sound") && !SceneObjects.Shown("Grp_OptionBtn"));
		Assert.True(SceneObjects.Find("btn_Sound").GetComponent<ButtonDRALAVIA>().Marked);
		Assert.Equal("sld_Music", Selected);
		Slider music = SceneObjects.Find("sld_Music").GetComponent<Slider>();
		Assert.Equal(CSaveDataManager.Instance.BaseSoundSettings.Music, music.value);
		Wait();
		music.value = 0.3f;
		Assert.Equal(0.3f, CSaveDataManager.Instance.BaseSoundSettings.Music);
		Assert.Equal(0.3f, CAudioManager.Instance.GetCategoryVolume(AudioCategory.Music));

		TestGame.Press("UICANCEL"); // back to the option buttons, then to the pause main screen
		Assert.True(SceneObjects.Shown("Grp_OptionBtn") && !SceneObjects.Shown("Options_Sub_Sound"));
		Assert.Equal(0.3f, CSaveDataManager.Instance.GetCurrentSlot().GetSoundSettings().Music); // kept in the save slot
		Wait();
		TestGame.Press("UICANCEL");
		Assert.True(SceneObjects.Shown("Main_Menu_Ingame") && !SceneObjects.Shown("Options_Menu"));

		// language and controls (their buttons are not interactable, but a pointer still reaches them)
		Wait();
		SceneObjects.Click("Main_Menu_Ingame", "btn_Options");
		SceneObjects.Click("Grp_OptionBtn", "btn_Language");
		Assert.True(SceneObjects.Shown("Options_Sub_Language"));
		SceneObjects.Click("Options_Sub_Language", "btn_German");
		Assert.Equal(CLanguageManager.EAVIABLELANGUAGES.GER, CLanguageManager.CurLanguage);
		SceneObjects.Click("Options_Sub_Language", "btn_English");
		Assert.Equal(CLanguageManager.EAVIABLELANGUAGES.ENG, CLanguageManager.CurLanguage);
		bool subtitles = CSaveDataManager.Instance.GetCurrentSlot().GetOverview().IsSubtitleEnabled;
		SceneObjects.Click("Options_Sub_Language", "btn_Subtitle");
		Assert.Equal(!subtitles, CSaveDataManager.Instance.GetCurrentSlot().GetOverview().IsSubtitleEnabled);
		Assert.Equal(!subtitles, SceneObjects.Find("btn_Subtitle").GetComponent<ButtonDRALAVIA>().Marked);

		Wait();
		TestGame.Press("UICANCEL");
		SceneObjects.Click("Grp_OptionBtn", "btn_Controls");
		bool rumble = CSaveDataManager.Instance.GetCurrentSlot().GetOverview().IsRumbleEnabled;
		SceneObjects.Click("Options_Sub_Controls", "btn_Rumble");
		Assert.Equal(!rumble, CSaveDataManager.Instance.GetCurrentSlot().GetOverview().IsRumbleEnabled);
		Assert.Equal(!rumble, SceneObjects.Find("btn_Rumble").GetComponent<ButtonDRALAVIA>().Marked);

		// the unpause input closes all screens at once
		Wait();
		TestGame.Press("UIUNPAUSE");
		Assert.False(CHudPause.Instance.PauseActive);
		Assert.False(SceneObjects.Shown("Options_Menu") || SceneObjects.Shown("Main_Menu_Ingame"));
	}
}

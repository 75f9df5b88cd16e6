using Game;
using Game.Arena;
using Game.Menu;
using Game.Worldmap;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ArenaEndTests : ArenaTest
{
	// a click on a button of the HUD, as the event system hands it to the button's EventTrigger
	internal static void Click(string _button)
	{
		GameObject.Find(_button).GetComponent<EventTrigger>().OnPointerClick(new PointerEventData(EventSystem.current));
		EnginePlayer.RunFrames(2);
	}

	static CheatManager Cheats()
	{
		CheatManager cheats = new GameObject("CheatManager").AddComponent<CheatManager>();
		cheats.m_activeCheats = new CheatDefinition();
		return cheats;
	}

	[Fact]
	public void WonArenaRewardsMinisAndStarsSavesAndGoesBackToTheWorldMap()
	{
		ArenaScene.Start(0, "Region1", 1);
		ArenaScene.PlayerTurn();
		CArenaLogic arena = CLogicManager.Instance.GetLogic<CArenaLogic>();

		Cheats().InvokeCheatAction(CHEAT_ACTION.WIN_ARENA);
		EnginePlayer.RunFrames(120);
		Assert.True(CIngameHUD.CurrentInstance.MissionComplete.Active);
		Assert.True(GameObject.Find("Star3").GetComponent<Image>().enabled);
		CSaveDataManager.Instance.SetCurrentSlotId(0); // read back from the saved profile
		Assert.Equal(3, CZaltetixPlayerDataManager.Instance.GetTotalMiniCount());
		Assert.Equal(3, CZaltetixPlayerDataManager.Instance.GetLocationStars(1));

		Click("BtnWonContinue"); // unpacks the minis
		Click("BtnWonContinue");
		Assert.True(ArenaScene.RunUntil(() => CLogicManager.Instance.GetLogic<CWorldMapLogic>() != null));
		Assert.DoesNotContain(arena, CLogicManager.Instance.LogicList);
		Assert.Null(CIngameHUD.CurrentInstance);
	}

	[Fact]
	public void LostArenaGivesNothingAndGoesToTheMenuAndWinningTheLastLocationWinsTheGame()
	{
		// an arena not started from the world map, ended while the AI's units live
		ArenaScene.Start();
		ArenaScene.PlayerTurn();
		ArenaScene.Session.PhaseController.CompleteGameInstant();
		EnginePlayer.RunFrames(120);
		Assert.True(CIngameHUD.CurrentInstance.MissionFailed.Active);
		Assert.Equal(0, CZaltetixPlayerDataManager.Instance.GetTotalMiniCount());
		Click("BtnLostContinue");
		Assert.True(ArenaScene.RunUntil(() => CLogicManager.Instance.GetLogic<CDralaviaMenuScreen>() != null));

		// location 2 ends the player's world map sequence
		ArenaScene.Start(1, "Region1", 2);
		ArenaScene.PlayerTurn();
		Cheats().InvokeCheatAction(CHEAT_ACTION.WIN_ARENA);
		Assert.True(CSaveDataManager.Instance.GetCurrentSlot().GetPlayerData().IsGameWon);
	}
}

/*
 * Checks the cheat manager placed in the scene: active flags override game values, and cheat
 * actions change the player data and the save. It also checks that requests are used up on their
 * first read and that delayed calls wait a given number of updates. AddCheats builds a
 * CheatManager whose definition holds the chosen flags.
 */
using Game;
using Game.Data;
using UnityEngine;
using Xunit;

public class CheatTests : ArenaTest
{
	// the CheatManager of the start scene with its cheat definition
	static CheatManager AddCheats(CHEATS _flags)
	{
		CheatManager cheats = new GameObject("CheatManager").AddComponent<CheatManager>();
		cheats.m_activeCheats = new CheatDefinition { m_activeCheats = _flags };
		return cheats;
	}

	[Fact]
	public void CheatFlagsOverrideAndActionsFillMinisSetLevelAndDeleteTheSave()
	{
		ArenaScene.Boot();
		CheatManager cheats = AddCheats(CHEATS.OVERRIDE_PLAYER_FACTION);
		cheats.m_activeCheats.m_overridePlayerFaction = CTypes.EFaction.ICE;

		Assert.True(CHEATS.OVERRIDE_PLAYER_FACTION.IsActive());
		// With a definition present, a flag that is not in it reads as inactive through
		// IsInActive.
		Assert.True(CHEATS.SKIP_INTRO.IsInActive());
		Assert.Equal(CTypes.EFaction.ICE, CZaltetixPlayerDataManager.Instance.PlayerFaction);

		cheats.InvokeCheatAction(CHEAT_ACTION.SET_MINIS);
		cheats.InvokeCheatAction(CHEAT_ACTION.SET_CREATURE_LEVEL);
		CSaveDataManager.Instance.SetCurrentSlotId(0); // read back from the saved profile
		// Each of the first six mini types is expected at 10 after SET_MINIS.
		for (int i = 0; i < 6; i++)
			Assert.Equal(10, CZaltetixPlayerDataManager.Instance.GetMiniCount((EMiniModifierType)i));
		Assert.Equal((int)CTypes.EUnitLevel.LVL1_UnlockCreature, CZaltetixPlayerDataManager.Instance.GetCreatureLevel(CTypes.EUnitType.STARTER));

		cheats.InvokeCheatAction(CHEAT_ACTION.DELETE_SAVEGAME);
		CSaveDataManager.Instance.SetCurrentSlotId(0); // read back from the saved profile
		Assert.False(CSaveDataManager.Instance.GetSlot(0).IsSlotUsed);
	}

	[Fact]
	public void CheatRequestsAreTakenOnceAndDelayedCallsWaitForUpdates()
	{
		ArenaScene.Boot();
		// Without any cheat manager, neither IsActive nor IsInActive is true.
		Assert.False(CHEATS.SKIP_INTRO.IsActive());
		Assert.False(CHEATS.SKIP_INTRO.IsInActive());
		Assert.False(CHEAT_ACTION.WIN_ARENA.RequestTriggered());

		CheatManager cheats = AddCheats(CHEATS.INSTANT_GAME);
		cheats.SetCheatAction(CHEAT_ACTION.WIN_ARENA);
		// RequestTriggered reports a request once and then clears it.
		Assert.True(CHEAT_ACTION.WIN_ARENA.RequestTriggered());
		Assert.False(CHEAT_ACTION.WIN_ARENA.RequestTriggered());

		// Holding Alpha1 for one step requests SET_MINIS.
		ScriptedInput.SetButton("Alpha1", true);
		EnginePlayer.Step();
		Assert.True(CHEAT_ACTION.SET_MINIS.RequestTriggered());
		Assert.False(CHEAT_ACTION.WIN_ARENA.RequestTriggered());

		int calls = 0;
		Assert.False(CHEATS.SKIP_INTRO.InvokeIfActive(() => calls++));
		// With a delay of 3 the call has not run after 2 frames and has run once after 4.
		Assert.True(CHEATS.INSTANT_GAME.InvokeIfActive(() => calls++, 3));
		EnginePlayer.RunFrames(2);
		Assert.Equal(0, calls);
		EnginePlayer.RunFrames(2);
		Assert.Equal(1, calls);
	}
}

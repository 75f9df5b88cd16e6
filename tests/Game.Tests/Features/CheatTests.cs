using System.IO;
using Game;
using Game.Data;
using UnityEngine;
using Xunit;

public class CheatTests
{
	[Fact]
	public void CheatFlagsOverrideAndActionsFillMinisAndSetLevel()
	{
		FeatureGame.BootWithSlot();
		CheatManager cheats = FeatureGame.AddCheats(CHEATS.OVERRIDE_PLAYER_FACTION);
		cheats.m_activeCheats.m_overridePlayerFaction = CTypes.EFaction.ICE;

		Assert.True(CHEATS.OVERRIDE_PLAYER_FACTION.IsActive());
		Assert.True(CHEATS.SKIP_INTRO.IsInActive());
		Assert.Equal(CTypes.EFaction.ICE, CZaltetixPlayerDataManager.Instance.PlayerFaction);

		cheats.InvokeCheatAction(CHEAT_ACTION.SET_MINIS);
		cheats.InvokeCheatAction(CHEAT_ACTION.SET_CREATURE_LEVEL);
		for (int i = 0; i < 6; i++)
			Assert.Equal(10, CZaltetixPlayerDataManager.Instance.GetMiniCount((EMiniModifierType)i));
		Assert.Equal((int)CTypes.EUnitLevel.LVL1_UnlockCreature, CZaltetixPlayerDataManager.Instance.GetCreatureLevel(CTypes.EUnitType.STARTER));
		Assert.False(CSaveDataManager.Instance.GetCurrentSlot().Dirty);
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Profile1.dat")));
	}

	[Fact]
	public void CheatRequestsAreTakenOnceAndDelayedCallsWaitForUpdates()
	{
		TestGame.Boot(30);
		Assert.False(CHEATS.SKIP_INTRO.IsActive());
		Assert.False(CHEATS.SKIP_INTRO.IsInActive());
		Assert.False(CHEAT_ACTION.WIN_ARENA.RequestTriggered());

		CheatManager cheats = FeatureGame.AddCheats(CHEATS.INSTANT_GAME);
		cheats.SetCheatAction(CHEAT_ACTION.WIN_ARENA);
		Assert.True(CHEAT_ACTION.WIN_ARENA.RequestTriggered());
		Assert.False(CHEAT_ACTION.WIN_ARENA.RequestTriggered());

		ScriptedInput.SetButton("Alpha1", true);
		EnginePlayer.Step();
		Assert.True(CHEAT_ACTION.SET_MINIS.RequestTriggered());
		Assert.False(CHEAT_ACTION.WIN_ARENA.RequestTriggered());

		int calls = 0;
		Assert.False(CHEATS.SKIP_INTRO.InvokeIfActive(() => calls++));
		Assert.True(CHEATS.INSTANT_GAME.InvokeIfActive(() => calls++, 3));
		EnginePlayer.RunFrames(2);
		Assert.Equal(0, calls);
		EnginePlayer.RunFrames(2);
		Assert.Equal(1, calls);
	}
}

using Data.Arena;
using Game;
using Game.Arena;
using Game.Data;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class MiniTests : ArenaTest
{
	readonly ITestOutputHelper m_out;
	public MiniTests(ITestOutputHelper _out) { m_out = _out; }
	static ConcreteEntityUnit Unit(string _id) { return (ConcreteEntityUnit)ArenaScene.Session.EntityController.GetEntity(_id); }

	[Fact]
	public void Explore()
	{
		ArenaScene.Boot();
		CheatManager cheats = new GameObject("CheatManager").AddComponent<CheatManager>();
		cheats.m_activeCheats = new CheatDefinition();
		cheats.InvokeCheatAction(CHEAT_ACTION.SET_MINIS);
		ArenaScene.Load(1);
		foreach (var e in ArenaScene.Errors) m_out.WriteLine(e.ToString());
		CPhaseController phases = ArenaScene.Session.PhaseController;
		for (int i = 0; i < 2; i++) { ArenaScene.PlayerTurn().EndPhase(); ArenaScene.RunUntil(() => ArenaScene.Player == null || !ArenaScene.Player.IsRunning); }
		bool ok = ArenaScene.RunUntil(() => phases.CurrentPhase == phases.ArenaMinisPhase && CIngameHUD.CurrentInstance.MinisAction.Active, 1200);
		m_out.WriteLine("minis " + ok + " sel " + CIngameHUD.CurrentInstance.MinisAction.DataProvider?.SelectedMini);
		EnginePlayer.RunFrames(5);
		var mode = CIngameHUD.CurrentInstance.MinisAction.DataProvider;
		m_out.WriteLine("paused " + mode.Paused + " P1 " + Unit("P1").Hp + " E1 " + Unit("E1").Hp);
		ArenaScene.Submit(Unit("E1").GridPos);
		ok = ArenaScene.RunUntil(() => phases.CurrentPhase != phases.ArenaMinisPhase, 600);
		m_out.WriteLine("done " + ok + " E1 " + Unit("E1").Hp + " count " + CZaltetixPlayerDataManager.Instance.GetMiniCount(EMiniModifierType.ATTACK_INSTANT));
		foreach (var e in ArenaScene.Errors) m_out.WriteLine(e.ToString());
	}
}

using Data.Arena;
using Game;
using Game.Arena;
using Game.Data;
using Xunit;
using Xunit.Abstractions;

public class SpecialTests : ArenaTest
{
	readonly ITestOutputHelper m_out;
	public SpecialTests(ITestOutputHelper _out) { m_out = _out; }
	static ConcreteEntityUnit Unit(string _id) { return (ConcreteEntityUnit)ArenaScene.Session.EntityController.GetEntity(_id); }

	[Fact]
	public void Explore()
	{
		ArenaScene.Boot();
		CZaltetixPlayerDataManager.Instance.SetSlot(0, CTypes.EUnitType.DAMAGER);
		CZaltetixPlayerDataManager.Instance.PlayerFaction = CTypes.EFaction.LAVA;
		ArenaScene.Load(1);
		CPlayerUnitBehaviour player = ArenaScene.PlayerTurn();
		foreach (var id in new[] { "P1", "P2", "E1", "E2" }) { var u = Unit(id); m_out.WriteLine(id + " " + u?.UnitType + " " + u?.Hp + " " + u?.SpecialAttackBehaviour?.Type); }
		ArenaScene.Submit(new SGridCoord(0, 3));
		Assert.True(ArenaScene.RunUntil(() => player.Mode == EBehaviourMode.Attack && !player.IsPaused));
		player.ChangeMode(EBehaviourMode.Special);
		ArenaScene.RunUntil(() => !player.IsPaused, 30);
		ArenaScene.Submit(new SGridCoord(0, 4));
		bool ok = ArenaScene.RunUntil(() => !player.IsRunning);
		m_out.WriteLine("ended " + ok + " E1 " + Unit("E1").Hp + " burning " + Unit("E1").HasModificationFlag(EModificationFlags.BURNING));
		ArenaScene.RunUntil(() => ArenaScene.Session.PhaseController.ArenaCreaturesPhase.GetCurrentUnit()?.EntityId == "P2");
		m_out.WriteLine("E1 " + Unit("E1").Hp + " burning " + Unit("E1").HasModificationFlag(EModificationFlags.BURNING) + " P1 " + Unit("P1").Hp);
		foreach (var e in ArenaScene.Errors) m_out.WriteLine(e.ToString());
	}
}

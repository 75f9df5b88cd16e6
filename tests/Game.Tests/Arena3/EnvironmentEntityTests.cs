using Data.Arena;
using Game;
using Game.Arena;
using UnityEngine;
using Xunit;

// Level 3 of Region1 (5 x 6): P1 (0,0), breakable bridge BB (0,1), one-time trigger T1 (0,2), closed gate G1 (0,3)-(1,3),
// E1 (0,5), breakable wall W1 (1,0), static trap S1 (2,0) with P2 on it, inactive switchable bridge SB (3,3); holes at
// (1,1) (2,3) (4,3). T1 jumps to the timeline "Switch" (state changes: G1 open, SB active) and sends S1 DoTrigger.
public class EnvironmentEntityTests : ArenaTest
{
	static CArenaSession Session { get { return ArenaScene.Session; } }
	static ConcreteEntity Entity(string _id) { return Session.EntityController.GetEntity(_id); }
	static bool Walkable(int _row, int _column) { return Session.GridController.IsTileWalkable(_row, _column); }

	[Fact]
	public void UnitCrossingTheBridgeOntoTheTriggerOpensTheGateRaisesTheBridgeAndFiresTheSpikes()
	{
		ArenaScene.Start(3);
		CPlayerUnitBehaviour player = ArenaScene.PlayerTurn();
		ConcreteEntityUnit p2 = (ConcreteEntityUnit)Entity("P2");
		int p2Hp = p2.Hp;
		Assert.False(Walkable(0, 3) || Walkable(1, 3) || Walkable(3, 3));

		ArenaScene.Submit(new SGridCoord(0, 2));
		Assert.True(ArenaScene.RunUntil(() => player.Mode == EBehaviourMode.Attack && !player.IsPaused, 1200));
		Assert.Equal(new SGridCoord(0, 2), Entity("P1").GridPos);
		Assert.Equal(1, Entity("BB").CurrentState<BreakableBridgeEntity>().m_destructionState);
		Assert.True(Entity("G1").CurrentState<GateEntity>().m_open);
		Assert.True(Entity("SB").CurrentState<SwitchableBridgeEntity>().m_active);
		Assert.True(Walkable(0, 3) && Walkable(1, 3) && Walkable(3, 3));
		Assert.Equal(p2Hp - 1, p2.Hp); // StaticTrapDamage 2 less P2's armour 1
		Assert.False(Session.GridController.HasTileEventListener(new SGridCoord(0, 2), EGridTileEvent.CREATURE_STOPPED_ON_TILE));
	}
}

/*
 * Drives level 3's environment entities in three ways: real moves and attacks, tile events
 * dispatched directly, and state changes. It then checks each entity's current state, the grid's
 * walkability and the bus events raised. State changes come either from the timeline's state
 * change event or from OnEntityStateChange called on the entity.
 */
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
		// Before the trigger fires, both gate tiles and the inactive bridge at (3,3) are blocked.
		Assert.False(Walkable(0, 3) || Walkable(1, 3) || Walkable(3, 3));

		// In Move mode, a submit on (0,2) walks P1 from (0,0) across the bridge BB at (0,1) and
		// stops it on the trigger T1.
		ArenaScene.Submit(new SGridCoord(0, 2));
		// The move and all the trigger's consequences are over once the behaviour has moved on to
		// Attack mode and is no longer paused.
		Assert.True(TestGame.RunUntil(() => player.Mode == EBehaviourMode.Attack && !player.IsPaused, 1200));
		Assert.Equal(new SGridCoord(0, 2), Entity("P1").GridPos);
		// One crossing takes the bridge from destruction state 2 down to 1.
		Assert.Equal(1, Entity("BB").CurrentState<BreakableBridgeEntity>().m_destructionState);
		Assert.True(Entity("G1").CurrentState<GateEntity>().m_open);
		Assert.True(Entity("SB").CurrentState<SwitchableBridgeEntity>().m_active);
		Assert.True(Walkable(0, 3) && Walkable(1, 3) && Walkable(3, 3));
		Assert.Equal(p2Hp - 1, p2.Hp); // StaticTrapDamage 2 less P2's armour 1
		// T1 fires only once, so after firing its stop listener on (0,2) has been removed.
		Assert.False(Session.GridController.HasTileEventListener(new SGridCoord(0, 2), EGridTileEvent.CREATURE_STOPPED_ON_TILE));
	}

	[Fact]
	public void BreakableBridgeCracksOnTheFirstCrossingAndBreaksOnTheSecond()
	{
		ArenaScene.Start(3);
		ArenaScene.PlayerTurn();
		ConcreteEntity bridge = Entity("BB");
		int done = 0;
		for (int crossing = 1; crossing <= 2; crossing++)
		{
			// Fires the leave event on the bridge tile directly, with P1 as the unit, rather than
			// walking a unit over the bridge. The callback counts each finished handling.
			Session.GridController.DispatchTileEvent(bridge.GridPos, EGridTileEvent.CREATURE_LEFT_TILE, () => done++, SGridTileEventParams.CreateWithUnit((ConcreteEntityUnit)Entity("P1")));
			Assert.True(TestGame.RunUntil(() => done == crossing, 120));
			// Crossing 1 leaves state 1 and crossing 2 leaves state 0.
			Assert.Equal(2 - crossing, bridge.CurrentState<BreakableBridgeEntity>().m_destructionState);
		}
		// At state 0 the bridge is broken. Its object is deactivated and it loses the property
		// that keeps the AI away from it.
		Assert.False(bridge.gameObject.activeSelf);
		Assert.False(bridge.HasProperty(EEntityProperty.TryPreventAIBeside));
		Assert.False(Walkable(0, 1));
		// (0,0) has only two neighbours: the broken bridge at (0,1) and the wall W1 at (1,0). So
		// no path leaves P1's start tile.
		Assert.False(Session.GridController.FindPath(new SGridCoord(0, 0), new SGridCoord(0, 2)).IsValid);
	}

	[Fact]
	public void GateStateChangesCompleteAtOnceWhenEqualAndAClosingGateSignalsTrappedCreatures()
	{
		ArenaScene.Start(3);
		ArenaScene.PlayerTurn();
		ConcreteEntity gate = Entity("G1");
		// The state is cloned, so editing it leaves the entity's own static data unchanged.
		GateEntity open = (GateEntity)gate.m_staticData.Clone();
		open.m_open = true;
		int closed = 0, changed = 0, flowReturned = 0;
		INGAME_EVENT.GATE_CLOSED.Register(_p => closed++, false);
		// Counts only state changes reported for G1.
		INGAME_EVENT.ENTITY_CHANGED_STATE.Register(_p => changed += _p.stringValue == "G1" ? 1 : 0, false);
		INGAME_EVENT.RETURN_FLOW_CONTROL.Register(_p => flowReturned++, false);

		// the timeline's state change event: an equal state completes at once (and hands the flow back), no change is made
		ArenaEvents.EntityStateChangeEvent stateChange = new ArenaEvents.EntityStateChangeEvent { m_entityId = "G1", m_changedEntity = gate.m_staticData.Clone(), m_useDashCam = false };
		Assets.LevelManager.LevelEvents.ConcreteLevelEvent sameState = stateChange.InstanciateConcreteEvent();
		// The state passed is a clone of the current one, so it equals the gate's state.
		sameState.Execute();
		Assert.True(sameState.IsCompleted);
		Assert.True(TestGame.RunUntil(() => flowReturned == 1, 120));
		Assert.Equal(0, changed);

		stateChange.m_changedEntity = open;
		Assets.LevelManager.LevelEvents.ConcreteLevelEvent opening = stateChange.InstanciateConcreteEvent();
		opening.Execute();
		// An open state differs from the current one, so the change is applied over frames rather
		// than at once.
		Assert.True(TestGame.RunUntil(() => opening.IsCompleted, 120));
		Assert.True(Walkable(0, 3) && Walkable(1, 3));
		Assert.Equal(1, changed);

		bool closedDone = false;
		GateEntity shut = (GateEntity)open.Clone();
		shut.m_open = false;
		// Applying the closed state directly to the entity raises GATE_CLOSED once, and the gate
		// tiles are blocked again.
		gate.OnEntityStateChange(shut, () => closedDone = true);
		Assert.True(TestGame.RunUntil(() => closedDone, 120));
		Assert.Equal(1, closed);
		Assert.Equal(2, changed);
		Assert.False(Walkable(0, 3) || Walkable(1, 3));
	}

	[Fact]
	public void PlayerAttackBreaksTheWallWhichThenLetsUnitsThrough()
	{
		ArenaScene.Start(3);
		CPlayerUnitBehaviour player = ArenaScene.PlayerTurn();
		ConcreteEntity wall = Entity("W1");
		Assert.True(wall.HasProperty(EEntityProperty.DestructableByPlayer));
		Assert.False(Walkable(1, 0));

		// P1 at (0,0) is beside the wall at (1,0), so a submit in Attack mode targets the wall.
		player.ChangeMode(EBehaviourMode.Attack);
		ArenaScene.Submit(new SGridCoord(1, 0));
		// The wall's object is deactivated once the attack has destroyed it.
		Assert.True(TestGame.RunUntil(() => !wall.gameObject.activeSelf, 600));
		Assert.True(wall.CurrentState<WallEntity>().Destroyed);
		// A destroyed wall can no longer be attacked, and its tile at (1,0) becomes walkable.
		Assert.False(wall.HasProperty(EEntityProperty.DestructableByPlayer));
		Assert.True(Walkable(1, 0));
	}

	[Fact]
	public void ABrokenWallRestoredByTheTimelineCompletesItsStateChange()
	{
		ArenaScene.Start(3);
		ArenaScene.PlayerTurn();
		ConcreteEntity wall = Entity("W1");
		WallEntity intact = (WallEntity)wall.m_staticData.Clone();
		WallEntity broken = (WallEntity)intact.Clone();
		// Destruction state 0 is the broken wall.
		broken.m_destructionState = 0;
		bool brokenDone = false;
		wall.OnEntityStateChange(broken, () => brokenDone = true);
		Assert.True(TestGame.RunUntil(() => brokenDone, 120));

		// the timeline's state change event puts the wall back: the event completes and the wall can be attacked again
		ArenaEvents.EntityStateChangeEvent stateChange = new ArenaEvents.EntityStateChangeEvent { m_entityId = "W1", m_changedEntity = intact, m_useDashCam = false };
		Assets.LevelManager.LevelEvents.ConcreteLevelEvent restore = stateChange.InstanciateConcreteEvent();
		restore.Execute();
		Assert.True(TestGame.RunUntil(() => restore.IsCompleted, 120));
		// Restoring the intact state gives the wall back the property that lets the player destroy
		// it.
		Assert.True(wall.HasProperty(EEntityProperty.DestructableByPlayer));
	}
}

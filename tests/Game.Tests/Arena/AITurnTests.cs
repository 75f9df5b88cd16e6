/*
 * Checks the AI's turn on level 1. A test ends a player phase, runs frames until the next player
 * turn or phase, and then reads three things: the AI actions recorded from the event bus, where
 * the AI units stand, and the player units' hit points.
 */
using System.Collections.Generic;
using Data.Arena;
using Game;
using Game.AI;
using Game.Arena;
using Xunit;

// Level 1 of Region1: P1 (0,0), E1 (0,4) STARTER (damage 3, move range 3), P2 (3,0), E2 (3,4) TANK (move range 2).
public class AITurnTests : ArenaTest
{
	/// <summary>
	/// Throws InvalidCastException when the id names an entity that is not a unit.
	/// </summary>
	static ConcreteEntityUnit Unit(string _id) { return (ConcreteEntityUnit)ArenaScene.Session.EntityController.GetEntity(_id); }

	/// <summary>
	/// The listener must be registered after ArenaScene.Start, because Boot clears every event bus
	/// listener.
	/// </summary>
	static List<EAIAction> RecordAIActions()
	{
		List<EAIAction> actions = new List<EAIAction>();
		CEventBus.Instance.RegisterListener(INGAME_EVENT.AI_ACTION_DONE, _params => actions.Add(((CEventBusParamsAiAction)_params).DoneAction));
		return actions;
	}

	[Fact]
	public void TheAIUnitWalksToItsTargetAndAttacksIt()
	{
		ArenaScene.Start(1);
		// Registered after Start, so the list holds E1's actions from the first AI turn.
		List<EAIAction> actions = RecordAIActions();
		ArenaScene.PlayerTurn().EndPhase();

		CPlayerUnitBehaviour player = ArenaScene.PlayerTurn(1200);
		Assert.Equal("P2", player.CurrentUnit.EntityId);
		// E1 at (0,4) has move range 3, so it walks three tiles to (0,1), beside P1 at (0,0), and
		// attacks. E2's later actions come after these two.
		Assert.Equal(new[] { EAIAction.MOVE_TO_BASE_ATTACK_POS, EAIAction.BASE_ATTACK }, actions.GetRange(0, 2));
		Assert.Equal(new SGridCoord(0, 1), Unit("E1").GridPos);
		Assert.Equal(7, Unit("P1").Hp);
	}

	[Fact]
	public void AnAIUnitOutOfReachWalksItsStepRangeTowardTheNearestEnemyAndEndsItsTurn()
	{
		ArenaScene.Start(1);
		ArenaScene.PlayerTurn().EndPhase();
		CPlayerUnitBehaviour player = ArenaScene.PlayerTurn(1200);
		// Registered only after E1's turn has ended, so the list holds only E2's actions.
		List<EAIAction> actions = RecordAIActions();
		player.EndPhase();

		Assert.True(TestGame.RunUntil(() => ArenaScene.Session.PhaseController.CurrentPhase is CPhaseMiniCreatureActions, 1200));
		Assert.Equal(EAIAction.MOVE_TO_BASE_ATTACK_POS, actions[0]);
		Assert.DoesNotContain(EAIAction.BASE_ATTACK, actions);
		Assert.Equal(EAIAction.FINISH_TURN, actions[actions.Count - 1]);
		// E2 at (3,4) has move range 2, so it stops at (3,2). That is still two tiles from P2 at
		// (3,0), so there is no attack and P2's hit points stay at 14.
		Assert.Equal(new SGridCoord(3, 2), Unit("E2").GridPos);
		Assert.Equal(14, Unit("P2").Hp);
	}
}

/*
 * Tests the player's turn on level 1. Submitting a tile moves P1, and a second submit attacks E1.
 * Submits outside the highlighted tiles are ignored, EndPhase ends the turn, and the special can
 * be triggered from the action selection. Each test starts the level and waits for the player's
 * turn.
 */
using Data.Arena;
using Game;
using Game.Arena;
using Xunit;

// Level 1 of Region1: P1 (0,0) and E1 (0,4) are STARTER creatures (health 10, damage 3, move range 3) on a 4 x 5 grid.
public class PlayerTurnTests : ArenaTest
{
	static ConcreteEntityUnit Unit(string _id) { return (ConcreteEntityUnit)ArenaScene.Session.EntityController.GetEntity(_id); }

	[Fact]
	public void CursorSubmitMovesTheUnitThenAttacksTheEnemy()
	{
		ArenaScene.Start(1);
		CPlayerUnitBehaviour player = ArenaScene.PlayerTurn();

		// (0,3) is three columns from (0,0), the edge of move range 3.
		ArenaScene.Submit(new SGridCoord(0, 3));
		Assert.True(TestGame.RunUntil(() => player.Mode == EBehaviourMode.Attack && !player.IsPaused));
		Assert.Equal(new SGridCoord(0, 3), Unit("P1").GridPos);
		Assert.Equal(new[] { "P1" }, ArenaScene.Session.GridController.GetEntityIds(new SGridCoord(0, 3), true));
		// After the move, the Move mode can't be used again this turn.
		Assert.False(player.GetBehaviourMode(EBehaviourMode.Move).CanBeUsed);

		ArenaScene.Submit(new SGridCoord(0, 4));
		Assert.True(TestGame.RunUntil(() => !player.IsRunning));
		// E1 goes from 10 hp to 7 after P1's damage of 3.
		Assert.Equal(7, Unit("E1").Hp);
	}

	[Fact]
	public void SubmitsOutsideTheHighlightedTilesAreIgnoredAndSkipEndsTheTurn()
	{
		ArenaScene.Start(1);
		CPlayerUnitBehaviour player = ArenaScene.PlayerTurn();

		ArenaScene.Submit(new SGridCoord(3, 4));
		// (3,4) is beyond move range 3, and (0,0) is P1's own tile, so neither submit moves P1.
		ArenaScene.Submit(new SGridCoord(0, 0));
		EnginePlayerSteps(30);
		Assert.Equal(EBehaviourMode.Move, player.Mode);
		Assert.False(player.IsPaused);
		Assert.Equal(new SGridCoord(0, 0), Unit("P1").GridPos);

		player.ChangeMode(EBehaviourMode.Attack);
		// (0,1) is an empty tile, so the attack submit hits nothing and E1 keeps its 10 hp.
		ArenaScene.Submit(new SGridCoord(0, 1));
		EnginePlayerSteps(30);
		Assert.Equal(10, Unit("E1").Hp);

		player.EndPhase();
		// EndPhase clears the mode at once; the behaviour stops running only some frames later.
		Assert.Equal(EBehaviourMode.None, player.Mode);
		Assert.True(TestGame.RunUntil(() => !player.IsRunning));
	}

	[Fact]
	public void TheSpecialTriggeredFromTheActionSelectionIsUsedOnceAndTheTurnGoesOn()
	{
		ArenaScene.Start(1);
		CPlayerUnitBehaviour player = ArenaScene.PlayerTurn();
		CBehaviourModeSpecial special = (CBehaviourModeSpecial)player.GetBehaviourMode(EBehaviourMode.Special);
		Assert.Equal(Game.Data.ESpecialAttackType.COMBAT_MODE, special.GetCurrentSpecialType());

		// The GUI trigger runs the special without a target submit, then returns to Move.
		player.NotifyActionTriggeredByGui();
		Assert.Equal(EBehaviourMode.Special, player.Mode);
		Assert.True(TestGame.RunUntil(() => player.Mode == EBehaviourMode.Move && !player.IsPaused));
		// The special is spent for this turn.
		Assert.False(special.CanBeUsed);
		// combat mode watches the tiles in P1's attack range
		Assert.True(ArenaScene.Session.GridController.HasTileEventListener(new SGridCoord(0, 1), EGridTileEvent.CREATURE_ENTERED_TILE));
	}

	static void EnginePlayerSteps(int _frames) { UnityEngine.EnginePlayer.RunFrames(_frames); }
}

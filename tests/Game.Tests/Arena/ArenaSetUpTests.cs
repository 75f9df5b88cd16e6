/*
 * Checks that level 0 of Region1 loads as the game loads it: the floor tiles, both sides' units,
 * an entity's position and type, a blocked tile, and the first phase with P1's turn in Move mode.
 */
using System.Linq;
using Data.Arena;
using Game;
using Game.Arena;
using Xunit;

public class ArenaSetUpTests : ArenaTest
{
	[Fact]
	public void LoadArenaSceneBuildsTheLevelAndStartsThePlayersTurn()
	{
		CArenaSession session = ArenaScene.Start();

		Assert.Equal(24, CArenaBuilder.Instance.GetComponentsInChildren<CFloorTileVisual>().Length);
		// The ids are sorted, so the order in which the unit controller returns units does not
		// matter.
		Assert.Equal(new[] { "P1", "P2" }, session.UnitController.GetPlayerUnits().Select(_u => _u.EntityId).OrderBy(_id => _id));
		Assert.Equal(new[] { "E1", "E2" }, session.UnitController.GetAIUnits().Select(_u => _u.EntityId).OrderBy(_id => _id));
		Assert.Equal(new SGridCoord(3, 5), session.EntityController.GetEntity("E2").GridPos);
		Assert.IsType<ConcreteEntityMovingTrap>(session.EntityController.GetEntity("trap_2_3"));
		Assert.False(session.GridController.IsTileWalkable(1, 2));
		Assert.IsType<CPhaseCreatureActions>(session.PhaseController.CurrentPhase);
		// Waits for the turn itself, because the phase is set before the camera focus finishes and
		// a mode is chosen.
		CPlayerUnitBehaviour player = ArenaScene.PlayerTurn();
		Assert.Equal("P1", player.CurrentUnit.EntityId);
		Assert.Equal(EBehaviourMode.Move, player.Mode);
	}
}

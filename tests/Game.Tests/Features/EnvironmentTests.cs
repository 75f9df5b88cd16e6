using Game;
using UnityEngine;
using Game.Arena;
using Xunit;

public class EnvironmentTests : ArenaTest
{
	[Fact]
	public void MovingTrapMovesWithinItsTrapAreaInTheEnvironmentPhase()
	{
		// level 0 of Region1: a moving trap at (2,3) in the trap area (1,3) (1,4) (2,3) (2,4); the players skip, the AI acts
		CArenaSession session = ArenaScene.Start();
		ConcreteEntity trap = session.EntityController.GetEntity("trap_2_3");
		for (int turn = 0; turn < 4 && !(session.PhaseController.CurrentPhase is CPhaseEnvironmentActions); turn++)
		{
			ArenaScene.RunUntil(() => session.PhaseController.CurrentPhase is CPhaseEnvironmentActions || ArenaScene.Player != null && ArenaScene.Player.IsRunning && ArenaScene.Player.Mode != EBehaviourMode.None, 1200);
			if (!(session.PhaseController.CurrentPhase is CPhaseEnvironmentActions))
			{
				EnginePlayer.RunFrames(5);
				ArenaEndTests.Click("BtnSkip");
			}
		}
		Assert.IsType<CPhaseEnvironmentActions>(session.PhaseController.CurrentPhase);
		Assert.True(ArenaScene.RunUntil(() => session.PhaseController.CurrentPhase is CPhaseCreatureActions, 600));

		Assert.Contains(trap.GridPos, new[] { new SGridCoord(1, 3), new SGridCoord(1, 4), new SGridCoord(2, 4) });
		Assert.Same(trap, session.GridController.GetEntityOfType<ConcreteEntityMovingTrap>(trap.GridPos));
		Assert.Null(session.GridController.GetEntityOfType<ConcreteEntityMovingTrap>(new SGridCoord(2, 3)));
		Assert.Equal(ArenaGridHelper.GridCenterTo3DPos(trap.GridPos).x, trap.transform.position.x, 3);
	}
}

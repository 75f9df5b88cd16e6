using Game;
using Game.Arena;
using Xunit;

public class ArenaSetUpTests
{
	[Fact]
	public void LoadArenaSceneBuildsTheLevelAndStartsTheFirstPhase()
	{
		CArenaSession session = ArenaScene.Start();
		Assert.NotNull(session.PhaseController.CurrentPhase);
	}
}

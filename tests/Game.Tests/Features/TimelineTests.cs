using Game;
using Game.Arena;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Layer = Game.CTutorialManager.ETutorialInputLockLayer;

public class TimelineTests : ArenaTest
{
	[Fact]
	public void TutorialTimelineLocksShowsDialogWaitsForTheSkipAndJumpsToASpawn()
	{
		// level 2 of Region1: Intro locks input, focuses E1, waits a second, starts the session, waits for P1's control,
		// shows a dialog, asks for the skip button, unlocks and jumps to frame 2 of Side, which spawns E2
		CArenaSession session = ArenaScene.Start(2);
		CTutorialManager tutorial = CTutorialManager.Instance;
		Assert.True(tutorial.IsInputLockSet(Layer.LOCK_GUI) && tutorial.IsInputLockSet(Layer.LOCK_ARENA_GRID));
		Assert.Null(session.EntityController.GetEntity("E2"));

		Assert.True(ArenaScene.RunUntil(() => CIngameHUD.CurrentInstance.IsDialogOpen));
		Assert.Equal(CDralaviaLocaManager.GetInstance().Get(312), GameObject.Find("grp_Info").GetComponent<TextAssignerDRALAVIA>().Text);
		TutorialTests.Confirm();
		ArenaScene.PlayerTurn();
		EnginePlayer.RunFrames(5);
		Assert.NotNull(tutorial.GetLockExceptionByControlName(Layer.LOCK_GUI, "BtnSkip"));
		Assert.True(session.PhaseController.IsPlayersTurn());

		ArenaEndTests.Click("BtnSkip");
		Assert.False(session.PhaseController.IsPlayersTurn());
		Assert.Empty(tutorial.GetLockExceptions(Layer.LOCK_GUI));
		Assert.False(tutorial.IsInputLockSet(Layer.LOCK_GUI) || tutorial.IsInputLockSet(Layer.LOCK_ARENA_GRID));
		Assert.Equal(new SGridCoord(3, 4), session.EntityController.GetEntity("E2").GridPos);
	}
}

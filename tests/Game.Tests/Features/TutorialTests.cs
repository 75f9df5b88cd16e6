using Game;
using Game.Arena;
using UnityEngine;
using Xunit;
using Layer = Game.CTutorialManager.ETutorialInputLockLayer;

public class TutorialTests
{
	[Fact]
	public void InputLocksAndTheirExceptionsHighlightTheAllowedControl()
	{
		ArenaScene.Boot();
		CTutorialManager tutorial = CTutorialManager.Instance;
		int changes = 0;
		INGAME_EVENT.INPUT_LOCK_CHANGED.Register(_p => changes++, false);

		tutorial.SetInputLock(Layer.LOCK_GUI);
		tutorial.SetInputLock(Layer.LOCK_ARENA_GRID);
		tutorial.SetInputLock(Layer.LOCK_GUI);
		Assert.Equal(2, changes);
		Assert.True(tutorial.IsInputLockSet(Layer.LOCK_GUI));
		Assert.False(tutorial.IsInputLockSet(Layer.LOCK_WORLDMAP_LOCATION));

		// the control shows up later: the exception finds it and pulses it until removed
		CInputLockException button = new CInputLockException { m_controlName = "btn_Attack" };
		tutorial.SetLockException(Layer.LOCK_GUI, button);
		Assert.Same(button, tutorial.GetLockExceptionByControlName(Layer.LOCK_GUI, "btn_Attack"));
		Assert.Null(tutorial.GetLockExceptionByControlName(Layer.LOCK_GUI, "btn_Move"));
		Transform control = new GameObject("btn_Attack").transform;
		EnginePlayer.RunFrames(30);
		Assert.True(control.localScale.x > 1.05f);
		tutorial.RemoveLockException(Layer.LOCK_GUI, button);
		Assert.Equal(Vector3.one, control.localScale);
		Assert.Empty(tutorial.GetLockExceptions(Layer.LOCK_GUI));

		CInputLockException tile = new CInputLockException { m_gridCoord = new SGridCoord(2, 3), m_highlight = false };
		tutorial.SetLockException(Layer.LOCK_ARENA_GRID, tile);
		Assert.Same(tile, tutorial.GetLockExceptionByGridCoord(new SGridCoord(2, 3)));
		Assert.Null(tutorial.GetLockExceptionByGridCoord(new SGridCoord(3, 2)));

		tutorial.SetInputLock(Layer.LOCK_GUI, false);
		Assert.False(tutorial.IsInputLockSet(Layer.LOCK_GUI));
		Assert.True(tutorial.IsInputLockSet(Layer.LOCK_ARENA_GRID));

		// another save slot starts without locks
		CSaveDataManager.Instance.SaveMenuInitSaveGame(1);
		Assert.False(tutorial.IsInputLockSet(Layer.LOCK_ARENA_GRID));
		Assert.Empty(tutorial.GetLockExceptions(Layer.LOCK_ARENA_GRID));
	}
}

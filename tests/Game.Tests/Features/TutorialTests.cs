using Game;
using Game.Arena;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Layer = Game.CTutorialManager.ETutorialInputLockLayer;

public class TutorialTests : ArenaTest
{
	// the player confirms the open dialog (UI submit pressed and released)
	internal static void Confirm()
	{
		// Twenty frames first, so the dialog takes input before submit is pressed.
		EnginePlayer.RunFrames(20);
		ScriptedInput.SetButton("UISUBMIT", true);
		EnginePlayer.RunFrames(2);
		// Releasing the button lets the next Confirm count as a new press.
		ScriptedInput.SetButton("UISUBMIT", false);
		EnginePlayer.RunFrames(2);
	}

	static string DialogText { get { return GameObject.Find("grp_Info").GetComponent<TextAssignerDRALAVIA>().Text; } }

	[Fact]
	public void TutorialDialogHoldsTheArenaUntilEachTextIsConfirmed()
	{
		ArenaScene.Start();
		ArenaScene.PlayerTurn();
		CTutorialManager tutorial = CTutorialManager.Instance;
		bool done = false;
		// Pause is on by default, so timeScale is 0 while the dialog is up.
		tutorial.ShowTutorialDialog("wm_intro", () => done = true);

		Assert.Equal(CTutorialManager.ETutorialState.TUTORIAL_DIALOG, tutorial.TutorialState);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(CDralaviaLocaManager.GetInstance().Get(300), DialogText);
		Confirm();
		Assert.Equal(CDralaviaLocaManager.GetInstance().Get(301), DialogText);
		// The callback runs only after the last text is confirmed.
		Assert.False(done);
		Confirm();
		Assert.True(done);
		Assert.False(CIngameHUD.CurrentInstance.IsDialogOpen);
		Assert.Equal(CTutorialManager.ETutorialState.NONE, tutorial.TutorialState);
		Assert.Equal(1f, Time.timeScale);

		// an unknown dialog shows the stand-by dialog; without pause the arena runs on
		tutorial.ShowTutorialDialog("no_such_dialog", () => done = false, false);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(CDralaviaLocaManager.GetInstance().Get(312), DialogText);
		Assert.True(CIngameHUD.CurrentInstance.IsDialogOpen);
		Confirm();
		Assert.False(CIngameHUD.CurrentInstance.IsDialogOpen);
		Assert.False(done);
	}

	// a dialog event without dialog id ends at once and leaves neither the pause nor the dialog state behind
	[Fact]
	public void DialogWithoutIdEndsAtOnceAndLeavesTheArenaRunning()
	{
		ArenaScene.Start();
		ArenaScene.PlayerTurn();
		CTutorialManager tutorial = CTutorialManager.Instance;
		bool done = false;
		// An empty id calls the callback at once, before any frame.
		tutorial.ShowTutorialDialog("", () => done = true);
		Assert.True(done);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(CTutorialManager.ETutorialState.NONE, tutorial.TutorialState);
	}

	[Fact]
	public void InputLocksAndTheirExceptionsHighlightTheAllowedControl()
	{
		ArenaScene.Boot();
		CTutorialManager tutorial = CTutorialManager.Instance;
		int changes = 0;
		INGAME_EVENT.INPUT_LOCK_CHANGED.Register(_p => changes++, false);

		tutorial.SetInputLock(Layer.LOCK_GUI);
		tutorial.SetInputLock(Layer.LOCK_ARENA_GRID);
		// Setting a lock already set raises no event: three calls, two changes.
		tutorial.SetInputLock(Layer.LOCK_GUI);
		Assert.Equal(2, changes);
		Assert.True(tutorial.IsInputLockSet(Layer.LOCK_GUI));
		Assert.False(tutorial.IsInputLockSet(Layer.LOCK_WORLDMAP_LOCATION));

		// the control shows up later: the exception finds it and pulses it until removed
		CInputLockException button = new CInputLockException { m_controlName = "btn_Attack" };
		tutorial.SetLockException(Layer.LOCK_GUI, button);
		Assert.Same(button, tutorial.GetLockExceptionByControlName(Layer.LOCK_GUI, "btn_Attack"));
		Assert.Null(tutorial.GetLockExceptionByControlName(Layer.LOCK_GUI, "btn_Move"));
		// The control is made after the exception; the manager finds it by name in the frames that
		// follow.
		Transform control = new GameObject("btn_Attack").transform;
		EnginePlayer.RunFrames(30);
		// Pulsing scales the control above 1.05.
		Assert.True(control.localScale.x > 1.05f);
		tutorial.RemoveLockException(Layer.LOCK_GUI, button);
		// Removing the exception puts the scale back to one at once.
		Assert.Equal(Vector3.one, control.localScale);
		Assert.Empty(tutorial.GetLockExceptions(Layer.LOCK_GUI));

		CInputLockException tile = new CInputLockException { m_gridCoord = new SGridCoord(2, 3), m_highlight = false };
		tutorial.SetLockException(Layer.LOCK_ARENA_GRID, tile);
		Assert.Same(tile, tutorial.GetLockExceptionByGridCoord(new SGridCoord(2, 3)));
		Assert.Null(tutorial.GetLockExceptionByGridCoord(new SGridCoord(3, 2)));

		// Unlocking one layer leaves the other set.
		tutorial.SetInputLock(Layer.LOCK_GUI, false);
		Assert.False(tutorial.IsInputLockSet(Layer.LOCK_GUI));
		Assert.True(tutorial.IsInputLockSet(Layer.LOCK_ARENA_GRID));

		// another save slot starts without locks
		CSaveDataManager.Instance.SaveMenuInitSaveGame(1);
		Assert.False(tutorial.IsInputLockSet(Layer.LOCK_ARENA_GRID));
		Assert.Empty(tutorial.GetLockExceptions(Layer.LOCK_ARENA_GRID));
	}
}

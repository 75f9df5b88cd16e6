/*
 * Tests input from scripted buttons and axes. The input passes through InputHandler's map
 * categories to InputDevice queries, and the arena and adventure managers can block cursor
 * movement with locks. The camera component moves and zooms its target from input and keeps it
 * within bounds. Every check reads input after at least one engine frame.
 */
using Cinemachine;
using Game;
using Game.Arena;
using Game.Input;
using UnityEngine;
using Xunit;

public class InputTests
{
	static InputDevice Step()
	{
		// Input set by script is read only when a frame runs.
		EnginePlayer.Step();
		return InputHandler.PlayerInput;
	}

	[Fact]
	public void ScriptedActionsReachThePlayerInputThroughTheEnabledMaps()
	{
		TestGame.Boot(30, SceneObjects.Menu);
		ScriptedInput.SetButton("UISUBMIT", true);
		ScriptedInput.SetAxis("CAMHORIZONTAL", 1f);
		InputDevice input = Step();

		Assert.True(input.IsAttached());
		// While the button is held, SubmitHold is true and Submit is false. Submit turns true on
		// the frame of release.
		Assert.True(input.Gui_SubmitHold());
		Assert.False(input.Gui_Submit());
		// The camera axis is ignored until the ingame category is the enabled map.
		Assert.Equal(Vector2.zero, input.Game_CameraMovement());

		ScriptedInput.SetButton("UISUBMIT", false);
		input = Step();
		Assert.True(input.Gui_Submit());

		InputHandler.Instance.SetSingleMapEnabeldByCategoryId(InputHandler.CID_CATEGORY_INGAME);
		input = Step();
		Assert.Equal(new Vector2(1f, 0f), input.Game_CameraMovement());

		// the pointer: the PlayerMouse of the RewiredInput scene's input module
		input.SetCoreMousePos(new Vector2(100f, 50f));
		Assert.Equal(new Vector3(100f, 50f, 0f), input.MousePosition());
		Object.FindObjectOfType<Rewired.Components.PlayerMouse>().screenPosition = new Vector2(30f, 40f);
		// CoreMousePosition follows the PlayerMouse component's screen position.
		Assert.Equal(new Vector3(30f, 40f, 0f), input.CoreMousePosition());
	}

	[Fact]
	public void MapCategoriesKeepTheDefaultMapAndLocksHoldTheGameMapUntilAllAreReleased()
	{
		TestGame.Boot(30, SceneObjects.Menu);
		ScriptedInput.SetButton("UISUBMIT", true);
		ScriptedInput.SetButton("MOUSELEFTBUTTON", true);
		ScriptedInput.SetAxis("WORLDMAPHORIZONTAL", -1f);
		ScriptedInput.SetAxis("CURSORHORIZONTAL", 0.5f);

		InputHandler.Instance.SetSingleMapEnabeldByCategoryId(InputHandler.CID_CATEGORY_WORLDMAP);
		InputDevice input = Step();
		// With only the worldmap category enabled, the worldmap axis is read and submit isn't. The
		// held left mouse button is still reported.
		Assert.Equal(new Vector2(-1f, 0f), input.Worldmap_Move());
		Assert.False(input.Gui_SubmitHold());
		Assert.True(input.Gui_MouseLeft(FetchType.HOLD));

		InputHandler.Instance.SetMapEnabeldByCategoryId(0, false);
		InputHandler.Instance.SetMapEnabeldByCategoryId(-1, true);
		InputHandler.Instance.SetEnabledMaps(new System.Collections.Generic.List<int> { InputHandler.CID_CATEGORY_MENUS });
		input = Step();
		// SetEnabledMaps with only the menus category still keeps the default map 0, which comes
		// second in the list.
		Assert.Equal(new[] { InputHandler.CID_CATEGORY_MENUS, 0 }, InputHandler.Instance.GetEnabledMaps());
		Assert.True(input.Gui_SubmitHold());
		// The worldmap category is no longer enabled, so its axis reads zero.
		Assert.Equal(Vector2.zero, input.Worldmap_Move());

		InputHandler.Instance.SetMapEnabeldByCategoryId(InputHandler.CID_CATEGORY_INGAME, true);
		CArenaInputManager.Instance.SetMoveInputEnabled(false, EArenaInputLockReason.GAME_PAUSED);
		CArenaInputManager.Instance.SetMoveInputEnabled(false, EArenaInputLockReason.TUTORIAL_ACTION);
		// The locks are kept per reason: releasing GAME_PAUSED leaves TUTORIAL_ACTION set, and
		// cursor movement stays blocked until every lock is released.
		CArenaInputManager.Instance.SetMoveInputEnabled(true, EArenaInputLockReason.GAME_PAUSED);
		input = Step();
		Assert.True(CArenaInputManager.Instance.IsLockSet(EArenaInputLockReason.TUTORIAL_ACTION));
		Assert.False(CArenaInputManager.Instance.IsLockSet(EArenaInputLockReason.GAME_PAUSED));
		Assert.Equal(Vector2.zero, input.Game_CursorMovement());
		CArenaInputManager.Instance.SetMoveInputEnabled(true, EArenaInputLockReason.TUTORIAL_ACTION);
		input = Step();
		Assert.Equal(new Vector2(0.5f, 0f), input.Game_CursorMovement());

		// A lock in the adventure input manager also blocks cursor movement.
		CAdvInputManager.Instance.SetMoveInputEnabled(false, EAdvInputLockReason.DURING_TELEPORT);
		input = Step();
		Assert.Equal(Vector2.zero, input.Game_CursorMovement());
		CAdvInputManager.Instance.SetMoveInputEnabled(true, EAdvInputLockReason.DURING_TELEPORT);
		input = Step();
		Assert.Equal(new Vector2(0.5f, 0f), input.Game_CursorMovement());
		// None of the locks affected submit.
		Assert.True(input.Gui_SubmitHold());
	}

	[Fact]
	public void CameraTargetMovesAndZoomsByInputWithinItsBoundsUnlessLocked()
	{
		TestGame.Boot(30, SceneObjects.Menu);
		InputHandler.Instance.SetSingleMapEnabeldByCategoryId(InputHandler.CID_CATEGORY_INGAME);
		GameObject rig = new GameObject("CamRig");
		BoxCollider bounds = rig.AddComponent<BoxCollider>();
		// The box is centred on the rig, so the target can go 2 units either way on x.
		bounds.size = new Vector3(4f, 1f, 4f);
		CinemachineFramingTransposer body = new GameObject("IsoCam").AddComponent<CinemachineFramingTransposer>();
		CInputCamMovement cam = rig.AddComponent<CInputCamMovement>();
		cam.m_bounds = bounds;
		cam.m_camTarget = new GameObject("CamTarget").transform;
		cam.m_vIsoCam = body.gameObject.AddComponent<CinemachineVirtualCamera>();
		body.m_CameraDistance = 15f;

		ScriptedInput.SetAxis("CAMHORIZONTAL", 1f);
		ScriptedInput.SetAxis("ZOOM", 1f);
		Step();
		// One frame of full horizontal input moves the target 1 unit. The zoom shortens the
		// distance by one frame's worth of the mouse zoom speed.
		Assert.Equal(new Vector3(1f, 0f, 0f), cam.m_camTarget.position);
		Assert.Equal(15f - EnginePlayer.FrameTime * cam.m_zoomSpeedMouse, body.m_CameraDistance, 4);
		EnginePlayer.RunFrames(60);
		// After more frames, x is clamped at the bound of 2, and the distance is clamped at the
		// minimum.
		Assert.Equal(new Vector3(2f, 0f, 0f), cam.m_camTarget.position);
		Assert.Equal(cam.m_camMinDistance, body.m_CameraDistance);

		ScriptedInput.SetAxis("CAMHORIZONTAL", -1f);
		CArenaInputManager.Instance.SetMoveInputEnabled(false, EArenaInputLockReason.ACTION_QUEUE_ACTIVE);
		Step();
		// The ACTION_QUEUE_ACTIVE lock stops camera movement too.
		Assert.Equal(new Vector3(2f, 0f, 0f), cam.m_camTarget.position);
		// The input manager's locks are shared, so they are cleared here.
		CArenaInputManager.Instance.Clear();
	}
}

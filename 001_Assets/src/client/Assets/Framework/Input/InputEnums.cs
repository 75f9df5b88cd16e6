/*
 * Input enums for button fetch timings, named input actions with NONE as zero, and rumble
 * strengths where NUM_TYPES equals 2.
 */
namespace Game.Input
{
	public enum FetchType
	{
		TRIG,
		HOLD,
		RELEASE,
		TRIG_REPEAT
	}

	public enum InputAction
	{
		NONE,
		GUI_PageForward,
		GUI_PageBackward,
		GUI_Submit,
		GAME_NextAction,
		GAME_PrevAction,
		GAME_Cancel,
		GUI_Up,
		GUI_Down,
		GAME_Focus,
		GAME_Submit,
		GUI_Delete,
		WORLDMAP_Confirm,
		WORLDMAP_ZoomOut,
		WORLDMAP_Current,
		GAME_Confirm
	}

	public enum RumbleType
	{
		NONE = -1,
		LOW,
		HIGH,
		NUM_TYPES
	}
}

/*
 * Bit values for why adventure or arena input is locked. No member uses 1 << 5. CLEAR_ALL_FLAGS is
 * int.MaxValue, which sets bits 0 to 30 and so covers every other member.
 */
namespace Game
{
	public enum EAdvInputLockReason
	{
		WAIT_NEXT_QUEST = 1 << 0,
		DURING_TELEPORT = 1 << 1,
		DURING_SCREEN_FADE = 1 << 2,
		DURING_PRESENTATION = 1 << 3,
		DURING_WORKSHOP = 1 << 4,
		REVOKE_CONTROL_COMMAND = 1 << 6,
		CLEAR_ALL_FLAGS = int.MaxValue
	}

	public enum EArenaInputLockReason
	{
		ACTION_QUEUE_ACTIVE = 1 << 0,
		GAME_PAUSED = 1 << 1,
		TUTORIAL_ACTION = 1 << 2,
		DURING_PRESENTATION = 1 << 3,
		REVOKE_CONTROL_COMMAND = 1 << 6,
		CLEAR_ALL_FLAGS = int.MaxValue
	}
}

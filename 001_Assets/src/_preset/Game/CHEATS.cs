/*
 * Serializable bit flags for debug cheat switches. Each value is a distinct power of two starting
 * at 2, so no member uses bit value 1, and zero matches no named member.
 */
using System;
namespace Game
{

    [Serializable]
    [Flags]
    public enum CHEATS
    {
        SKIP_INTRO = 2,
        AUTO_LOGIN_SLOT_1 = 4,
        INSTANT_GAME = 8,
        LOAD_QUICKTEST_ARENA = 16,
        OVERRIDE_STEP_RANGE = 32,
        INDEPENDENT_CAM_INPUT = 64,
        OVERRIDE_UNITS_SPECIAL = 128,
        OVERRIDE_ARENA_THEME = 256,
        OVERRIDE_PLAYER_UNITS = 512,
        OVERRIDE_PLAYER_FACTION = 1024,
        OVERRIDE_OPPONENT_FACTION = 2048,
        FAKERS_GONNA_FAKE = 4096,
        CHANGE_TIMESCALE = 8192,
		INSTANT_WORLDMAP = 16384
	}
}

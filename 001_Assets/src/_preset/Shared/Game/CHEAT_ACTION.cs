/*
 * Cheat actions numbered from zero; COUNT equals 7, the number of actions.
 */
namespace Game
{
    public enum CHEAT_ACTION
    {
        SET_MINIS,
        SET_CREATURE_LEVEL,
        WIN_ARENA,
        WORLDMAP_TEST_NEXT_LOCATION,
        WORLDMAP_TEST_OUTRO,
		SHOW_CREATURE_UNLOCK,
		DELETE_SAVEGAME,
        COUNT
    }
}

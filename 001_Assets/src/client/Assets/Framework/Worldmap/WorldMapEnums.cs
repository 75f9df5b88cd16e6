/*
 * World map phases start with INGAME = 0. UNDEFINED and NONE are -1 sentinels, and MAX closes the
 * phase list.
 */
namespace Game.Worldmap
{
	public enum EWorldMapPhase
	{
		UNDEFINED = -1,
		INGAME,
		INTRO,
		SELECT_FACTION,
		PRESENT_NEXT_LOCATION,
		PRESENT_NEXT_CONTINENT,
		OUTRO,
		MAX
	}

	public enum EWorldMapTutorialStep
	{
		NONE = -1,
		LEARN_CONTINENT_SELECTION
	}
}

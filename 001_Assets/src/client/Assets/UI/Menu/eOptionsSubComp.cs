/*
 * Options menu sub-sections; MAX equals 3, the number of sections.
 */
namespace Game.Menu
{
	public enum eOptionsSubComp
	{
		SOUND,
		LANGUAGE,
		CONTROLS,
		MAX
	}
}

// Stand-in for Sony.NP.FunctionTypes (PS4 NpToolkit2): the NpToolkit request kinds.
namespace Sony.NP
{
	public enum FunctionTypes { Invalid = 0, TrophyRegisterTrophyPack, TrophyUnlock }
}

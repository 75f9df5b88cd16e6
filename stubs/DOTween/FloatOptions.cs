// Stand-in for DG.Tweening.Plugins.Options.FloatOptions (DOTween): plugin options (none are set by the game).
namespace DG.Tweening.Plugins.Options
{
	public struct FloatOptions { }
}

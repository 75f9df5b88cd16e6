// Stand-in for DG.Tweening.Plugins.Options.QuaternionOptions (DOTween): plugin options (none are set by the game).
namespace DG.Tweening.Plugins.Options
{
	public struct QuaternionOptions { }
}

// Stand-in for DG.Tweening.Plugins.Options.Vector3ArrayOptions (DOTween): plugin options (none are set by the game).
namespace DG.Tweening.Plugins.Options
{
	public struct Vector3ArrayOptions { }
}

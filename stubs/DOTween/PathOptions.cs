// Stand-in for DG.Tweening.Plugins.Options.PathOptions (DOTween): path options; lookAhead > 0 orients the target along the path.
namespace DG.Tweening.Plugins.Options
{
	public struct PathOptions { public float lookAhead; }
}

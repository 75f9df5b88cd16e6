// Stand-in for DG.Tweening.TweenCallback (DOTween): tween callbacks.
namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate void TweenCallback<in T>(T value);
}

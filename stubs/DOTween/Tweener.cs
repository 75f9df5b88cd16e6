// Stand-in for DG.Tweening.Tweener (DOTween): a tween that animates one value.
namespace DG.Tweening
{
	public abstract class Tweener : Tween
	{
	}
}

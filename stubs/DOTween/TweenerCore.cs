// Stand-in for DG.Tweening.Core.TweenerCore (DOTween): a tweener with its getter, setter, start and end values.
namespace DG.Tweening.Core
{
	public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
	{
		public T2 startValue, endValue;
		public DOGetter<T1> getter;
		public DOSetter<T1> setter;
		public TPlugOptions plugOptions;
	}
}

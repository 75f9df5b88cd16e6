// Stand-in for DG.Tweening.DOVirtual (DOTween): easing without a tween.
namespace DG.Tweening
{
	public static class DOVirtual
	{
		public static float EasedValue(float from, float to, float lifetimePercentage, Ease easeType)
		{
			return from + (to - from) * EaseManager.Evaluate(easeType, lifetimePercentage);
		}
	}
}

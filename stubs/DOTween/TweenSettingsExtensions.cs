// Stand-in for DG.Tweening.TweenSettingsExtensions (DOTween): the fluent settings the game uses.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		/// <summary>
		/// None of these setters check for null or inactive tweens, while DOTween's return the
		/// tween unchanged in those cases.
		/// </summary>
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.easeType = ease; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
			t.loopType = loopType;
			return t;
		}
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.isIndependentUpdate = isIndependentUpdate; return t; }
		public static T SetRelative<T>(this T t) where T : Tween { t.isRelative = true; return t; }
		public static T SetSpeedBased<T>(this T t) where T : Tween { t.isSpeedBased = true; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static T OnWaypointChange<T>(this T t, TweenCallback<int> action) where T : Tween { t.onWaypointChange = action; return t; }

		// the target jumps to the given value now and tweens back to where it was
		public static T From<T>(this T t) where T : Tweener
		{
			t.isFrom = true;
			t.Startup();
			t.Goto(0f, 0);
			return t;
		}

		public static TweenerCore<UnityEngine.Vector3, Path, PathOptions> SetLookAt(this TweenerCore<UnityEngine.Vector3, Path, PathOptions> t, float lookAhead)
		{
			t.plugOptions.lookAhead = lookAhead;
			return t;
		}
	}
}

// Stand-in for DG.Tweening.DOTween (DOTween): creates tweens; Make builds the common "getter to end value" tweener.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return Make<float, FloatOptions>(getter, setter, endValue, duration, null);
		}

		internal static TweenerCore<T, T, O> Make<T, O>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, object target) where O : struct
		{
			TweenerCore<T, T, O> t = new TweenerCore<T, T, O>();
			t.getter = getter; t.setter = setter; t.endValue = endValue; t.duration = duration; t.target = target;
			t.startup = () =>
			{
				T cur = getter();
				T to = t.isRelative ? Add(cur, endValue) : endValue;
				if (t.isFrom) { t.startValue = to; t.endValue = cur; }
				else { t.startValue = cur; t.endValue = to; }
				if (t.isSpeedBased) t.duration = Distance(t.startValue, t.endValue) / t.duration;
			};
			t.apply = f => setter(Lerp(t.startValue, t.endValue, f));
			return t;
		}

		static T Lerp<T>(T a, T b, float f)
		{
			switch (a)
			{
				case float x: return (T)(object)(x + ((float)(object)b - x) * f);
				case Vector2 x: return (T)(object)(x + ((Vector2)(object)b - x) * f);
				case Vector3 x: return (T)(object)(x + ((Vector3)(object)b - x) * f);
				case Color x: return (T)(object)(x + ((Color)(object)b - x) * f);
			}
			// Other types throw here, while DOTween's plugins also tween int, double, Vector4 and
			// Rect.
			throw new NotSupportedException(typeof(T).Name);
		}

		static T Add<T>(T a, T b)
		{
			switch (a)
			{
				case float x: return (T)(object)(x + (float)(object)b);
				case Vector2 x: return (T)(object)(x + (Vector2)(object)b);
				case Vector3 x: return (T)(object)(x + (Vector3)(object)b);
				case Color x: return (T)(object)(x + (Color)(object)b);
			}
			throw new NotSupportedException(typeof(T).Name);
		}

		static float Distance<T>(T a, T b)
		{
			switch (a)
			{
				case float x: return Math.Abs((float)(object)b - x);
				case Vector2 x: return ((Vector2)(object)b - x).magnitude;
				case Vector3 x: return ((Vector3)(object)b - x).magnitude;
			}
			throw new NotSupportedException(typeof(T).Name);
		}
	}
}

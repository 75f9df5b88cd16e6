// Stand-in for DG.Tweening.Ease (DOTween): ease types, in DOTween's order, with Robert Penner's formulas.
using System;

namespace DG.Tweening
{
	public enum Ease
	{
		Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
		InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc,
		/// <summary>
		/// DOTween's enum continues with Flash, InFlash, OutFlash, InOutFlash and internal values,
		/// while this stub ends at InOutBounce.
		/// </summary>
		InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce
	}

	internal static class EaseManager
	{
		const float BACK = 1.70158f;

		// f: elapsed fraction 0..1; families In/Out/InOut follow from the "In" curve, Back and Elastic with Penner's InOut constants
		internal static float Evaluate(Ease ease, float f)
		{
			if (ease <= Ease.Linear) return f;
			int family = ((int)ease - 2) / 3, kind = ((int)ease - 2) % 3;
			if (kind == 0) return In(family, f, false);
			if (kind == 1) return 1f - In(family, 1f - f, false);
			return f < 0.5f ? In(family, f * 2f, true) * 0.5f : 1f - In(family, 2f - f * 2f, true) * 0.5f;
		}

		static float In(int family, float t, bool inOut)
		{
			switch (family)
			{
				case 0: return 1f - (float)Math.Cos(t * Math.PI / 2);
				case 1: return t * t;
				case 2: return t * t * t;
				case 3: return t * t * t * t;
				case 4: return t * t * t * t * t;
				case 5: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
				case 6: return 1f - (float)Math.Sqrt(1 - t * t);
				case 7:
					if (t <= 0f || t >= 1f) return t;
					float p = inOut ? 0.45f : 0.3f;
					return -(float)(Math.Pow(2, 10 * (t - 1)) * Math.Sin(((t - 1) - p / 4) * (2 * Math.PI) / p));
				case 8:
					float s = inOut ? BACK * 1.525f : BACK;
					return t * t * ((s + 1) * t - s);
				default:
					return 1f - Bounce(1f - t);
			}
		}

		static float Bounce(float t)
		{
			if (t < 1 / 2.75f) return 7.5625f * t * t;
			if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
			if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
			t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
		}
	}
}

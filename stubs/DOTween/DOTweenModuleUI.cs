// Stand-in for DG.Tweening.DOTweenModuleUI (DOTween's UI module): the uGUI shortcuts the game calls.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	/// <summary>
	/// DOTween's UI module has many more uGUI shortcuts, such as DOAnchorPos, DOSizeDelta and
	/// DOValue for a Slider; only these five exist in this stub.
	/// </summary>
	public static class DOTweenModuleUI
	{
		public static TweenerCore<Color, Color, ColorOptions> DOColor(this Graphic target, Color endValue, float duration)
		{
			return DOTween.Make<Color, ColorOptions>(() => target.color, x => target.color = x, endValue, duration, target);
		}

		// a fade sets the alpha only
		public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration)
		{
			return DOTween.Make<Color, ColorOptions>(() => target.color, x => { Color c = target.color; c.a = x.a; target.color = c; }, new Color(0f, 0f, 0f, endValue), duration, target);
		}

		public static TweenerCore<float, float, FloatOptions> DOFillAmount(this Image target, float endValue, float duration)
		{
			return DOTween.Make<float, FloatOptions>(() => target.fillAmount, x => target.fillAmount = x, Mathf.Clamp01(endValue), duration, target);
		}

		public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
		{
			return DOTween.Make<Vector2, VectorOptions>(() => target.anchoredPosition, x => target.anchoredPosition = new Vector2(target.anchoredPosition.x, snapping ? Mathf.Round(x.y) : x.y), new Vector2(0f, endValue), duration, target);
		}

		public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, float strength = 100f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
		{
			return ShortcutExtensions.Offsets(() => target.anchoredPosition, x => target.anchoredPosition = snapping ? new Vector2(Mathf.Round(x.x), Mathf.Round(x.y)) : (Vector2)x, duration, target, () => ShortcutExtensions.ShakePoints(strength, duration, vibrato, randomness, fadeOut, false));
		}
	}
}

// Stand-in for DG.Tweening.ShortcutExtensions (DOTween): the Transform and Material shortcuts the game calls.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return DOTween.Make<Vector3, VectorOptions>(() => target.position, x => target.position = snapping ? new Vector3(Mathf.Round(x.x), Mathf.Round(x.y), Mathf.Round(x.z)) : x, endValue, duration, target);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration)
		{
			return DOTween.Make<Vector3, VectorOptions>(() => target.position, x => { Vector3 p = target.position; p.y = x.y; target.position = p; }, new Vector3(0f, endValue, 0f), duration, target);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.Make<Vector3, VectorOptions>(() => target.localScale, x => target.localScale = x, endValue, duration, target);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		/// <summary>
		/// The up vector is fixed to Vector3.up here, while DOTween's DOLookAt takes an optional up
		/// argument.
		/// </summary>
		public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLookAt(this Transform target, Vector3 towards, float duration, AxisConstraint axisConstraint = AxisConstraint.None)
		{
			TweenerCore<Quaternion, Vector3, QuaternionOptions> t = new TweenerCore<Quaternion, Vector3, QuaternionOptions>();
			t.getter = () => target.rotation; t.setter = x => target.rotation = x; t.endValue = towards; t.duration = duration; t.target = target;
			Quaternion from = Quaternion.identity, to = Quaternion.identity;
			t.startup = () =>
			{
				Vector3 dir = towards - target.position;
				if ((axisConstraint & AxisConstraint.X) != 0) dir.x = 0f;
				if ((axisConstraint & AxisConstraint.Y) != 0) dir.y = 0f;
				if ((axisConstraint & AxisConstraint.Z) != 0) dir.z = 0f;
				from = target.rotation;
				to = dir.sqrMagnitude > 0f ? Quaternion.LookRotation(dir, Vector3.up) : from;
				if (t.isSpeedBased) t.duration = Quaternion.Angle(from, to) / t.duration;
			};
			t.apply = f => target.rotation = Quaternion.SlerpUnclamped(from, to, f);
			return t;
		}

		/// <summary>
		/// This stub takes only waypoints and duration, while DOTween's DOPath also takes path
		/// type, path mode, resolution and gizmo color.
		/// </summary>
		public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration)
		{
			TweenerCore<Vector3, Path, PathOptions> t = new TweenerCore<Vector3, Path, PathOptions>();
			t.getter = () => target.position; t.setter = x => target.position = x; t.duration = duration; t.target = target;
			int waypoint = -1;
			t.startup = () =>
			{
				t.endValue = new Path(target.position, path);
				if (t.isSpeedBased) t.duration = t.endValue.length / t.duration;
			};
			t.apply = f =>
			{
				Path p = t.endValue;
				float d = f * p.length;
				target.position = p.PointAt(d);
				if (t.plugOptions.lookAhead > 0f)
				{
					Vector3 dir = p.PointAt(Math.Min(p.length, d + t.plugOptions.lookAhead * p.length)) - target.position;
					if (dir.sqrMagnitude > 1e-6f) target.rotation = Quaternion.LookRotation(dir, Vector3.up);
				}
				for (int wp = p.WaypointAt(d); waypoint < wp && t.active;)
				{
					waypoint++;
					if (t.onWaypointChange != null) t.onWaypointChange(waypoint);
				}
			};
			return t;
		}

		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
		{
			return Offsets(() => target.localScale, x => target.localScale = x, duration, target, () => PunchPoints(punch, duration, vibrato, elasticity));
		}

		public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
		{
			return Offsets(() => target.localEulerAngles, x => target.localRotation = Quaternion.Euler(x), duration, target, () => PunchPoints(punch, duration, vibrato, elasticity));
		}

		public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
		{
			return Offsets(() => target.localEulerAngles, x => target.localRotation = Quaternion.Euler(x), duration, target, () => ShakePoints(strength, duration, vibrato, randomness, fadeOut, true));
		}

		public static TweenerCore<float, float, FloatOptions> DOFloat(this Material target, float endValue, string property, float duration)
		{
			// There is no HasProperty check here. DOTween logs a missing material property and
			// returns null instead of a tween.
			return DOTween.Make<float, FloatOptions>(() => target.GetFloat(property), x => target.SetFloat(property, x), endValue, duration, target);
		}

		public static TweenerCore<Color, Color, ColorOptions> DOColor(this Material target, Color endValue, float duration)
		{
			return DOTween.Make<Color, ColorOptions>(() => target.color, x => target.color = x, endValue, duration, target);
		}

		public static int DOKill(this Component target, bool complete = false) { return TweenManager.KillByTarget(target, complete); }
		public static int DOKill(this Material target, bool complete = false) { return TweenManager.KillByTarget(target, complete); }

		// punch and shake: the value moves through offsets from its start (the first and last are zero), each step eased on its own
		internal static TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> Offsets(DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration, object target, Func<Vector3[]> points)
		{
			TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> t = new TweenerCore<Vector3, Vector3[], Vector3ArrayOptions>();
			t.getter = getter; t.setter = setter; t.duration = duration; t.target = target; t.rawApply = true;
			Vector3 start = Vector3.zero;
			t.startup = () => { start = getter(); t.endValue = points(); };
			t.apply = f =>
			{
				Vector3[] p = t.endValue;
				int n = p.Length - 1;
				int i = Math.Min(n - 1, (int)(f * n));
				setter(start + Vector3.LerpUnclamped(p[i], p[i + 1], EaseManager.Evaluate(t.easeType, f * n - i)));
			};
			return t;
		}

		static Vector3 Clamp(Vector3 v, float max) { return Vector3.ClampMagnitude(v, Math.Max(0f, max)); }

		internal static Vector3[] PunchPoints(Vector3 punch, float duration, int vibrato, float elasticity)
		{
			int n = Math.Max(2, (int)(vibrato * duration));
			float strength = punch.magnitude, decay = strength / n;
			Vector3[] p = new Vector3[n + 1];
			for (int i = 0; i < n - 1; i++)
			{
				p[i + 1] = i == 0 ? punch : i % 2 != 0 ? -Clamp(punch, strength * elasticity) : Clamp(punch, strength);
				strength -= decay;
			}
			return p;
		}

		internal static Vector3[] ShakePoints(float strength, float duration, int vibrato, float randomness, bool fadeOut, bool is3D)
		{
			int n = Math.Max(2, (int)(vibrato * duration));
			float decay = strength / n, ang = UnityEngine.Random.Range(0f, 360f);
			Vector3[] p = new Vector3[n + 1];
			for (int i = 0; i < n - 1; i++)
			{
				if (i > 0) ang = ang - 180f + UnityEngine.Random.Range(-randomness, randomness);
				Vector3 v = new Vector3(Mathf.Cos(ang * Mathf.Deg2Rad), Mathf.Sin(ang * Mathf.Deg2Rad), 0f) * strength;
				p[i + 1] = is3D ? Quaternion.AngleAxis(UnityEngine.Random.Range(-randomness, randomness), Vector3.up) * v : v;
				if (fadeOut) strength -= decay;
			}
			return p;
		}
	}
}

// Stand-in for DG.Tweening.Core.TweenManager (DOTween): advances the live tweens once each frame of the player loop.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
	internal static class TweenManager
	{
		static readonly List<Tween> s_Tweens = new List<Tween>();
		static bool s_Hooked;

		internal static void Add(Tween t)
		{
			if (!s_Hooked) { s_Hooked = true; EnginePlayer.OnFrame += Update; }
			s_Tweens.Add(t);
		}

		internal static void Remove(Tween t) { s_Tweens.Remove(t); }

		static void Update()
		{
			foreach (Tween t in s_Tweens.ToArray())
			{
				if (!t.active || !t.isPlaying) continue;
				if (t.target is Object o && o == null) { t.DoKill(); continue; } // safe mode: a destroyed target ends its tween silently
				t.Update(t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
			}
		}

		internal static int KillByTarget(object target, bool complete)
		{
			int n = 0;
			foreach (Tween t in s_Tweens.ToArray())
			{
				if (!t.active || !ReferenceEquals(t.target, target)) continue;
				t.Kill(complete);
				n++;
			}
			return n;
		}
	}
}

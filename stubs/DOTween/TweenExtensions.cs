// Stand-in for DG.Tweening.TweenExtensions (DOTween): controlling a tween.
namespace DG.Tweening
{
	/// <summary>
	/// DOTween also offers Restart, Goto, TogglePause and PlayBackwards, but only these controls
	/// exist here.
	/// </summary>
	public static class TweenExtensions
	{
		public static void Kill(this Tween t, bool complete = false)
		{
			if (!t.active) return;
			if (complete) { t.Complete(); if (!t.active) return; }
			t.DoKill();
		}

		public static void Complete(this Tween t)
		{
			if (!t.active || t.isComplete || t.loops < 0) return;
			t.started = true;
			t.Startup();
			t.completedLoops = t.loops;
			t.position = t.duration;
			t.Goto(t.duration, t.loops - 1);
			t.Finish();
		}

		public static T Pause<T>(this T t) where T : Tween { t.isPlaying = false; return t; }
		public static T Play<T>(this T t) where T : Tween { if (t.active && !t.isComplete) t.isPlaying = true; return t; }

		public static void Rewind(this Tween t, bool includeDelay = true)
		{
			if (!t.active) return;
			t.position = 0f;
			t.completedLoops = 0;
			t.isComplete = t.isPlaying = false;
			if (includeDelay) { t.started = false; t.delayElapsed = 0f; }
			if (t.startupDone) t.Goto(0f, 0);
		}

		public static bool IsComplete(this Tween t) { return t.active && t.isComplete; }
	}
}

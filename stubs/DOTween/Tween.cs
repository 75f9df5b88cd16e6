// Stand-in for DG.Tweening.Tween (DOTween): a tween's state; runs on the player loop (TweenManager) until done, then calls onComplete.
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
	/// <summary>
	/// This stub has only onComplete and onWaypointChange as callbacks and no per-tween timeScale,
	/// while DOTween's Tween also offers onStart, onUpdate, onStepComplete and onKill.
	/// </summary>
	public abstract class Tween
	{
		public TweenCallback onComplete;
		public TweenCallback<int> onWaypointChange;
		public object target;

		internal float duration, delay, delayElapsed, position;
		internal int loops = 1, completedLoops;
		internal LoopType loopType;
		internal Ease easeType = Ease.OutQuad;
		internal bool isRelative, isFrom, isSpeedBased, isIndependentUpdate, rawApply, autoKill = true;
		internal bool active = true, isPlaying = true, isComplete, started, startupDone;
		internal Action startup;
		internal Action<float> apply;

		internal Tween() { TweenManager.Add(this); }

		internal void Startup()
		{
			if (startupDone) return;
			startupDone = true;
			if (startup != null) startup();
		}

		// applies the value at position pos of loop number loop (Yoyo plays odd loops backwards)
		internal void Goto(float pos, int loop)
		{
			float f = duration > 0f ? pos / duration : 1f;
			if (loopType == LoopType.Yoyo && loop % 2 == 1) f = 1f - f;
			apply(rawApply ? f : EaseManager.Evaluate(easeType, f));
		}

		internal void Update(float dt)
		{
			if (!started)
			{
				delayElapsed += dt;
				if (delayElapsed < delay) return;
				dt = delayElapsed - delay;
				started = true;
				Startup();
			}
			position += dt;
			while (position >= duration)
			{
				if (loops >= 0 && completedLoops + 1 >= loops)
				{
					position = duration;
					Goto(duration, completedLoops++);
					Finish();
					return;
				}
				completedLoops++;
				position -= duration;
				if (duration <= 0f) break;
			}
			Goto(position, completedLoops);
		}

		internal void Finish()
		{
			isComplete = true;
			isPlaying = false;
			if (onComplete != null) onComplete();
			if (autoKill) DoKill();
		}

		internal void DoKill()
		{
			active = false;
			isPlaying = false;
			TweenManager.Remove(this);
		}
	}
}

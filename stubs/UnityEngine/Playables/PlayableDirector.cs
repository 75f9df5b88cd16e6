// Stand-in for UnityEngine.Playables.PlayableDirector (Unity engine): plays its timeline for its duration (no timeline data is
// shipped: zero seconds unless set), then raises stopped.
using System;
namespace UnityEngine.Playables
{
	public enum PlayState { Paused = 0, Playing = 1 }

	public class PlayableDirector : Behaviour
	{
		float m_Start;
		public event Action<PlayableDirector> played, stopped;
		public bool playOnAwake { get; set; } = true;
		public double duration { get; set; }
		public PlayState state { get; private set; }
		public double time { get { return state == PlayState.Playing ? Time.time - m_Start : 0.0; } set { m_Start = Time.time - (float)value; } }
		public void Play()
		{
			if (state == PlayState.Playing) return;
			state = PlayState.Playing; m_Start = Time.time;
			EnginePlayer.OnFrame += Tick;
			played?.Invoke(this);
		}
		public void Stop()
		{
			if (state != PlayState.Playing) return;
			state = PlayState.Paused;
			EnginePlayer.OnFrame -= Tick;
			stopped?.Invoke(this);
		}
		void Tick()
		{
			if (this == null) { EnginePlayer.OnFrame -= Tick; return; }
			if (time >= duration) Stop();
		}
	}
}

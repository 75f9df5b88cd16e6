// Stand-in for UnityEngine.Video.VideoPlayer (Unity engine): plays silently for its clip's length (no decoder: a url plays
// for zero seconds), then raises loopPointReached and stops unless looping.
using System;
namespace UnityEngine.Video
{
	public enum VideoSource { VideoClip = 0, Url = 1 }

	public sealed class VideoPlayer : Behaviour
	{
		bool m_Playing;
		float m_Start;
		public delegate void EventHandler(VideoPlayer source);
		public event EventHandler loopPointReached;
		public VideoSource source { get; set; }
		public VideoClip clip { get; set; }
		public string url { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool isLooping { get; set; }
		public double length => source == VideoSource.VideoClip && clip != null ? clip.length : 0.0;
		public double time => m_Playing ? Time.unscaledTime - m_Start : 0.0;
		public bool isPlaying => m_Playing;
		public void Play()
		{
			if (m_Playing) return;
			m_Playing = true; m_Start = Time.unscaledTime;
			EnginePlayer.OnFrame += Tick;
		}
		public void Stop() { if (m_Playing) { m_Playing = false; EnginePlayer.OnFrame -= Tick; } }
		void Tick()
		{
			if (this == null) { EnginePlayer.OnFrame -= Tick; return; }
			if (time < length) return;
			if (isLooping) m_Start = Time.unscaledTime; else Stop();
			loopPointReached?.Invoke(this);
		}
	}
}

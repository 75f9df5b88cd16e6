// Stand-in for UnityEngine.AudioSource (Unity engine): plays silently; isPlaying stays true until the clip's length has passed (or forever when looping).
using System.Collections.Generic;
namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		bool m_Playing, m_Paused;
		float m_Start, m_Offset;
		readonly List<float> m_OneShotEnds = new List<float>();
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float spatialBlend { get; set; }
		float Length => clip != null ? clip.length : 0f;
		float Now => Time.unscaledTime;
		float Elapsed => m_Offset + (m_Paused ? 0f : (Now - m_Start) * Mathf.Abs(pitch));
		public float time
		{
			get { if (!isPlaying && !m_Paused) return 0f; float e = Elapsed; return loop && Length > 0f ? e % Length : Mathf.Min(e, Length); }
			set { m_Offset = value; m_Start = Now; }
		}
		public bool isPlaying
		{
			get
			{
				if (m_Playing && !m_Paused && !loop && Elapsed >= Length) m_Playing = false;
				m_OneShotEnds.RemoveAll(t => t <= Now);
				return (m_Playing && !m_Paused) || m_OneShotEnds.Count > 0;
			}
		}
		public void Play() { m_Playing = true; m_Paused = false; m_Offset = 0f; m_Start = Now; }
		public void Stop() { m_Playing = m_Paused = false; m_Offset = 0f; m_OneShotEnds.Clear(); }
		public void Pause() { if (m_Playing && !m_Paused) { m_Offset = Elapsed; m_Paused = true; } }
		public void UnPause() { if (m_Paused) { m_Paused = false; m_Start = Now; } }
		public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
		public void PlayOneShot(AudioClip c, float volumeScale) { if (c != null) m_OneShotEnds.Add(Now + c.length); }
	}
}

// Stand-in for UnityEngine.AudioSource (Unity engine): plays silently; isPlaying stays true until the clip's length has passed (or forever when looping).
using System.Collections.Generic;
namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		bool m_Playing, m_Paused;
		float m_Start, m_Offset;
		readonly List<float> m_OneShotEnds = new List<float>();
		[SerializeField] AudioClip m_Clip;
		[SerializeField] float m_Volume = 1f, m_Pitch = 1f;
		[SerializeField] bool m_Loop, m_Mute, m_PlayOnAwake = true;
		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool mute { get { return m_Mute; } set { m_Mute = value; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
		float Length => clip != null ? clip.length : 0f;
		float Now => Time.unscaledTime;
		float Elapsed => m_Offset + (m_Paused ? 0f : (Now - m_Start) * Mathf.Abs(pitch));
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
		/// <summary>
		/// volumeScale is ignored here, while Unity scales the one-shot's volume by it; only the
		/// clip's end time is kept, so isPlaying stays true until then.
		/// </summary>
		public void PlayOneShot(AudioClip c, float volumeScale) { if (c != null) m_OneShotEnds.Add(Now + c.length); }
	}
}

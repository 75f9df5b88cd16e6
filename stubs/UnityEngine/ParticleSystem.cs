// Stand-in for UnityEngine.ParticleSystem (Unity engine): plays for its duration (or until stopped when looping); emits nothing.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public struct EmissionModule
		{
			internal ParticleSystem m_System;
			public float rateOverTimeMultiplier { get { return m_System.m_RateOverTime; } set { m_System.m_RateOverTime = value; } }
			public float rateOverDistanceMultiplier { get { return m_System.m_RateOverDistance; } set { m_System.m_RateOverDistance = value; } }
		}
		internal float m_Duration = 5f, m_RateOverTime = 10f, m_RateOverDistance;
		internal bool m_Loop = true;
		bool m_Playing, m_Paused;
		float m_Start, m_Elapsed;
		public EmissionModule emission => new EmissionModule { m_System = this };
		public float time => m_Paused || !m_Playing ? m_Elapsed : m_Elapsed + Time.time - m_Start;
		/// <summary>
		/// A non-looping system stops itself here, on read, once its duration has passed; Unity
		/// keeps isPlaying true while emitted particles still live.
		/// </summary>
		public bool isPlaying { get { if (m_Playing && !m_Paused && !m_Loop && time >= m_Duration) { m_Playing = false; m_Elapsed = 0f; } return m_Playing && !m_Paused; } }
		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			if (!isPlaying) { if (!m_Paused) m_Elapsed = 0f; m_Start = Time.time; m_Playing = true; m_Paused = false; }
			if (withChildren) foreach (ParticleSystem c in GetComponentsInChildren<ParticleSystem>()) if (c != this) c.Play(false);
		}
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren)
		{
			m_Playing = m_Paused = false; m_Elapsed = 0f;
			if (withChildren) foreach (ParticleSystem c in GetComponentsInChildren<ParticleSystem>()) if (c != this) c.Stop(false);
		}
	}
}

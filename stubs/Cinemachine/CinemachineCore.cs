// Stand-in for Cinemachine.CinemachineCore (Cinemachine package): the list of active brains.
using System.Collections.Generic;

namespace Cinemachine
{
	public sealed class CinemachineCore
	{
		/// <summary>
		/// Body only; Cinemachine's Stage also has Aim, Noise, Finalize.
		/// </summary>
		public enum Stage { Body }

		private static CinemachineCore s_Instance;
		public static CinemachineCore Instance { get { if (s_Instance == null) s_Instance = new CinemachineCore(); return s_Instance; } }

		internal readonly List<CinemachineBrain> m_ActiveBrains = new List<CinemachineBrain>();
		public int BrainCount { get { return m_ActiveBrains.Count; } }
		public CinemachineBrain GetActiveBrain(int index) { return m_ActiveBrains[index]; }
	}
}

// Stand-in for Cinemachine.CinemachineTargetGroup (Cinemachine package): the group's targets, state only.
using UnityEngine;

namespace Cinemachine
{
	public class CinemachineTargetGroup : MonoBehaviour
	{
		[System.Serializable]
		public struct Target { public Transform target; public float weight; public float radius; }
		public Target[] m_Targets = new Target[0];
	}
}

// Stand-in for Cinemachine.CinemachineBrain (Cinemachine package): registers with CinemachineCore while enabled; no blending is computed.
using UnityEngine;

namespace Cinemachine
{
	public class CinemachineBrain : MonoBehaviour
	{
		public CinemachineBlendDefinition m_DefaultBlend = new CinemachineBlendDefinition(CinemachineBlendDefinition.Style.EaseInOut, 2f);
		public Camera OutputCamera { get { return GetComponent<Camera>(); } }
		public bool IsBlending { get { return false; } }

		private void OnEnable() { CinemachineCore.Instance.m_ActiveBrains.Insert(0, this); }
		private void OnDisable() { CinemachineCore.Instance.m_ActiveBrains.Remove(this); }
	}
}

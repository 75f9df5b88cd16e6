// Stand-in for Cinemachine.CinemachineVirtualCamera (Cinemachine package): finds its pipeline stages among its components.
using UnityEngine;

namespace Cinemachine
{
	public class CinemachineVirtualCamera : MonoBehaviour
	{
		public CinemachineComponentBase GetCinemachineComponent(CinemachineCore.Stage stage)
		{
			foreach (CinemachineComponentBase c in GetComponentsInChildren<CinemachineComponentBase>(true))
			{
				if (c.Stage == stage) return c;
			}
			return null;
		}
	}
}

// Stand-in for Cinemachine.CinemachineComponentBase (Cinemachine package): a virtual camera's pipeline stage.
using UnityEngine;

namespace Cinemachine
{
	public abstract class CinemachineComponentBase : MonoBehaviour
	{
		public abstract CinemachineCore.Stage Stage { get; }
	}
}

// Stand-in for Cinemachine.CinemachineFramingTransposer (Cinemachine package): body stage, state only.
namespace Cinemachine
{
	public class CinemachineFramingTransposer : CinemachineComponentBase
	{
		public float m_CameraDistance = 10f;
		public override CinemachineCore.Stage Stage { get { return CinemachineCore.Stage.Body; } }
	}
}

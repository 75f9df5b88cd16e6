// Stand-in for Cinemachine.CinemachineBlendDefinition (Cinemachine package): blend style and time.
namespace Cinemachine
{
	[System.Serializable]
	public struct CinemachineBlendDefinition
	{
		public enum Style { Cut, EaseInOut }
		public Style m_Style;
		public float m_Time;
		public CinemachineBlendDefinition(Style style, float time) { m_Style = style; m_Time = time; }
	}
}

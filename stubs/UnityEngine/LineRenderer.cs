// Stand-in for UnityEngine.LineRenderer (Unity engine): keeps its points; draws nothing.
using System;
namespace UnityEngine
{
	public sealed class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[0];
		public int positionCount { get { return m_Positions.Length; } set { Array.Resize(ref m_Positions, value); } }
		public void SetPositions(Vector3[] p) { Array.Copy(p, m_Positions, Math.Min(p.Length, m_Positions.Length)); }
	}
}

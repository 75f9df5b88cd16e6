// Stand-in for UnityEngine.RectTransform (Unity engine): UI rectangle laid out from anchors, pivot and size like Unity.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }
		Vector2 m_AnchoredPosition, m_SizeDelta = new Vector2(100f, 100f), m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f), m_Pivot = new Vector2(0.5f, 0.5f);
		float m_Z;

		Rect ParentRect { get { return m_Parent is RectTransform p ? p.rect : new Rect(0, 0, 0, 0); } }
		// localPosition follows from the anchored position, measured from the pivot's point between the anchors in the parent's rect
		internal override Vector3 LocalPos
		{
			get { Vector2 p = AnchorRef + m_AnchoredPosition; return new Vector3(p.x, p.y, m_Z); }
			set { m_AnchoredPosition = new Vector2(value.x, value.y) - AnchorRef; m_Z = value.z; }
		}
		Vector2 AnchorRef
		{
			get
			{
				Rect r = ParentRect;
				Vector2 a = m_AnchorMin + Vector2.Scale(m_AnchorMax - m_AnchorMin, m_Pivot);
				return new Vector2(r.xMin + r.width * a.x, r.yMin + r.height * a.y);
			}
		}
		internal override void CopyLocal(Transform t)
		{
			base.CopyLocal(t);
			if (t is RectTransform r) { m_AnchoredPosition = r.m_AnchoredPosition; m_SizeDelta = r.m_SizeDelta; m_AnchorMin = r.m_AnchorMin; m_AnchorMax = r.m_AnchorMax; m_Pivot = r.m_Pivot; m_Z = r.m_Z; }
		}

		public Vector2 anchoredPosition { get { return m_AnchoredPosition; } set { m_AnchoredPosition = value; } }
		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
		public Rect rect
		{
			get
			{
				Rect p = ParentRect;
				Vector2 size = m_SizeDelta + Vector2.Scale(new Vector2(p.width, p.height), m_AnchorMax - m_AnchorMin);
				return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
			}
		}
		public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
		{
			int axis = edge == Edge.Top || edge == Edge.Bottom ? 1 : 0;
			bool end = edge == Edge.Top || edge == Edge.Right;
			m_AnchorMin[axis] = m_AnchorMax[axis] = end ? 1f : 0f;
			m_SizeDelta[axis] = size;
			m_AnchoredPosition[axis] = end ? -inset - size * (1f - m_Pivot[axis]) : inset + size * m_Pivot[axis];
		}
	}
}

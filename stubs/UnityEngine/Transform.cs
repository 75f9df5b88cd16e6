// Stand-in for UnityEngine.Transform (Unity engine): hierarchy and real local/world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
	public enum Space { World = 0, Self = 1 }

	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		Vector3 m_LocalPosition, m_LocalScale = Vector3.one;
		Quaternion m_LocalRotation = Quaternion.identity;
		protected internal Transform() { }

		internal virtual Vector3 LocalPos { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		internal void CopyFrom(Transform t) { m_Parent = t.m_Parent; m_Children.AddRange(t.m_Children); foreach (Transform c in m_Children) c.m_Parent = this; CopyLocal(t); }
		internal virtual void CopyLocal(Transform t) { LocalPos = t.LocalPos; m_LocalRotation = t.m_LocalRotation; m_LocalScale = t.m_LocalScale; }

		public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
		public int childCount { get { return m_Children.Count; } }
		public Transform GetChild(int index) { return m_Children[index]; }
		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, m_Parent)) return;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			bool wasActive = gameObject.activeInHierarchy;
			SceneManagement.SceneData scene = root.gameObject.m_Scene;
			if (m_Parent != null) m_Parent.m_Children.Remove(this); else EnginePlayer.RemoveRoot(gameObject);
			m_Parent = p;
			if (p != null) p.m_Children.Add(this); else EnginePlayer.AddRoot(gameObject, scene);
			if (worldPositionStays)
			{
				rotation = wr; position = wp;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				m_LocalScale = new Vector3(ps.x == 0 ? 0 : ws.x / ps.x, ps.y == 0 ? 0 : ws.y / ps.y, ps.z == 0 ? 0 : ws.z / ps.z);
			}
			if (wasActive != gameObject.activeInHierarchy) EnginePlayer.Refresh(gameObject);
		}
		public int GetSiblingIndex() { return m_Parent != null ? m_Parent.m_Children.IndexOf(this) : gameObject.m_Scene == null ? 0 : gameObject.m_Scene.roots.IndexOf(gameObject); }
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				t = t.m_Children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public Vector3 localPosition { get { return LocalPos; } set { LocalPos = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }
		public Vector3 position
		{
			get { return m_Parent == null ? LocalPos : m_Parent.TransformPoint(LocalPos); }
			set { LocalPos = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Matrix4x4 localToWorldMatrix { get { return Matrix4x4.TRS(position, rotation, lossyScale); } }

		public Vector3 TransformPoint(Vector3 p) { for (Transform t = this; t != null; t = t.m_Parent) p = t.m_LocalRotation * Vector3.Scale(t.m_LocalScale, p) + t.LocalPos; return p; }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (m_Parent != null) p = m_Parent.InverseTransformPoint(p);
			p = Quaternion.Inverse(m_LocalRotation) * (p - LocalPos);
			return new Vector3(m_LocalScale.x == 0 ? 0 : p.x / m_LocalScale.x, m_LocalScale.y == 0 ? 0 : p.y / m_LocalScale.y, m_LocalScale.z == 0 ? 0 : p.z / m_LocalScale.z);
		}
		public void LookAt(Vector3 worldPosition) { Vector3 d = worldPosition - position; if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, Vector3.up); }
		public void Translate(Vector3 translation, Space relativeTo = Space.Self) { position += relativeTo == Space.Self ? rotation * translation : translation; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
	}
}

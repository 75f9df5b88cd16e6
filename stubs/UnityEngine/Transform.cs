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
		public bool hasChanged { get; set; }
		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }
		public bool IsChildOf(Transform parent) { for (Transform t = this; t != null; t = t.m_Parent) if (t == parent) return true; return false; }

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
		public void DetachChildren() { foreach (Transform c in m_Children.ToArray()) c.SetParent(null); }
		public int GetSiblingIndex() { return m_Parent != null ? m_Parent.m_Children.IndexOf(this) : EnginePlayer.Siblings(this).IndexOf(gameObject); }
		public void SetSiblingIndex(int index)
		{
			if (m_Parent == null) { List<GameObject> roots = EnginePlayer.Siblings(this); roots.Remove(gameObject); roots.Insert(Mathf.Clamp(index, 0, roots.Count), gameObject); return; }
			m_Parent.m_Children.Remove(this);
			m_Parent.m_Children.Insert(Mathf.Clamp(index, 0, m_Parent.m_Children.Count), this);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				Transform found = null;
				foreach (Transform c in t.m_Children) if (c.name == part) { found = c; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}
		public Transform FindChild(string n) { return Find(n); }

		public Vector3 localPosition { get { return LocalPos; } set { LocalPos = value; hasChanged = true; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; hasChanged = true; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; hasChanged = true; } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 position
		{
			get { return m_Parent == null ? LocalPos : m_Parent.TransformPoint(LocalPos); }
			set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }
		public void SetPositionAndRotation(Vector3 p, Quaternion r) { rotation = r; position = p; }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
		public Matrix4x4 localToWorldMatrix { get { return Matrix4x4.TRS(position, rotation, lossyScale); } }
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 TransformPoint(Vector3 p) { for (Transform t = this; t != null; t = t.m_Parent) p = t.m_LocalRotation * Vector3.Scale(t.m_LocalScale, p) + t.LocalPos; return p; }
		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (m_Parent != null) p = m_Parent.InverseTransformPoint(p);
			p = Quaternion.Inverse(m_LocalRotation) * (p - LocalPos);
			return new Vector3(m_LocalScale.x == 0 ? 0 : p.x / m_LocalScale.x, m_LocalScale.y == 0 ? 0 : p.y / m_LocalScale.y, m_LocalScale.z == 0 ? 0 : p.z / m_LocalScale.z);
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		public Vector3 TransformVector(Vector3 v) { return TransformPoint(v) - TransformPoint(Vector3.zero); }
		public Vector3 InverseTransformVector(Vector3 v) { return InverseTransformPoint(v) - InverseTransformPoint(Vector3.zero); }

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) { Vector3 d = worldPosition - position; if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp); }
		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotation = m_LocalRotation * q; else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) { Rotate(new Vector3(x, y, z), relativeTo); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
		{
			if (relativeTo == Space.Self) localRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis); else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void Translate(Vector3 translation, Space relativeTo = Space.Self) { position += relativeTo == Space.Self ? TransformDirection(translation) : translation; }
		public void Translate(float x, float y, float z, Space relativeTo = Space.Self) { Translate(new Vector3(x, y, z), relativeTo); }
	}
}

// Stand-in for UnityEngine.GameObject (Unity engine): components, activation, tags, layers, lookups by name and tag.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal SceneData m_Scene;
		Transform m_Transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true, typeof(Transform)) { }
		public GameObject(string name, params Type[] components) : this(name, true, components.Any(t => typeof(RectTransform).IsAssignableFrom(t)) ? typeof(RectTransform) : typeof(Transform))
		{
			foreach (Type t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}
		internal GameObject(string name, bool inScene, Type transformType)
		{
			this.name = name;
			m_Transform = (Transform)Activator.CreateInstance(transformType, true);
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (inScene) EnginePlayer.AddRoot(this, SceneManager.s_Active);
		}
		internal void SetTransform(Transform t) { m_Components[0] = m_Transform = t; t.m_GameObject = this; }

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool isStatic { get; set; }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get { Transform p = m_Transform.parent; return m_ActiveSelf && !m_Destroyed && (p != null ? p.gameObject.activeInHierarchy : m_Scene != null); }
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public Scene scene { get { SceneData s = m_Transform.root.gameObject.m_Scene; return new Scene(s == null ? 0 : s.handle); } }
		public bool CompareTag(string tag) { return this.tag == tag; }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			EnginePlayer.Refresh(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform)) { RectTransform r = new RectTransform(); r.CopyFrom(m_Transform); if (r.m_Parent != null) r.m_Parent.m_Children[r.m_Parent.m_Children.IndexOf(m_Transform)] = r; m_Transform.m_Destroyed = true; SetTransform(r); return r; }
				return null;
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (t != null && GetComponent(t) == null) AddComponent(t);
			EnginePlayer.Refresh(this, c);
			return c;
		}

		internal IEnumerable<Component> Live(Type type) { return m_Components.Where(c => !c.m_Destroyed && type.IsInstanceOfType(c)); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return Live(type).FirstOrDefault(); }
		public Component GetComponent(string type) { return m_Components.FirstOrDefault(c => !c.m_Destroyed && (c.GetType().Name == type || c.GetType().FullName == type)); }
		public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
		public T[] GetComponents<T>() { return Live(typeof(T)).Cast<T>().ToArray(); }
		public Component[] GetComponents(Type type) { return Live(type).ToArray(); }
		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(Live(typeof(T)).Cast<T>()); }

		internal IEnumerable<GameObject> Tree(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (Transform c in m_Transform.m_Children.ToArray())
				foreach (GameObject g in c.gameObject.Tree(includeInactive)) yield return g;
		}
		internal IEnumerable<GameObject> Tree() { return Tree(true); }
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive) { return Tree(includeInactive).SelectMany(g => g.Live(type)).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Tree(includeInactive).SelectMany(g => g.Live(typeof(T))).Cast<T>().ToArray(); }
		public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren<T>(false, results); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Tree(includeInactive).SelectMany(g => g.Live(type)).ToArray(); }

		IEnumerable<GameObject> Parents(bool includeInactive)
		{
			for (Transform t = m_Transform; t != null; t = t.parent)
				if (includeInactive || t.gameObject.activeInHierarchy) yield return t.gameObject;
		}
		public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }
		public T GetComponentInParent<T>(bool includeInactive) { return (T)(object)GetComponentInParent(typeof(T), includeInactive); }
		public Component GetComponentInParent(Type type, bool includeInactive = false) { return Parents(includeInactive).SelectMany(g => g.Live(type)).FirstOrDefault(); }
		public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
		public T[] GetComponentsInParent<T>(bool includeInactive) { return Parents(includeInactive).SelectMany(g => g.Live(typeof(T))).Cast<T>().ToArray(); }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in m_Components.ToArray())
				if (c is MonoBehaviour mb && !c.m_Destroyed) received |= EnginePlayer.Send(mb, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			foreach (GameObject g in Tree(true).ToArray()) g.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}

		public static GameObject Find(string name) { return EnginePlayer.FindGameObject(name); }
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return EnginePlayer.AllGameObjects(false).Where(g => g.tag == tag).ToArray(); }
	}
}

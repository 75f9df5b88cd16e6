// Stand-in for UnityEngine.GameObject (Unity engine): components, activation, tags, layers, lookups by name and tag.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal SceneData m_Scene;
		Transform m_Transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true, typeof(Transform)) { }
		internal GameObject(string name, bool inScene, Type transformType)
		{
			this.name = name;
			m_Transform = (Transform)Activator.CreateInstance(transformType, true);
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (inScene) EnginePlayer.AddRoot(this, SceneManager.s_Active);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is kept here, while Unity accepts only layers 0 to 31 and logs an error for
		/// others.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get { Transform p = m_Transform.parent; return m_ActiveSelf && !m_Destroyed && (p != null ? p.gameObject.activeInHierarchy : m_Scene != null); }
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			EnginePlayer.Refresh(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(RectTransform))
			{
				if (m_Transform is RectTransform) return null;
				RectTransform r = new RectTransform();
				r.CopyFrom(m_Transform);
				if (r.m_Parent != null) r.m_Parent.m_Children[r.m_Parent.m_Children.IndexOf(m_Transform)] = r;
				m_Transform.m_Destroyed = true;
				m_Components[0] = m_Transform = r;
				r.m_GameObject = this;
				return r;
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(rc.m_Type) == null) AddComponent(rc.m_Type);
			EnginePlayer.Refresh(this, c);
			return c;
		}

		internal IEnumerable<Component> Live(Type type) { return m_Components.Where(c => !c.m_Destroyed && type.IsInstanceOfType(c)); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return Live(type).FirstOrDefault(); }
		public T[] GetComponents<T>() { return Live(typeof(T)).Cast<T>().ToArray(); }

		internal IEnumerable<GameObject> Tree(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (Transform c in m_Transform.m_Children.ToArray())
				foreach (GameObject g in c.gameObject.Tree(includeInactive)) yield return g;
		}
		public T GetComponentInChildren<T>(bool includeInactive = false) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component GetComponentInChildren(Type type, bool includeInactive = false) { return Tree(includeInactive).SelectMany(g => g.Live(type)).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Tree(includeInactive).SelectMany(g => g.Live(typeof(T))).Cast<T>().ToArray(); }
		public T GetComponentInParent<T>()
		{
			for (Transform t = m_Transform; t != null; t = t.parent)
				if (t.gameObject.activeInHierarchy && t.gameObject.Live(typeof(T)).FirstOrDefault() is T c) return c;
			return default;
		}

		public void SendMessage(string methodName, object value = null)
		{
			bool received = false;
			foreach (Component c in m_Components.ToArray())
				if (c is MonoBehaviour mb && !c.m_Destroyed) received |= EnginePlayer.Send(mb, methodName, value);
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name) { return EnginePlayer.FindGameObject(name); }
		/// <summary>
		/// A tag that is not defined just gives null here, while Unity throws an exception.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { return EnginePlayer.AllGameObjects().FirstOrDefault(g => g.tag == tag); }
	}
}

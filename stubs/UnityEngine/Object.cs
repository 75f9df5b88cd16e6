// Stand-in for UnityEngine.Object (Unity engine): identity, "== null" once destroyed, Instantiate, Destroy, Find.
using System;
using System.Linq;
namespace UnityEngine
{
	public class Object
	{
		static int s_NextId;
		int m_InstanceID;
		internal bool m_Destroyed;
		string m_Name = "";

		public virtual string name { get { return m_Name; } set { m_Name = value; } }
		internal Object ShallowCopy() { Object o = (Object)MemberwiseClone(); o.m_InstanceID = 0; return o; }
		public int GetInstanceID() { if (m_InstanceID == 0) m_InstanceID = ++s_NextId; return m_InstanceID; }
		public override int GetHashCode() { return GetInstanceID(); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && !this; }
		public override string ToString() { return (this ? name : "null") + " (" + GetType().FullName + ")"; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.m_Destroyed, bn = (object)b == null || b.m_Destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return (object)o != null && !o.m_Destroyed; }

		public static T Instantiate<T>(T original) where T : Object { return (T)EnginePlayer.Clone(original, null, null, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)EnginePlayer.Clone(original, parent, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)EnginePlayer.Clone(original, null, position, rotation); }

		public static void Destroy(Object obj) { if (obj) EnginePlayer.ScheduleDestroy(obj); }
		public static void DontDestroyOnLoad(Object target) { EnginePlayer.DontDestroyOnLoad(target); }

		public static T FindObjectOfType<T>() where T : Object { return (T)EnginePlayer.FindObjects(typeof(T), false).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return EnginePlayer.FindObjects(typeof(T), false).Cast<T>().ToArray(); }
	}
}

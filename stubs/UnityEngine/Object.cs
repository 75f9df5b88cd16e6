// Stand-in for UnityEngine.Object (Unity engine): identity, "== null" once destroyed, Instantiate, Destroy, Find.
using System;
using System.Collections.Generic;
using System.Linq;
namespace UnityEngine
{
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

	public class Object
	{
		static int s_NextId;
		int m_InstanceID;
		internal bool m_Destroyed;
		string m_Name = "";

		public virtual string name { get { return m_Name; } set { m_Name = value; } }
		public HideFlags hideFlags { get; set; }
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

		public static Object Instantiate(Object original) { return EnginePlayer.Clone(original, null, false, null, null); }
		public static Object Instantiate(Object original, Transform parent) { return EnginePlayer.Clone(original, parent, false, null, null); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return EnginePlayer.Clone(original, parent, instantiateInWorldSpace, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return EnginePlayer.Clone(original, null, false, position, rotation); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return EnginePlayer.Clone(original, parent, false, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (obj) EnginePlayer.ScheduleDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (obj) EnginePlayer.DestroyNow(obj); }
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyImmediate(obj); }
		public static void DontDestroyOnLoad(Object target) { EnginePlayer.DontDestroyOnLoad(target); }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T FindObjectOfType<T>(bool includeInactive) where T : Object { return (T)FindObjectOfType(typeof(T), includeInactive); }
		public static Object FindObjectOfType(Type type) { return FindObjectOfType(type, false); }
		public static Object FindObjectOfType(Type type, bool includeInactive) { return EnginePlayer.FindObjects(type, includeInactive).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType<T>(false); }
		public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object { return EnginePlayer.FindObjects(typeof(T), includeInactive).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type) { return EnginePlayer.FindObjects(type, false).ToArray(); }
	}
}

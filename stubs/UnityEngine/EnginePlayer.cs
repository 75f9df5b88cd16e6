// Stand-in for Unity's player loop (Unity engine): runs frames (Awake, OnEnable, Start, FixedUpdate, Update, coroutines,
// Invoke timers, LateUpdate, end of frame, Destroy), clones and destroys objects, keeps scene roots. Used by the start
// program and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;
namespace UnityEngine
{
	public static class EnginePlayer
	{
		public const float FrameTime = 1f / 60f;
		public static event Action OnFrame;
		public static bool QuitRequested { get; set; }
		static string s_DataPath, s_PersistentDataPath;
		public static string DataPath { get { return s_DataPath ??= FindDataPath(); } set { s_DataPath = value; Resources.ClearCache(); } }
		public static string PersistentDataPath
		{
			get { if (s_PersistentDataPath == null) Directory.CreateDirectory(s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "unity-persistent")); return s_PersistentDataPath; }
			set { s_PersistentDataPath = value; }
		}

		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Object> s_ToDestroy = new List<Object>();
		internal static readonly List<AsyncOperation> s_Completing = new List<AsyncOperation>();
		static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
		static int s_Phase;
		static bool s_QuitSent;

		static string FindDataPath()
		{
			for (DirectoryInfo d = new DirectoryInfo(Directory.GetCurrentDirectory()); d != null; d = d.Parent)
				if (Directory.Exists(Path.Combine(d.FullName, "001_Assets", "src", "Assets"))) return Path.Combine(d.FullName, "001_Assets", "src", "Assets");
			return Path.Combine(Directory.GetCurrentDirectory(), "Assets");
		}

		public static void RunFrames(int n) { for (int i = 0; i < n && !QuitRequested; i++) Step(); }

		public static void Step()
		{
			ScriptedInput.BeginFrame(Time.s_FrameCount);
			Time.s_UnscaledDeltaTime = FrameTime;
			Time.s_DeltaTime = FrameTime * Time.timeScale;
			foreach (AsyncOperation op in s_Completing.ToArray()) { s_Completing.Remove(op); op.m_Done = true; }
			SceneManager.Process();
			Time.s_InFixed = true;
			while (Time.fixedDeltaTime > 0f && Time.s_FixedTime <= Time.s_Time)
			{
				Broadcast("FixedUpdate");
				Time.s_FixedTime += Time.fixedDeltaTime;
			}
			Time.s_InFixed = false;
			s_Phase++;
			foreach (MonoBehaviour b in s_Behaviours.ToArray())
				if (b.m_Live && !b.m_Started && !b.m_Destroyed)
				{
					b.m_Started = true;
					if (Message(b, "Start") is IEnumerator e) b.StartCoroutine(e);
				}
			if (Time.s_FrameCount == 0) foreach (MonoBehaviour b in s_Behaviours.ToArray()) if (b.m_Live) Send(b, "OnApplicationFocus", true);
			Broadcast("Update");
			OnFrame?.Invoke();
			RunCoroutines(false);
			FlushDestroy();
			Broadcast("LateUpdate");
			FlushDestroy();
			RunCoroutines(true);
			FlushDestroy();
			if (QuitRequested && !s_QuitSent)
			{
				s_QuitSent = true;
				foreach (MonoBehaviour b in s_Behaviours.ToArray()) if (b.m_Live) Message(b, "OnApplicationQuit");
			}
			Time.s_Time += Time.s_DeltaTime;
			Time.s_UnscaledTime += FrameTime;
			Time.s_FrameCount++;
		}

		public static void Reset()
		{
			foreach (SceneData s in SceneManager.s_Scenes.ToArray()) foreach (GameObject go in s.roots.ToArray()) DestroyNow(go);
			s_Behaviours.Clear(); s_ToDestroy.Clear(); s_Completing.Clear();
			SceneManager.Init();
			Resources.ClearCache();
			Time.Reset();
			QuitRequested = s_QuitSent = false;
		}

		static void Broadcast(string message)
		{
			s_Phase++;
			foreach (MonoBehaviour b in s_Behaviours.ToArray()) if (b.m_Live && b.m_Started && !b.m_Destroyed) Message(b, message);
		}

		// after Update, or at the end of the frame
		static void RunCoroutines(bool endOfFrame)
		{
			s_Phase++;
			foreach (MonoBehaviour b in s_Behaviours.ToArray())
				foreach (Coroutine c in b.m_Coroutines.ToArray())
				{
					if (c.m_Done || b.m_Destroyed) continue;
					object w = c.m_Wait;
					bool ready = endOfFrame ? w is WaitForEndOfFrame && s_Phase > c.m_WaitPhase
						: w is WaitForEndOfFrame ? false
						: w is WaitForSeconds ? Time.s_Time >= c.m_ResumeTime && Time.s_FrameCount > c.m_WaitFrame
						: w is Coroutine co ? co.m_Done
						: w is AsyncOperation op ? op.isDone
						: Time.s_FrameCount > c.m_WaitFrame;
					if (ready) Advance(c);
				}
		}

		internal static void Advance(Coroutine c)
		{
			while (!c.m_Done)
			{
				IEnumerator top = c.m_Stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); c.Stop(); return; }
				if (c.m_Done) return;
				if (!moved) { c.m_Stack.Pop(); if (c.m_Stack.Count == 0) { c.Stop(); return; } continue; }
				object cur = top.Current;
				if (cur is IEnumerator nested) { c.m_Stack.Push(nested); continue; }
				c.m_Wait = cur; c.m_WaitFrame = Time.s_FrameCount; c.m_WaitPhase = s_Phase;
				if (cur is WaitForSeconds ws) c.m_ResumeTime = Time.s_Time + ws.m_Seconds;
				return;
			}
		}

		// --- messages ---
		internal static MethodInfo FindMethod(Type type, string name, int argc)
		{
			if (s_Methods.TryGetValue((type, name, argc), out MethodInfo found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argc && !m.IsGenericMethodDefinition);
			return s_Methods[(type, name, argc)] = found;
		}
		static object Call(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
		}
		internal static object Message(Object target, string name)
		{
			MethodInfo m = FindMethod(target.GetType(), name, 0);
			return m == null ? null : Call(target, m, null);
		}
		internal static bool Send(MonoBehaviour target, string name, object value)
		{
			MethodInfo m = FindMethod(target.GetType(), name, 1);
			if (m != null) { Call(target, m, new[] { value }); return true; }
			m = FindMethod(target.GetType(), name, 0);
			if (m != null) { Call(target, m, null); return true; }
			return false;
		}


		// --- activation: Awake and OnEnable when a component becomes active, OnDisable when it stops being so ---
		internal static void Refresh(GameObject go, Component only = null)
		{
			foreach (GameObject g in only == null ? go.Tree(true).ToArray() : new[] { go })
				foreach (Component c in only == null ? g.m_Components.ToArray() : new[] { only })
				{
					if (!(c is MonoBehaviour b) || b.m_Destroyed) continue;
					if (g.activeInHierarchy && !b.m_Awoken)
					{
						b.m_Awoken = true;
						s_Behaviours.Add(b);
						Message(b, "Awake");
					}
					bool live = b.m_Enabled && g.activeInHierarchy && !b.m_Destroyed;
					if (live && !b.m_Live) { b.m_Live = true; Message(b, "OnEnable"); }
					else if (!live && b.m_Live) { b.m_Live = false; Message(b, "OnDisable"); }
					if (!g.activeInHierarchy) b.StopAllCoroutines();
				}
		}

		// --- scene roots ---
		internal static void AddRoot(GameObject go, SceneData scene) { go.m_Scene = scene; scene?.roots.Add(go); }
		internal static void RemoveRoot(GameObject go) { go.m_Scene?.roots.Remove(go); go.m_Scene = null; }
		internal static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null || go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
			RemoveRoot(go);
			AddRoot(go, SceneManager.s_DontDestroy);
		}
		internal static IEnumerable<GameObject> AllGameObjects(bool includeInactive)
		{
			return SceneManager.s_Scenes.Where(s => s.loaded).SelectMany(s => s.roots.ToArray()).SelectMany(r => r.Tree(includeInactive));
		}
		internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
		{
			if (typeof(GameObject).IsAssignableFrom(type)) return AllGameObjects(includeInactive);
			return AllGameObjects(includeInactive).SelectMany(g => g.Live(type));
		}
		internal static GameObject FindGameObject(string name)
		{
			if (!name.Contains('/')) return AllGameObjects(false).FirstOrDefault(g => g.name == name);
			bool rooted = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject g in AllGameObjects(false))
			{
				if (g.name != parts[0] || rooted && g.transform.parent != null) continue;
				Transform t = parts.Length == 1 ? g.transform : g.transform.Find(parts[1]);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		internal static Type FindType(string name)
		{
			if (s_Types.TryGetValue(name, out Type t)) return t;
			t = Type.GetType(name);
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) t ??= a.GetType(name);
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (t != null) break;
				try { t = a.GetTypes().FirstOrDefault(x => x.Name == name); } catch (ReflectionTypeLoadException) { }
			}
			return s_Types[name] = t;
		}

		// --- destroy ---
		internal static void ScheduleDestroy(Object obj) { s_ToDestroy.Add(obj); }
		static void FlushDestroy()
		{
			Object[] due = s_ToDestroy.ToArray();
			s_ToDestroy.Clear();
			foreach (Object o in due) DestroyNow(o);
		}
		static void Retire(MonoBehaviour b, bool disable)
		{
			if (disable && b.m_Live) { b.m_Live = false; Message(b, "OnDisable"); }
			b.StopAllCoroutines();
			if (!disable && b.m_Awoken) Message(b, "OnDestroy");
		}
		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go)
			{
				GameObject[] tree = go.Tree(true).ToArray();
				foreach (GameObject g in tree) foreach (Component c in g.m_Components.ToArray()) if (c is MonoBehaviour b) Retire(b, true);
				foreach (GameObject g in tree) foreach (Component c in g.m_Components.ToArray()) if (c is MonoBehaviour b) Retire(b, false);
				if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform); else RemoveRoot(go);
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.m_Components) { c.m_Destroyed = true; if (c is MonoBehaviour b) s_Behaviours.Remove(b); }
					g.m_Destroyed = true;
				}
			}
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
			else if (obj is Component comp)
			{
				if (comp is MonoBehaviour b) { Retire(b, true); Retire(b, false); s_Behaviours.Remove(b); }
				comp.m_Destroyed = true;
				comp.gameObject.m_Components.Remove(comp);
			}
			else
			{
				if (obj is ScriptableObject) { Message(obj, "OnDisable"); Message(obj, "OnDestroy"); }
				obj.m_Destroyed = true;
			}
		}

		// --- Instantiate: clones the object tree; serialized fields are copied as Unity does, references inside the tree remapped ---
		internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is ScriptableObject)
			{
				ScriptableObject so = (ScriptableObject)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, so, new Dictionary<Object, Object>(), 0);
				so.name = original.name + "(Clone)";
				Message(so, "Awake"); Message(so, "OnEnable");
				return so;
			}
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) { Object copy = original.ShallowCopy(); copy.name = original.name + "(Clone)"; return copy; }
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CloneTree(src, map);
			foreach (KeyValuePair<Object, Object> p in map.ToArray())
				if (p.Key is Component && !(p.Key is Transform))
				{
					(p.Key as ISerializationCallbackReceiver)?.OnBeforeSerialize();
					CopyFields(p.Key, p.Value, map, 0);
					(p.Value as ISerializationCallbackReceiver)?.OnAfterDeserialize();
				}
			root.name = src.name + "(Clone)";
			Transform rt = root.transform;
			if (parent != null) { rt.m_Parent = parent; parent.m_Children.Add(rt); } else AddRoot(root, SceneManager.s_Active);
			if (position.HasValue) { rt.rotation = rotation.Value; rt.position = position.Value; }
			Refresh(root);
			return map[original];
		}
		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject dst = new GameObject(src.name, false, src.transform.GetType()) { tag = src.tag, layer = src.layer };
			dst.m_ActiveSelf = src.m_ActiveSelf;
			map[src] = dst; map[src.transform] = dst.transform;
			dst.transform.CopyLocal(src.transform);
			foreach (Component c in src.m_Components.Skip(1))
			{
				if (c.m_Destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_GameObject = dst;
				if (n is Behaviour nb) nb.m_Enabled = ((Behaviour)c).m_Enabled;
				dst.m_Components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in src.transform.m_Children)
			{
				GameObject cc = CloneTree(child.gameObject, map);
				cc.transform.m_Parent = dst.transform;
				dst.transform.m_Children.Add(cc.transform);
			}
			return dst;
		}

		static readonly object Skip = new object();
		static readonly Dictionary<Type, FieldInfo[]> s_CloneFields = new Dictionary<Type, FieldInfo[]>();
		static readonly Type[] s_Core = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform), typeof(RectTransform), typeof(GameObject) };
		static FieldInfo[] CloneFields(Type type)
		{
			if (s_CloneFields.TryGetValue(type, out FieldInfo[] fields)) return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && !s_Core.Contains(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute)) && (t.Assembly == typeof(Object).Assembly || JsonUtility.IsSerialized(f))) list.Add(f);
			return s_CloneFields[type] = list.ToArray();
		}
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in CloneFields(src.GetType()))
			{
				object v = CloneValue(f.GetValue(src), map, depth);
				if (v != Skip) f.SetValue(dst, v);
			}
		}
		static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object r) ? r : o;
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (v is Delegate || depth > 10) return Skip;
			if (v is Array a && a.Rank == 1)
			{
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { object e = CloneValue(a.GetValue(i), map, depth + 1); n.SetValue(e == Skip ? a.GetValue(i) : e, i); }
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) { object c = CloneValue(e, map, depth + 1); n.Add(c == Skip ? e : c); }
				return n;
			}
			if (!t.IsDefined(typeof(SerializableAttribute), false) || v is IEnumerable) return Skip;
			object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, copy, map, depth + 1);
			return copy;
		}
	}
}

// Stand-in for UnityEngine.Resources (Unity engine): loads the files below every folder named "Resources" under
// Application.dataPath; paths are relative to such a folder, without extension, any case. What a file loads as:
//  - NAME.txt .xml .json .bytes .dat .csv: a TextAsset;
//  - NAME.prefab.json: a prefab, a template GameObject in no scene (never awake) that Instantiate clones:
//      {"name":"Root", "active":true, "tag":"Untagged", "layer":0,
//       "components":[{"type":"Full.Type.Name", "enabled":true, "fields":{ ...as JsonUtility writes them... }}],
//       "children":[ {same form} ]}
//    A component of type UnityEngine.Transform or UnityEngine.RectTransform sets the object's transform from its public
//    properties ("localPosition", "localScale", "anchoredPosition", "sizeDelta", ...);
//  - NAME.asset.json: a ScriptableObject, {"type":"Full.Type.Name", "fields":{...}}.
// A field that refers to another asset or prefab holds its Resources path; "./Child/Path" ("./" alone: the root) refers to
// an object inside the same prefab. Art (sprites, textures, audio clips, materials, meshes, ...) without a file loads as a
// blank placeholder. Loaded assets are kept: loading the same path again gives the same object.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] s_TextExt = { ".txt", ".xml", ".json", ".bytes", ".dat", ".csv" };
		static readonly string[] s_Art = { "Sprite", "Texture", "AudioClip", "Material", "Mesh", "Shader", "Font", "AnimationClip", "RuntimeAnimatorController", "VideoClip", "PhysicMaterial", "TMP_FontAsset", "TMP_SpriteAsset" };
		static Dictionary<string, List<string>> s_Index;
		static string[] s_Roots;
		static readonly HashSet<string> s_Missed = new HashSet<string>();
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		internal static void ClearCache() { s_Index = null; s_Roots = null; s_Missed.Clear(); s_Cache.Clear(); }
		static string Key(string path) { return path.Replace('\\', '/').Trim('/').ToLowerInvariant(); }
		// the files of a Resources path; the folders are read again once for each path not found (a test may write files later)
		static List<string> Files(string key)
		{
			s_Roots ??= Directory.Exists(EnginePlayer.DataPath) ? Directory.GetDirectories(EnginePlayer.DataPath, "Resources", SearchOption.AllDirectories) : new string[0];
			if (s_Index == null || !s_Index.ContainsKey(key) && s_Missed.Add(key))
			{
				s_Index = new Dictionary<string, List<string>>();
				foreach (string root in s_Roots.Where(Directory.Exists))
					foreach (string f in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
					{
						string rel = Path.GetRelativePath(root, f), k;
						if (rel.EndsWith(".prefab.json", StringComparison.OrdinalIgnoreCase) || rel.EndsWith(".asset.json", StringComparison.OrdinalIgnoreCase)) k = rel.Substring(0, rel.LastIndexOf('.', rel.Length - 6));
						else if (rel.EndsWith(".meta") || rel.EndsWith(".cs")) continue;
						else k = Path.ChangeExtension(rel, null);
						k = Key(k);
						if (!s_Index.TryGetValue(k, out List<string> list)) s_Index[k] = list = new List<string>();
						list.Add(f);
					}
			}
			return s_Index.TryGetValue(key, out List<string> files) ? files : new List<string>();
		}
		static bool IsArt(Type t) { for (; t != null; t = t.BaseType) if (s_Art.Contains(t.Name)) return true; return false; }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = Key(path), artKey = systemTypeInstance.FullName + ":" + key;
			if (s_Cache.TryGetValue(artKey, out Object art) && art) return art;
			foreach (string f in Files(key))
			{
				if (f.EndsWith(".prefab.json", StringComparison.OrdinalIgnoreCase) && !systemTypeInstance.IsAssignableFrom(typeof(GameObject)) && !typeof(Component).IsAssignableFrom(systemTypeInstance)) continue;
				Object o = Match(LoadFile(f), systemTypeInstance);
				if (o != null) return o;
			}
			if (!IsArt(systemTypeInstance)) return null;
			art = (Object)(systemTypeInstance.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(systemTypeInstance, true) : RuntimeHelpers.GetUninitializedObject(systemTypeInstance));
			art.name = Path.GetFileName(key);
			return s_Cache[artKey] = art;
		}
		static Object Match(Object o, Type type)
		{
			if (o == null) return null;
			if (type.IsInstanceOfType(o)) return o;
			return o is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
		}
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			string key = Key(path);
			Files(key);
			return s_Index.Where(e => key.Length == 0 || e.Key == key || e.Key.StartsWith(key + "/")).OrderBy(e => e.Key)
				.SelectMany(e => e.Value).Select(f => Match(LoadFile(f), systemTypeInstance)).Where(o => o != null).ToArray();
		}
		public static ResourceRequest LoadAsync(string path, Type type)
		{
			ResourceRequest r = new ResourceRequest { m_Asset = Load(path, type) };
			EnginePlayer.s_Completing.Add(r);
			return r;
		}
		public static AsyncOperation UnloadUnusedAssets() { AsyncOperation op = new AsyncOperation(); EnginePlayer.s_Completing.Add(op); return op; }

		static Object LoadFile(string file)
		{
			if (s_Cache.TryGetValue(file, out Object o) && o) return o;
			string name = Path.GetFileName(file), lower = name.ToLowerInvariant();
			if (lower.EndsWith(".prefab.json")) o = BuildPrefab(JObject.Parse(File.ReadAllText(file)), name.Substring(0, name.Length - 12));
			else if (lower.EndsWith(".asset.json")) o = BuildAsset(JObject.Parse(File.ReadAllText(file)), name.Substring(0, name.Length - 11));
			else if (s_TextExt.Contains(Path.GetExtension(lower))) o = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(name) };
			else return null;
			return s_Cache[file] = o;
		}

		static ScriptableObject BuildAsset(JObject j, string name)
		{
			Type t = EnginePlayer.FindType((string)j["type"]);
			if (t == null) { Debug.LogError("Resources: unknown type " + j["type"]); return null; }
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(t, true);
			so.name = name;
			JsonUtility.Populate(j["fields"], so);
			EnginePlayer.Message(so, "Awake");
			EnginePlayer.Message(so, "OnEnable");
			return so;
		}

		static GameObject BuildPrefab(JObject j, string name)
		{
			List<KeyValuePair<Component, JToken>> fields = new List<KeyValuePair<Component, JToken>>();
			GameObject root = BuildObject(j, null, fields);
			root.name = (string)j["name"] ?? name;
			GameObject outer = JsonUtility.s_PrefabRoot;
			JsonUtility.s_PrefabRoot = root;
			try
			{
				foreach (KeyValuePair<Component, JToken> f in fields)
				{
					if (f.Key is Transform tr) SetTransform(tr, f.Value as JObject);
					else JsonUtility.Populate(f.Value, f.Key);
				}
			}
			finally { JsonUtility.s_PrefabRoot = outer; }
			return root;
		}
		static GameObject BuildObject(JObject j, Transform parent, List<KeyValuePair<Component, JToken>> fields)
		{
			JArray comps = j["components"] as JArray ?? new JArray();
			bool rect = comps.Any(c => (string)c["type"] == "UnityEngine.RectTransform");
			GameObject go = new GameObject((string)j["name"] ?? "GameObject", false, rect ? typeof(RectTransform) : typeof(Transform));
			go.m_ActiveSelf = (bool?)j["active"] ?? true;
			go.tag = (string)j["tag"] ?? "Untagged";
			go.layer = (int?)j["layer"] ?? 0;
			if (parent != null) { go.transform.m_Parent = parent; parent.m_Children.Add(go.transform); }
			foreach (JToken c in comps)
			{
				Type t = EnginePlayer.FindType((string)c["type"]);
				if (t == null) { Debug.LogError("Resources: unknown type " + c["type"]); continue; }
				Component comp = typeof(Transform).IsAssignableFrom(t) ? go.transform : go.GetComponent(t) != null && t.IsDefined(typeof(DisallowMultipleComponent), true) ? go.GetComponent(t) : go.AddComponent(t);
				if (comp is Behaviour b && c["enabled"] != null) b.m_Enabled = (bool)c["enabled"];
				fields.Add(new KeyValuePair<Component, JToken>(comp, c["fields"]));
			}
			foreach (JToken child in j["children"] as JArray ?? new JArray()) BuildObject((JObject)child, go.transform, fields);
			return go;
		}
		static void SetTransform(Transform t, JObject values)
		{
			if (values == null) return;
			foreach (JProperty p in values.Properties())
			{
				PropertyInfo pi = t.GetType().GetProperty(p.Name);
				pi?.SetValue(t, p.Value.ToObject(pi.PropertyType, Newtonsoft.Json.JsonSerializer.Create(JsonUtility.s_Settings)));
			}
		}
	}
}

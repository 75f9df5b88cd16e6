// Stand-in for UnityEngine.SceneManagement.Scene (Unity engine): a handle on a scene kept by SceneManager.
using System.Collections.Generic;
namespace UnityEngine.SceneManagement
{
	internal sealed class SceneData
	{
		public int handle, buildIndex = -1;
		public string name;
		public bool loaded;
		public readonly List<GameObject> roots = new List<GameObject>();
	}

	public struct Scene
	{
		readonly int m_Handle;
		internal Scene(int handle) { m_Handle = handle; }
		internal SceneData Data { get { int h = m_Handle; return SceneManager.s_Scenes.Find(s => s.handle == h); } }
		public int handle { get { return m_Handle; } }
		public string name { get { return Data?.name; } }
		public string path { get { return Data == null ? null : "Assets/Scenes/" + Data.name + ".unity"; } }
		public int buildIndex { get { return Data == null ? -1 : Data.buildIndex; } }
		public bool isLoaded { get { return Data != null && Data.loaded; } }
		public int rootCount { get { return Data == null ? 0 : Data.roots.Count; } }
		public bool IsValid() { return Data != null; }
		public GameObject[] GetRootGameObjects() { return Data == null ? new GameObject[0] : Data.roots.ToArray(); }
		public void GetRootGameObjects(List<GameObject> rootGameObjects) { rootGameObjects.Clear(); rootGameObjects.AddRange(GetRootGameObjects()); }
		public static bool operator ==(Scene a, Scene b) { return a.m_Handle == b.m_Handle; }
		public static bool operator !=(Scene a, Scene b) { return a.m_Handle != b.m_Handle; }
		public override bool Equals(object o) { return o is Scene s && s.m_Handle == m_Handle; }
		public override int GetHashCode() { return m_Handle; }
	}
}

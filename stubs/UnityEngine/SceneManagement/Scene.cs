// Stand-in for UnityEngine.SceneManagement.Scene (Unity engine): a handle on a scene kept by SceneManager.
using System.Collections.Generic;
namespace UnityEngine.SceneManagement
{
	internal sealed class SceneData
	{
		public int handle;
		public string name;
		public bool loaded;
		public readonly List<GameObject> roots = new List<GameObject>();
	}

	public struct Scene
	{
		internal readonly int m_Handle;
		internal Scene(int handle) { m_Handle = handle; }
		internal SceneData Data { get { int h = m_Handle; return SceneManager.s_Scenes.Find(s => s.handle == h); } }
		public string name { get { return Data?.name; } }
		public bool isLoaded { get { return Data != null && Data.loaded; } }
		public bool IsValid() { return Data != null; }
		public GameObject[] GetRootGameObjects() { return Data == null ? new GameObject[0] : Data.roots.ToArray(); }
	}
}

// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine): scenes by name; a loaded scene starts empty
// (engine scenes are not written), is marked loaded at the start of the next frame, then sceneLoaded fires.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public static class SceneManager
	{
		sealed class Pending { public SceneData scene; public LoadSceneMode mode; public AsyncOperation op; public bool unload; }
		internal static readonly List<SceneData> s_Scenes = new List<SceneData>();
		internal static SceneData s_Active, s_DontDestroy;
		static readonly List<Pending> s_Pending = new List<Pending>();
		static int s_NextHandle;

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;

		static SceneManager() { Init(); }
		internal static void Init()
		{
			s_Scenes.Clear(); s_Pending.Clear();
			sceneLoaded = null; sceneUnloaded = null;
			s_DontDestroy = NewScene("DontDestroyOnLoad", true);
			s_Active = NewScene("Startup", true);
		}
		static SceneData NewScene(string name, bool loaded)
		{
			SceneData s = new SceneData { handle = ++s_NextHandle, name = name, loaded = loaded };
			s_Scenes.Add(s);
			return s;
		}
		static IEnumerable<SceneData> Listed { get { return s_Scenes.Where(s => s != s_DontDestroy); } }

		public static int sceneCount { get { return Listed.Count(); } }
		public static Scene GetActiveScene() { return new Scene(s_Active == null ? 0 : s_Active.handle); }
		public static bool SetActiveScene(Scene scene)
		{
			SceneData s = scene.Data;
			if (s == null || !s.loaded || s == s_DontDestroy) return false;
			s_Active = s;
			return true;
		}
		public static Scene GetSceneAt(int index) { return new Scene(Listed.ElementAt(index).handle); }
		public static Scene GetSceneByName(string name) { SceneData s = Listed.FirstOrDefault(x => x.name == name); return new Scene(s == null ? 0 : s.handle); }

		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { LoadSceneAsync(sceneName, mode); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			Pending p = new Pending { scene = NewScene(sceneName, false), mode = mode, op = new AsyncOperation() };
			s_Pending.Add(p);
			return p.op;
		}
		public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			if (scene.Data == null) return null;
			Pending p = new Pending { scene = scene.Data, op = new AsyncOperation(), unload = true };
			s_Pending.Add(p);
			return p.op;
		}
		public static bool UnloadScene(string sceneName) { SceneData s = GetSceneByName(sceneName).Data; if (s != null) Unload(s); return s != null; }

		static void Unload(SceneData s)
		{
			foreach (GameObject go in s.roots.ToArray()) EnginePlayer.DestroyNow(go);
			s_Scenes.Remove(s);
			s.loaded = false;
			if (s_Active == s) s_Active = Listed.FirstOrDefault(x => x.loaded);
			sceneUnloaded?.Invoke(new Scene(s.handle));
		}

		// Called by EnginePlayer at the start of a frame: finishes the loads and unloads asked for before it.
		internal static void Process()
		{
			foreach (Pending p in s_Pending.ToArray())
			{
				bool gone = !s_Scenes.Contains(p.scene);
				if (!p.unload && !gone)
				{
					p.op.m_Progress = 0.9f;
					if (!p.op.allowSceneActivation) continue;
				}
				s_Pending.Remove(p);
				if (!gone && p.unload) Unload(p.scene);
				else if (!gone)
				{
					if (p.mode == LoadSceneMode.Single)
						foreach (SceneData s in Listed.Where(x => x != p.scene && x.loaded).ToArray()) Unload(s);
					p.scene.loaded = true;
					if (p.mode == LoadSceneMode.Single || s_Active == null) s_Active = p.scene;
					sceneLoaded?.Invoke(new Scene(p.scene.handle), p.mode);
				}
				p.op.m_Done = true;
			}
		}
	}
}

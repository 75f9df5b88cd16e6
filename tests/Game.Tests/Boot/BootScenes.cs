using Game.Splash;
using Rewired.Components;
using Rewired.Integration.UnityUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The boot with the objects that its engine scenes (not written) would hold, created when the game loads each scene.
public static class BootScenes
{
	public static Game.CDralaviaGameInit Boot(int _frames)
	{
		Game.CDralaviaGameInit init = TestGame.Boot(0);
		Continue(_frames);
		return init;
	}

	// after TestGame.Boot(0): builds the scenes' objects from now on and runs _frames frames
	public static void Continue(int _frames)
	{
		SceneManager.sceneLoaded += OnSceneLoaded;
		EnginePlayer.RunFrames(_frames);
	}

	static void OnSceneLoaded(Scene _scene, LoadSceneMode _mode)
	{
		Scene active = SceneManager.GetActiveScene();
		SceneManager.SetActiveScene(_scene);
		switch (_scene.name)
		{
			case "LoadingScreen":
				GameObject content = Child(GuiScreen("LoadingScreen"), "MainContent");
				Child(content, "Background").AddComponent<ImageDRALAVIA>();
				Child(content, "Tips").AddComponent<TextAssignerDRALAVIA>();
				Child(Child(content, "ProgressBarBg"), "ProgressBar").AddComponent<Image>();
				Child(content.transform.parent.gameObject, "LoadingOverlay");
				break;
			case "RewiredInput":
				GameObject eventSystem = new GameObject("EventSystem");
				eventSystem.AddComponent<EventSystem>();
				eventSystem.AddComponent<RewiredStandaloneInputModule>().PlayerMice.Add(new GameObject("PlayerMouse").AddComponent<PlayerMouse>());
				break;
			case "SplashIntroScene":
				new GameObject("SplashIntro").AddComponent<SplashIntroHandler>();
				break;
			case "Menu_Promo":
				GameObject menu = GuiScreen("Menu_Promo");
				foreach (string name in new[] { "Main_Menu", "Shoplinks_Menu", "EndScreen_Menu" })
					Child(menu, name);
				GameObject requester = Child(menu, "Requester");
				Child(requester, "obj_PlatformCtr_Forward").AddComponent<ObjectDRALAVIA>();
				Child(requester, "obj_PlatformCtrl_Back").AddComponent<ObjectDRALAVIA>();
				GameObject forwardBack = Child(menu, "Base_Forward/Back");
				Child(forwardBack, "info_InputButtonForward").AddComponent<ObjectDRALAVIA>();
				Child(forwardBack, "info_InputButtonBack").AddComponent<ObjectDRALAVIA>();
				break;
			case "Hud_Pause":
				GuiScreen("Hud_Pause"); // the pause HUD's screen only (its logic then counts as set up, so it can be removed)
				break;
		}
		SceneManager.SetActiveScene(active);
	}

	// a uGUI screen: canvas root whose CUGuiScreen registers with the logic of _sceneName
	public static GameObject GuiScreen(string _sceneName)
	{
		GameObject root = new GameObject(_sceneName);
		root.AddComponent<RectTransform>();
		root.AddComponent<Canvas>();
		root.AddComponent<CUGuiScreen>().SceneName = _sceneName;
		return root;
	}

	public static GameObject Child(GameObject _parent, string _name)
	{
		GameObject child = new GameObject(_name);
		child.AddComponent<RectTransform>();
		child.transform.SetParent(_parent.transform, false);
		return child;
	}
}

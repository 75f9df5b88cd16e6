/*
 * Ingame logic that loads a scene named by its params instead of a fixed one. Otherwise it works
 * like the template logic: ingame music on load, pause polling once loaded, and the main menu as
 * back target.
 */
using Data.Arena;
using Game.Input;
using Game.Menu;
using Game.Sound;
using Game.Video;
using UnityEngine.SceneManagement;

namespace Game
{
	public class CTestSceneLogicParams : CLogicParams
	{
		public CDralaviaGenericDelegate<System.Action> OnGameFinished;
		public string sceneName = "";
	}

	public class CTestSceneLogic : CBaseLogic
	{
		public static CTestSceneLogic Instance = null;

		CTestSceneLogicParams m_Params;
		
		public CTestSceneLogic() : base(InputHandler.CID_CATEGORY_INGAME, "TestScene - Load Scene")
		{
			Instance = this;
			
			// Empty until OnParams supplies the real name; while it is empty, CBaseLogic lets
			// OnSceneLoaded, which returns true, accept any loaded scene.
			WaitForSceneLoaded = Scene = "";
			
			if (m_LoadingScreen != null)
			{
				m_LoadingScreen.TargetProgress = 0.75f;
			}
			
		}

		public override void OnParams(CLogicParams _Params)
		{
			base.OnParams(_Params);

			m_Params = _Params as CTestSceneLogicParams;

			m_MenuBackScreen = CDralaviaMenuScreen.MenuScreens.MAIN;

			// _Params must be a CTestSceneLogicParams: the as-cast yields null for any other type,
			// and reading sceneName then throws.
			WaitForSceneLoaded = Scene = m_Params.sceneName;
		}

		protected override void OnPostStart()
		{
			if (m_LoadingScreen != null)
			{
				CTimerManager.Instance.AddWaitForUpdates("", 8, (t) =>
				{
					m_LoadingScreen.TargetProgress = 1f;
					m_LoadingScreen.SetProgressDebugText(Scene + " - Init Scene");
				});
			}
		}

		public override void OnEnd()
		{
			Instance = null;

			// OnGameFinished is optional; it is invoked only when it is set and Valid.
			if(
                m_Params.OnGameFinished != null 
                && m_Params.OnGameFinished.Valid)
			{
				m_Params.OnGameFinished.Invoke.Invoke();
			}
			
			base.OnEnd();
		}

		protected override bool OnSceneLoaded(Scene _loadedScene, LoadSceneMode _mode)
		{
			return true;
		}

		protected override void OnSceneUnloaded(Scene _unloadedScene)
		{
		}

		protected override void OnBulkLoaderFinished()
		{
		}

		protected override void OnLoadDone()
		{
			CSoundManager.PlayIngameMusic();
		}

		protected override void OnIntroFinished()
		{
			InputHandler.Instance.SetSingleMapEnabeldByCategoryId(InputMapId);
		}

		protected override void OnPause(bool _bEnabled)
		{
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			// HandlePauseEnable waits on LoadFinished, so pause cannot open during loading.
			if (!LoadFinished) return;

			HandlePauseEnable(CDralaviaMenuScreen.MenuScreens.MAIN);

		}
		
	}
}

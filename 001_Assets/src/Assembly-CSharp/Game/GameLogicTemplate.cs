/*
 * Minimal ingame logic that loads GameTemplateScene with no extra logics or scene handling. It
 * plays ingame music when loading is done and polls for pause once loaded; back leads to the main
 * menu.
 */
using Game.Input;
using Game.Menu;
using Game.Sound;
using UnityEngine.SceneManagement;

namespace Game
{
	public class CGameLogicTemplateParams : CLogicParams
	{
		public CDralaviaGenericDelegate<System.Action> OnGameFinished;
	}

	public class CGameLogicTemplate : CBaseLogic
	{
		public static CGameLogicTemplate Instance = null;

		CGameLogicTemplateParams m_Params;
		
		public CGameLogicTemplate() : base(InputHandler.CID_CATEGORY_INGAME, "Game Template - Load Scene")
		{
			Instance = this;
			
			WaitForSceneLoaded = Scene = "GameTemplateScene";
			
			if (m_LoadingScreen != null)
			{
				m_LoadingScreen.TargetProgress = 0.75f;
			}
			
		}

		public override void OnParams(CLogicParams _Params)
		{
			base.OnParams(_Params);

			m_Params = _Params as CGameLogicTemplateParams;

			// Sets where the back and pause flow returns; HandleBack loads the main menu for MAIN.
			m_MenuBackScreen = CDralaviaMenuScreen.MenuScreens.MAIN;
		}

		protected override void OnPostStart()
		{
			if (m_LoadingScreen != null)
			{
				// After 8 updates the target rises from 0.75 to 1; PostUpdate hides the loading
				// screen only once Progress reaches 1.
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

			if(
                m_Params.OnGameFinished != null 
                && m_Params.OnGameFinished.Valid)
			{
				// The caller's finish callback runs once, before base.OnEnd unhooks the scene
				// events.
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

			// Pause input is ignored until PostUpdate has set LoadFinished.
			if (!LoadFinished) return;

			HandlePauseEnable(CDralaviaMenuScreen.MenuScreens.MAIN);

		}
	}
}

/*
 * Runs the demo. It loads the TerrainCreation scene and queues the ingame HUD alongside the pause
 * HUD. Quest updates are switched on once the bulk loader finishes and off when the logic ends.
 * After loading, it plays ingame music and polls for pause on each update.
 */
using Data.Arena;
using Game.Input;
using Game.Menu;
using Game.Sound;
using Game.Video;
using UnityEngine.SceneManagement;

namespace Game
{
	public class CDemoLogicParams : CLogicParams
	{
		public CDralaviaGenericDelegate<System.Action> OnGameFinished;
	}

	public class CDemoLogic : CBaseLogic
	{
		public static CDemoLogic Instance = null;

		CDemoLogicParams m_Params;
		
		public CDemoLogic() : base(InputHandler.CID_CATEGORY_INGAME, "Demo - Load Scene")
		{
			Instance = this;
			
			// Both names match, so only TerrainCreation completes the scene phase in CBaseLogic.
			WaitForSceneLoaded = Scene = "TerrainCreation";
			
			if (m_LoadingScreen != null)
			{
				// The base constructor already looked up the loading screen, so the bar can be
				// aimed at 0.75 before the load starts.
				m_LoadingScreen.TargetProgress = 0.75f;
			}
			
		}

		public override void OnParams(CLogicParams _Params)
		{
			base.OnParams(_Params);

			m_Params = _Params as CDemoLogicParams;

			m_MenuBackScreen = CDralaviaMenuScreen.MenuScreens.MAIN;
		}

		protected override void OnPostStart()
		{
			if (m_LoadingScreen != null)
			{
				// After 8 updates the target is raised to 1; PostUpdate hides the screen only once
				// Progress reaches 1.
				CTimerManager.Instance.AddWaitForUpdates("", 8, (t) =>
				{
					m_LoadingScreen.TargetProgress = 1f;
					m_LoadingScreen.SetProgressDebugText(Scene + " - Init Scene");
				});
			}
			
			AddToBulkLoader(typeof(CIngameHUD), null);
		}

		public override void OnEnd()
		{
			Instance = null;

			// The finish callback fires before quest updates are switched off and before
			// base.OnEnd.
			if(
                m_Params.OnGameFinished != null 
                && m_Params.OnGameFinished.Valid)
			{
				m_Params.OnGameFinished.Invoke.Invoke();
			}
			
			if( CQuestManager.Instance != null )
			{
				CQuestManager.Instance.UpdatingEnabled = false;
				CQuestManager.Instance.SetQuestUpdatesEnabled(false);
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
			CQuestManager.Instance.UpdatingEnabled = true;
			CQuestManager.Instance.SetQuestUpdatesEnabled(true);
			CQuestManager.Instance.ValidateQuestChains();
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

			if (!LoadFinished) return;

			HandlePauseEnable(CDralaviaMenuScreen.MenuScreens.MAIN);

		}
		
	}
}

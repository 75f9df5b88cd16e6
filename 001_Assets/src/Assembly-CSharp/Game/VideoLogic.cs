/*
 * Plays one cutscene, chosen through CVideoLogicParams, in the VideoCutscenes scene. Scene loading
 * finds the VideoHandler. The first update after LoadFinished stops the music and starts the video
 * once, and NotifyVideoEnd then leaves through CLogicStarter.HandleBack.
 */
using UnityEngine;
using Game.Video;
using UnityEngine.SceneManagement;
using Game.Sound;
using Game.Input;
using TMPro;


namespace Game
{
	public class CVideoLogicParams : CLogicParams
	{
		public CVideoLogicParams.eCUTSCENE cutscene = CVideoLogicParams.eCUTSCENE.NONE;

		public enum eCUTSCENE
        {
			/// <summary>
			/// NONE is -1, so the first cutscene value is 0 and later ones count up from there.
			/// </summary>
			NONE = -1,
			C01_TRA_01,
			C01_BOSS_01,
			C01_BOSS_02,
			C02_BOSS_01,
			C02_BOSS_02,
			C02_TRA_01,
			C03_ADV_01,
			C03_ADV_02,
			C03_BOSS_01,
			C04_ADV_01,
			C04_BOSS_01,
			C04_BOSS_02_03,
			C04_END,
		}
	}

	public class CVideoLogic : CBaseLogic
	{
		public static CVideoLogic Instance = null;
		

		private CVideoLogicParams m_Params;
		private VideoHandler m_Video;
		private bool m_VideoStarted = false;

		/// <summary>
		/// Uses the menu input category, so CBaseLogic.PostUpdate enables the menu map directly
		/// instead of calling OnIntroFinished.
		/// </summary>
		public CVideoLogic() : base(InputHandler.CID_CATEGORY_MENUS, "Travel Level - Load Scene")
		{
			WaitForSceneLoaded = Scene = "VideoCutscenes";
			
			if (m_LoadingScreen != null)
			{
				m_LoadingScreen.TargetProgress = 0.75f;
			}
			
		}

		public override void OnParams(CLogicParams _Params)
		{
			base.OnParams(_Params);

			m_Params = _Params as CVideoLogicParams;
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

			Instance = this;
		}

		public override void OnEnd()
		{
			Instance = null;
			base.OnEnd();
		}

		protected override bool OnSceneLoaded(Scene _loadedScene, LoadSceneMode _mode)
		{
			// Searched on every scene load this logic receives; OnUpdate relies on it being found
			// before LoadFinished is set.
			m_Video = Object.FindObjectOfType<VideoHandler>();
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
		}

		protected override void OnIntroFinished()
		{
		}

		protected override void OnPause(bool _bEnabled)
		{
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			if (!LoadFinished) return;
			// m_VideoStarted makes this a one-shot; later updates do nothing.
			if ( !m_VideoStarted )
            {
				CSoundManager.StopMusic();
				m_Video.Play(m_Params.cutscene);
				m_VideoStarted = true;
			}
			
		}

		public void NotifyVideoEnd()
        {
			// m_MenuBackScreen is never set here, so unless it is changed elsewhere it stays NONE
			// and HandleBack loads the main menu.
			CLogicStarter.HandleBack(this);
        }
	}
}

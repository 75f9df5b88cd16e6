/*
 * Static entry points that switch from one top-level logic to another. Each loader fills a params
 * object, resets the shared loading screen to 0.01 progress with a debug label, and shows it with
 * a delayed callback that adds the next logic with those params. It also resets the default audio
 * listener and removes the outgoing logic when one is given. The outgoing logic is removed within
 * the call, while the new one is added only when the loading screen runs the callback. HandleBack
 * maps a logic's MenuBackScreen to a menu or world map load.
 */
using Data.Arena;
using Game.Menu;
using Game.Video;
using Game.Worldmap;
using UnityEngine;
using static Game.CTypes;

namespace Game
{
	public class CLogicStarter
	{
        public static bool DebugStart = false;
        public static string DebugStartScene = "";

        /// <summary>
        /// _screen picks the menu page to open; _logicToRemove may be null, in which case only the
        /// menu is loaded.
        /// </summary>
        public static void LoadMenu( CDralaviaMenuScreen.MenuScreens _screen, CLogic _logicToRemove)
		{
			CDralaviaMenuScreenParam _params = new CDralaviaMenuScreenParam();
			_params.startScreen = _screen;

			CLoadingScreen.currentInstance.Reset();
			CLoadingScreen.currentInstance.TargetProgress = 0.01f;
			CLoadingScreen.currentInstance.SetProgressDebugText("Load Menu");

			// The lambda captures _params, so the menu logic is created with them only when the
			// loading screen runs the callback.
			CLoadingScreen.currentInstance.ShowDelayedLoading(() => { LoadPostMenu(_params); }, true, CLoadingScreen.ETheme.DEFAULT);
			CAudioListenerAttacher.ResetDefaultAudioListener();

			// Removal is requested right away, before the delayed callback adds the replacement.
			if (_logicToRemove != null)
				CLogicManager.Instance.RemoveLogic(_logicToRemove);
		}

		private static void LoadPostMenu(CDralaviaMenuScreenParam _param)
		{
			CLogicManager.Instance.AddLogic<CDralaviaMenuScreen>(_param);
		}

		/// <summary>
		/// Currently only allows loading one specific package
		/// </summary>
		/// <param name="_logicToRemove"></param>
		/// <param name="_sceneName"></param>
		public static void LoadArenaSceneQuickTest(CLogic _logicToRemove, string _sceneName)
		{
			// Reads the package and level set in the active cheats; an empty package id falls back
			// to "Region1" with the same level index.
			string packageId = CheatManager.Instance.m_activeCheats.m_quickPackageId;
			int levelIdx = CheatManager.Instance.m_activeCheats.m_quickLevelIdx;
			if (!packageId.NullOrEmpty())
			{
				// Both branches use the LAVA faction and -1 as the worldmap location.
				LoadArenaScene(_logicToRemove, _sceneName, new SArenaId(packageId, levelIdx, EFaction.LAVA), -1);
			}
			else
			{
				LoadArenaScene(_logicToRemove, _sceneName, new SArenaId("Region1", levelIdx, EFaction.LAVA), -1);
			}
			return;
		}

		public static void LoadArenaScene(CLogic _logicToRemove, string _sceneName, SArenaId _arenaId, int _worldmapLocationId = -1)
		{
			// An empty scene name returns before anything changes, so the loading screen is
			// untouched and _logicToRemove is not removed.
			if (string.IsNullOrEmpty(_sceneName)) return;

			CArenaLogicParams _param = new CArenaLogicParams();
			_param.SceneName = _sceneName;
			_param.ArenaId = _arenaId;
			_param.WorldmapLocationId = _worldmapLocationId;

			CLoadingScreen.currentInstance.Reset();
			CLoadingScreen.currentInstance.TargetProgress = 0.01f;
			CLoadingScreen.currentInstance.SetProgressDebugText("Load Arena");

			CLoadingScreen.currentInstance.ShowDelayedLoading(() => { LoadPostArenaScene(_param); }, true, CLoadingScreen.ETheme.DEFAULT);
			CAudioListenerAttacher.ResetDefaultAudioListener();

			if (_logicToRemove != null)
				CLogicManager.Instance.RemoveLogic(_logicToRemove);
		}

		private static void LoadPostArenaScene(CArenaLogicParams _param)
		{
			CLogicManager.Instance.AddLogic<CArenaLogic>(_param);
		}

		public static void LoadCreatureUnlockScene(CLogic _logicToRemove, string _sceneName, SArenaId _sourceArena, EUnitType _unitToUpgrade, int _worldmapLocationId = -1)
		{
			if (string.IsNullOrEmpty(_sceneName)) return;

			CCreatureUnlockLogicParams _param = new CCreatureUnlockLogicParams();
			_param.SceneName = _sceneName;
			_param.LastArenaId = _sourceArena;
			_param.WorldmapLocationId = _worldmapLocationId;
			_param.UnitType = _unitToUpgrade;

			CLoadingScreen.currentInstance.Reset();
			CLoadingScreen.currentInstance.TargetProgress = 0.01f;
			CLoadingScreen.currentInstance.SetProgressDebugText("Load Creature Unlock");

			CLoadingScreen.currentInstance.ShowDelayedLoading(() => { LoadPostCreatureUnlockScene(_param); }, true, CLoadingScreen.ETheme.DEFAULT);
			CAudioListenerAttacher.ResetDefaultAudioListener();

			if (_logicToRemove != null)
				CLogicManager.Instance.RemoveLogic(_logicToRemove);
		}

		private static void LoadPostCreatureUnlockScene(CCreatureUnlockLogicParams _param)
		{
			CLogicManager.Instance.AddLogic<CCreatureUnlockLogic>(_param);
		}

		public static void LoadGameTemplate(CLogic _logicToRemove)
		{
			// The params carry no data here; OnGameFinished stays unset, so
			// CGameLogicTemplate.OnEnd invokes no callback.
			CGameLogicTemplateParams _param = new CGameLogicTemplateParams();

			CLoadingScreen.currentInstance.Reset();
			CLoadingScreen.currentInstance.TargetProgress = 0.01f;
			CLoadingScreen.currentInstance.SetProgressDebugText("Load GameTemplate");

			CLoadingScreen.currentInstance.ShowDelayedLoading(() => { LoadPostGameTemplate(_param); }, true, CLoadingScreen.ETheme.DEFAULT);
			CAudioListenerAttacher.ResetDefaultAudioListener();

			if (_logicToRemove != null)
				CLogicManager.Instance.RemoveLogic(_logicToRemove);
		}

		private static void LoadPostGameTemplate(CGameLogicTemplateParams _param)
		{
			CLogicManager.Instance.AddLogic<CGameLogicTemplate>(_param);
		}

		public static void LoadDemoGame(CLogic _logicToRemove)
		{
			// As with the template, OnGameFinished is left unset on this path.
			CDemoLogicParams _param = new CDemoLogicParams();
			
			CLoadingScreen.currentInstance.Reset();
			CLoadingScreen.currentInstance.TargetProgress = 0.01f;
			CLoadingScreen.currentInstance.SetProgressDebugText("Load Demo");

			CLoadingScreen.currentInstance.ShowDelayedLoading(() => { LoadPostDemoGame(_param); }, true, CLoadingScreen.ETheme.DEFAULT);
			CAudioListenerAttacher.ResetDefaultAudioListener();

			if (_logicToRemove != null)
				CLogicManager.Instance.RemoveLogic(_logicToRemove);
		}

		private static void LoadPostDemoGame(CDemoLogicParams _param)
		{
			CLogicManager.Instance.AddLogic<CDemoLogic>(_param);
		}

		public static void LoadWorldMapScene(CWorldMapLogicParams _params, CLogic _logicToRemove)
		{
			// _params is passed straight to the world map logic, so the caller chooses its initial
			// phase.
			CLoadingScreen.currentInstance.Reset();
			CLoadingScreen.currentInstance.TargetProgress = 0.01f;
			CLoadingScreen.currentInstance.SetProgressDebugText("Load WorldMap");

			CLoadingScreen.currentInstance.ShowDelayedLoading(() => { LoadPostWorldMap(_params); }, true, CLoadingScreen.ETheme.DEFAULT);
			CAudioListenerAttacher.ResetDefaultAudioListener();

			if (_logicToRemove != null)
				CLogicManager.Instance.RemoveLogic(_logicToRemove);
		}

		private static void LoadPostWorldMap(CWorldMapLogicParams _param)
		{
			CLogicManager.Instance.AddLogic<Game.Worldmap.CWorldMapLogic>(_param);
		}

		public static void LoadTestScene(CLogic _logicToRemove, string _sceneName)
        {
            // Same guard as the arena loaders: an empty name leaves everything untouched.
            if (string.IsNullOrEmpty(_sceneName)) return;

            CAdvLogicParams _param = new CAdvLogicParams();
            _param.SceneName = _sceneName;

            CLoadingScreen.currentInstance.Reset();
            CLoadingScreen.currentInstance.TargetProgress = 0.01f;
            CLoadingScreen.currentInstance.SetProgressDebugText("Load Demo");

            CLoadingScreen.currentInstance.ShowDelayedLoading(() => { LoadPostTestScene(_param); }, true, CLoadingScreen.ETheme.DEFAULT);
            CAudioListenerAttacher.ResetDefaultAudioListener();

            if (_logicToRemove != null)
                CLogicManager.Instance.RemoveLogic(_logicToRemove);
        }

        private static void LoadPostTestScene(CAdvLogicParams _param)
        {
            CLogicManager.Instance.AddLogic<CAdvLogic>(_param);
        }

        /// <summary>
        /// Called by CBaseLogic.ProcessBack and CVideoLogic.NotifyVideoEnd; a null logic does
        /// nothing.
        /// </summary>
        public static void HandleBack(CBaseLogic _logic)
		{
			if( _logic == null ) 
			{
				return;
			}

			switch( _logic.MenuBackScreen )
			{
				// WORLDMAP reloads the world map in its INGAME phase, NONE falls back to the main
				// menu, and any other value opens that menu page (MAIN opens the main menu); in
				// every case _logic is removed.
				case CDralaviaMenuScreen.MenuScreens.WORLDMAP:
					LoadWorldMapScene(new CWorldMapLogicParams(){ InitialPhase = EWorldMapPhase.INGAME}, _logic);
					break;
                case CDralaviaMenuScreen.MenuScreens.NONE: //Fallback
					LoadMenu( CDralaviaMenuScreen.MenuScreens.MAIN, _logic ); 
					break;
				default:
					LoadMenu( _logic.MenuBackScreen, _logic );
					break;
			}
		}

	}
}

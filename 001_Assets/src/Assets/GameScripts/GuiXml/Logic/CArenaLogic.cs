/*
 * Runs the arena battle mode. It loads the scene named in its params, builds the arena grid for
 * the given arena id, starts an arena session logic and plays faction atmosphere sounds. Other
 * code reads the arena id and worldmap location id through getters on the instance held in
 * Current. Pausing locks move input through the arena input manager. Saving uses the same frame
 * countdown: a save is forced when it runs out, and regular autosaves are refused until then.
 */
using System;
using Data.Arena;
using Game.Arena;
using Game.Data;
using Game.Input;
using Game.Menu;
using Game.Sound;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Game
{
    /////////////////////////////////
    // CArenaLogicParams
    public class CArenaLogicParams : CLogicParams
    {
        public string SceneName = "Demo";
        public SArenaId ArenaId;
        /// <summary>
        /// Stays at -1 when the caller sets none.
        /// </summary>
        public int WorldmapLocationId = -1;
        public CDralaviaGenericDelegate<Action> OnGameFinished;
    }

    public class CArenaLogic : CBaseLogic
    {
        //
        // Static
        //
        public static CArenaLogic Current = null;
        
        //
        // DRALAVIA
        //
        
        private CArenaLogicParams m_Params;
        private CIngameHUD m_HUD;
        private int m_QuestAndLevelSaveCountdown = 0;
        private bool m_LevelDataRequiresSerialization = false;
        /// <summary>
        /// Session logic created in StartSession and kept for the rest of the mode.
        /// </summary>
        private CArenaSession m_arenaSession;

        public string GetSceneName()
        {
            return m_Params.SceneName;
        }

        public SArenaId GetArenaId()
        {
            return m_Params.ArenaId;
        }

        public int GetWorldMapLocationId()
        {
            return m_Params.WorldmapLocationId;
        }

        //
        // Implementation
        //

        public CArenaLogic() : base(InputHandler.CID_CATEGORY_INGAME, "Arena - Load Scene")
        {
            Current = this;
            m_ticksUntilHidingLoadingScreen = -1;
            if(m_LoadingScreen != null)
                m_LoadingScreen.TargetProgress = 0.75f;
        }
        
        public override void OnParams( CLogicParams _Params )
        {
            base.OnParams( _Params );
            // Params of any other type leave m_Params null, and the next line then throws.
            m_Params = _Params as CArenaLogicParams;
            WaitForSceneLoaded = Scene = m_Params.SceneName;
            m_MenuBackScreen = CDralaviaMenuScreen.MenuScreens.MAIN;
        }

        protected override void OnPostStart()
        {
            CArenaInputManager.Instance.Clear();

            if(m_LoadingScreen != null)
            {
                CTimerManager.Instance.AddWaitForUpdates( "", 8, t =>
                {
                    m_LoadingScreen.TargetProgress = 1.0f;
                    m_LoadingScreen.SetProgressDebugText( Scene + " - Init Scene" );
                } );
            }
            AddToBulkLoader(typeof(CIngameHUD));
        }
        
        public override void OnEnd()
        {
            CSoundManager.PlayPrototypeAtmo( false );

            HandleAutoSaveTimer(true);
            // The audio manager can be absent here, so it is checked before clearing.
            if(CAudioManager.Instance != null)
            {
                CAudioManager.Instance.Clear();
            }
            if(m_Params.OnGameFinished != null && m_Params.OnGameFinished.Valid)
            {
                m_Params.OnGameFinished.Invoke();
            }

            Current = null;
            base.OnEnd();
        }

        protected override bool OnSceneLoaded(Scene _loadedScene, LoadSceneMode _mode)
        {
            // The grid is built from the arena id before the session is started with the same
            // params.
            if(_loadedScene.name == m_Params.SceneName)
            {
                CCreatureShoutsManager.Instance.Initialize();
                BuildArenaGrid();
                StartSession();
                return true;
            }
            return false;
        }
        
        private void BuildArenaGrid()
        {
            // Takes the first CArenaBuilder found in the loaded scene. If there is none, the Build
            // call throws.
            var builder = GameObject.FindObjectOfType<CArenaBuilder>();
            builder.Build(m_Params.ArenaId);
        }

        private void StartSession()
        {
            // The session is registered with the logic manager and then initialized with the same
            // params, so it receives the arena id and scene name as well.
            m_arenaSession = CLogicManager.Instance.AddLogic<CArenaSession>();
            m_arenaSession.Initialize(m_Params);

            // Play Atmos for Faction
            string factionString = CArenaBuilder.Instance.FactionTheme.ToString().ToLower();
            CSoundManager.PlayAtmo("sfx_worldatmo_{0}_1".ReplaceTag(factionString), true);
            CSoundManager.PlayAtmo("sfx_worldatmo_{0}_2".ReplaceTag(factionString), true);
            CSoundManager.PlayAtmo("sfx_worldatmo_{0}_3".ReplaceTag(factionString), true);
        }
        
        protected override void OnSceneUnloaded(Scene _unloadedScene)
        {
        }

        protected override void OnBulkLoaderFinished()
        {
            CSoundManager.PlayPrototypeAtmo( true );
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
            // Move input is disabled while paused and enabled again on resume, both times under
            // the game-paused lock reason.
            CArenaInputManager.Instance.SetMoveInputEnabled( !_bEnabled, EArenaInputLockReason.GAME_PAUSED );
        }
        
        public override void OnUpdate()
        {
            base.OnUpdate();
            
            if( !LoadFinished )
                return;
            
            // Pause handling here goes back to the worldmap menu screen, whereas the adventure
            // mode uses the main menu.
            HandlePauseEnable( CDralaviaMenuScreen.MenuScreens.WORLDMAP );
        }

        public void TriggerQuestAndLevelSave()
        {
            // Four PostUpdate calls later the countdown reaches zero and a save is forced. Calling
            // this again in the meantime resets it to 4.
            m_QuestAndLevelSaveCountdown = 4;
        }

        public bool LevelDataRequiresSerialization
        {
            get
            {
                return m_LevelDataRequiresSerialization;
            }
            set
            {
                // Setting true also starts the countdown. Setting false leaves a running countdown
                // alone.
                m_LevelDataRequiresSerialization = value;
                if(value)
                {
                    TriggerQuestAndLevelSave();
                }
            }
        }
        
        //
        // IAutoSaving
        //

        public override void PostUpdate()
        {
            base.PostUpdate();

            if(m_QuestAndLevelSaveCountdown > 0)
            {
                m_QuestAndLevelSaveCountdown--;
                if(m_QuestAndLevelSaveCountdown <= 0)
                {
                    CDralaviaDebug.Log("Saving now because quest and level changes.");
                    HandleAutoSaveTimer(true);
                }
            }

            HandleAutoSaveTimer(false);
        }

        protected override bool OnAutoSave()
        {
            // While a forced save is pending, regular autosaves are refused by returning false.
            if(m_QuestAndLevelSaveCountdown > 0)
            {
                CDralaviaDebug.Log("Aborting regular autosave: Must wait for quest and level save countdown.");
                return false;
            }

            if(m_LevelDataRequiresSerialization)
            {
                
                // Only the flag is cleared here, and no level data is written in this mode.
                m_LevelDataRequiresSerialization = false;
            }
            
            return true;
        }
    }
}

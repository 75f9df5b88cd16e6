/*
 * Runs the adventure game mode. It loads the scene named in its params, and once that scene is
 * loaded it reads the level data and restores the states of persistent objects. It then waits for
 * the camera to stop moving before the loading screen is released. Persistent objects register
 * with a level persistence store that is read on load and written during autosave. Quest and level
 * changes start a short per-frame countdown: PostUpdate forces a save when it runs out, and
 * regular autosaves are refused while it runs. Current holds the instance from construction until
 * OnEnd.
 */
using System;
using Data.Arena;
using Game.Arena;
using Game.Input;
using Game.Menu;
using Game.Sound;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Game
{
    /////////////////////////////////
    // CAdvLogicParams
    public class CAdvLogicParams : CLogicParams
    {
        public string SceneName = "Demo";
        public Vector3 DestPosition = Vector3.zero;
        public Vector3 DestRotation = Vector3.zero;
        public CDralaviaGenericDelegate<Action> OnGameFinished;
    }

    public class CAdvLogic : CBaseLogic
    {
        //
        // Static
        //
        public static CAdvLogic Current = null;
        
        //
        // DRALAVIA
        //
        
        private CAdvLogicParams m_Params;
        private CAdvLevelPersistence m_Persistence = new CAdvLevelPersistence();
        private CIngameHUD m_HUD;
        /// <summary>
        /// Frames left before a forced save. Zero means no save is pending.
        /// </summary>
        private int m_QuestAndLevelSaveCountdown = 0;
        private bool m_LevelDataRequiresSerialization = false;
        
        public string GetSceneName()
        {
            return m_Params.SceneName;
        }
        
        //
        // Implementation
        //

        public CAdvLogic() : base(InputHandler.CID_CATEGORY_INGAME, "Arena - Load Scene")
        {
            Current = this;
            // Stays at -1 until OnLevelLoaded sets it to 1 after the camera stops moving.
            m_ticksUntilHidingLoadingScreen = -1;
            if(m_LoadingScreen != null)
                m_LoadingScreen.TargetProgress = 0.75f;
        }
        
        public override void OnParams( CLogicParams _Params )
        {
            base.OnParams( _Params );
            // Params must be CAdvLogicParams. Any other type makes m_Params null, and the next
            // line then throws.
            m_Params = _Params as CAdvLogicParams;
            // The scene to load and the scene to wait for are both set to the scene name from the
            // params.
            WaitForSceneLoaded = Scene = m_Params.SceneName;
            m_MenuBackScreen = CDralaviaMenuScreen.MenuScreens.MAIN;
        }

        protected override void OnPostStart()
        {
            CAdvInputManager.Instance.Clear();

            if(m_LoadingScreen != null)
            {
                // After 8 updates, the loading bar target moves from the 0.75 set in the
                // constructor to 1.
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

            // Forces a final save before the audio and quest managers are cleared.
            HandleAutoSaveTimer(true);
            CAudioManager.Instance.Clear();
            if ( CQuestManager.Instance != null )
            {
                CQuestManager.Instance.Clear();
                CQuestManager.Instance.UpdatingEnabled = false;
                CQuestManager.Instance.SetQuestUpdatesEnabled( false );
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
            if(_loadedScene.name == m_Params.SceneName)
            {
                // Level data is read before object states are restored from it. Both happen before
                // the quest manager is notified and the player is set up.
                m_Persistence.DeserializeLevelData();
                m_Persistence.RestoreAllPersistentObjectStates();
                CQuestManager.Instance.NotifyAboutAdvLevelLoaded(_loadedScene.name);
                InitPlayerCharacter();
                return true;
            }
            return false;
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
        }
        
        public override void OnUpdate()
        {
            base.OnUpdate();
            
            if( !LoadFinished )
                return;
            
            HandlePauseEnable( CDralaviaMenuScreen.MenuScreens.MAIN );
        }

        //
        // Persistance handling
        //

        public void RegisterPersistantObject(IAdvPersist _object)
        {
            m_Persistence.RegisterPersistantObject(_object);
        }

        public void UnregisterPersistantObject(IAdvPersist _object)
        {
            m_Persistence.UnregisterPersistantObject(_object);
        }

        private void InitPlayerCharacter()
        {
            // OnLevelLoaded runs one update later instead of inside the scene-loaded callback.
            CTimerManager.Instance.AddWaitForUpdates("", 1, t => 
            {
                OnLevelLoaded();
            });
        }

        private void OnLevelLoaded()
        {
            CAdvCameraController.CurrentInstance.WhenCameraStoppedMoving(() =>
            {
                if(m_LoadingScreen != null)
                    m_LoadingScreen.Progress = 1.0f;
                m_ticksUntilHidingLoadingScreen = 1;
            });
        }

        private void RestorePlayerSkills()
        {
        }

        public void SetSkillUnlocked(CTypes.EAdvSkill skill, bool unlocked)
        {
        }
        
        //
        // IAutoSaving
        //

        public void TriggerQuestAndLevelSave()
        {
            // Example: after being set to 4, the countdown drops to 3, 2, 1 and 0 over four
            // PostUpdate calls, and the save is forced on the fourth. Calling this again in the
            // meantime restarts it at 4, so a burst of changes produces one save.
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
                // Setting true also starts the save countdown. Setting false does not cancel a
                // countdown that is already running.
                m_LevelDataRequiresSerialization = value;
                if(value)
                {
                    TriggerQuestAndLevelSave();
                }
            }
        }
        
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
            if(m_QuestAndLevelSaveCountdown > 0)
            {
                CDralaviaDebug.Log("Aborting regular autosave: Must wait for quest and level save countdown.");
                return false;
            }

            // Level data is written only when flagged. The flag is then cleared, so the next
            // autosave skips writing unless it is set again.
            if(m_LevelDataRequiresSerialization)
            {
                m_Persistence.SerializeLevelData();
                m_LevelDataRequiresSerialization = false;
            }
            
            return true;
        }
    }
}

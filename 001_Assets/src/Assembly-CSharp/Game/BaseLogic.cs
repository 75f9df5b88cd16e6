/*
 * Base class for top-level game logics that load a scene behind the loading screen and then run
 * with pause and auto-save support. The constructor hooks Unity's scene events and finds the
 * loading screen. OnStart queues the pause HUD, lets the subclass queue more logics in
 * OnPostStart, then starts the bulk loader. The scene load and the bulk loader each set a flag
 * when they finish; PostUpdate waits for both and a full progress bar, then hides the screen,
 * enables input and sets LoadFinished.
 */
using Game.Menu;
using UnityEngine;
using UnityEngine.SceneManagement;
using Game.Input;
using Game.Worldmap;

namespace Game
{
	public abstract class CBaseLogic : CLogic, HudPause.IPauseCallback
	{
		

		/// <summary>
		/// Seconds left until the next auto-save check. It starts at 0.25 so the first check comes
		/// soon after loading, and is then reset to m_fAutoSaveTriggerTime.
		/// </summary>
		protected float m_fAutoSaveTimer = 0.25f;
		protected float m_fAutoSaveTriggerTime = 5f;
		private static CBaseLogic sBaseLogicInstance = null;
		public static CBaseLogic Instance { get { return sBaseLogicInstance; } }
		public static bool HasInstance { get { return sBaseLogicInstance != null; } }
		public static bool IsDirectPlay { get { return false; } }
		public int InputMapId { get; private set; }
        public bool SceneLoadFinished { get; private set; }
		public bool BulkLoaderFinished { get; private set; }
		public bool LoadFinished { get; private set; }
		protected Game.HudPause.CHudPause m_HudPause;
		protected CLogicsBulkLoader m_guiLogicsBulkLoader = new CLogicsBulkLoader();
		protected AsyncOperation m_LoadLevelAsyncOp;
		protected CLoadingScreen m_LoadingScreen;

		/// <summary>
		/// Number of PostUpdate frames with full progress to wait before hiding the loading screen;
		/// with 3, the screen hides on the third such frame.
		/// </summary>
		protected int m_ticksUntilHidingLoadingScreen = 3;

		protected CDralaviaMenuScreen.MenuScreens m_MenuBackScreen = CDralaviaMenuScreen.MenuScreens.NONE;
		public CDralaviaMenuScreen.MenuScreens MenuBackScreen { get { return m_MenuBackScreen; } }

		public bool PauseEnabled { get; private set; }
		/// <summary>
		/// Name of the scene whose load completes the scene phase; when it is empty, the subclass's
		/// OnSceneLoaded decides instead.
		/// </summary>
		protected string WaitForSceneLoaded;

		public CBaseLogic(int _inputMapId, string _debugText)
		{
			SceneManager.sceneLoaded += OnInternalSceneLoaded;
			SceneManager.sceneUnloaded += OnInternalSceneUnloaded;
			
			InputMapId = _inputMapId;

            // Subclass constructors run after this one, so they can already use m_LoadingScreen to
            // set its target progress.
            if (m_LoadingScreen == null)
			{
				m_LoadingScreen = CLogicManager.Instance.GetLogic<CLoadingScreen>();
			}

            if (m_LoadingScreen != null)
            { 
                if (string.IsNullOrEmpty(_debugText))
                {
                    m_LoadingScreen.SetProgressDebugText("NULL");
                }
                else
                {
                    m_LoadingScreen.SetProgressDebugText(_debugText);
                }
            }
			
			sBaseLogicInstance = this;
		}

		/// <summary>
		/// Starts waiting for another scene: LoadFinished is cleared and the name to match is set,
		/// while SceneLoadFinished keeps its current value.
		/// </summary>
		protected void NotifyPostLoadScene(string _sceneName)
		{
			LoadFinished = false;
			WaitForSceneLoaded = _sceneName;
		}

		public string GetWaitForSceneName()
		{
			if ( WaitForSceneLoaded == null )
			{
				return "";
			}

			return WaitForSceneLoaded;
		}
		public override void OnStart()
		{
			base.OnStart();

			m_guiLogicsBulkLoader.delegateAllLogicsStarted += OnInternalBulkLoaderFinished;

			if (m_LoadingScreen == null)
			{
				m_LoadingScreen = CLogicManager.Instance.GetLogic<CLoadingScreen>();
			}

			//Set Game Pause Logic
			AddToBulkLoader(typeof(Game.HudPause.CHudPause), null);

			// Subclasses queue their own logics here, between the pause HUD and BeginLoading.
			OnPostStart();
			m_guiLogicsBulkLoader.BeginLoading();
			
		}
		
		protected abstract void OnPostStart();

		public override void OnEnd()
		{
			sBaseLogicInstance = null;

			base.OnEnd();
			m_guiLogicsBulkLoader.delegateAllLogicsStarted -= OnInternalBulkLoaderFinished;

			SceneManager.sceneUnloaded -= OnInternalSceneUnloaded;
			SceneManager.sceneLoaded -= OnInternalSceneLoaded;
		}

		public override void PostUpdate()
		{
			base.PostUpdate();

			if (!BulkLoaderFinished || !SceneLoadFinished)
			{
				return;
			}

			if (m_LoadingScreen != null)
			{
				if( m_LoadingScreen.Enabled && m_LoadingScreen.Progress >= 1.0f )
				{
					// Counts down once per qualifying frame and stops at zero (3, 2, 1, 0); the
					// hide happens on the frame that reaches 0.
					if ( m_ticksUntilHidingLoadingScreen > 0 )
					{
						m_ticksUntilHidingLoadingScreen--;
					}
				
					if (m_ticksUntilHidingLoadingScreen <= 0)
					{
						OnLoadDone();
						m_LoadingScreen.HideLoading();
						
						//Game after Intro
						if( InputMapId == InputHandler.CID_CATEGORY_INGAME )
						{
							OnInternalIntroFinished();
						}
						else
						{
							InputHandler.Instance.SetSingleMapEnabeldByCategoryId(InputMapId);
						}

						// LoadFinished is set only here, so without a loading screen it stays
						// false and the update gates in subclasses never open.
						LoadFinished = true;
						OnPostLoadDone();
					}
				}
				else
				{
					if (m_LoadLevelAsyncOp != null)
					{
						// Maps the async load's 0..1 progress into 0.1..0.9; for example, progress
						// 0.5 shows as 0.5 and 1.0 shows as 0.9.
						m_LoadingScreen.Progress = Mathf.Lerp(0.1f, 0.9f, m_LoadLevelAsyncOp.progress);
					}
				}
			}
		}

		private void OnInternalIntroFinished()
		{
			OnIntroFinished();
		}

		protected void HandleAutoSaveTimer(bool _bImmediately = false)
		{
			if( !LoadFinished && !_bImmediately ) return;

			//Auto Save
			if (m_fAutoSaveTimer > 0 | _bImmediately)
			{
				// Clamping keeps one long frame from counting as more than 0.25 s; at about 0.0167
				// s per frame the 5 s interval takes about 300 frames.
				float timeSinceLastFrame = Mathf.Clamp(Time.deltaTime, 0, 0.25f);
				m_fAutoSaveTimer -= timeSinceLastFrame;
				if (m_fAutoSaveTimer <= 0 | _bImmediately)
				{
					// The timer is reset before OnAutoSave, so a subclass that returns false still
					// waits a full interval before the next try.
					m_fAutoSaveTimer = m_fAutoSaveTriggerTime;
					if (OnAutoSave())
					{
						if (CSaveDataManager.Instance != null)
							CSaveDataManager.Instance.SaveCurrentSlotIfDirty();
					}
				}
			}
		}

		protected virtual bool OnAutoSave()
		{
			return true;
		}

		void OnInternalSceneLoaded(Scene _loadedScene, LoadSceneMode _mode)
		{
			// With a target name, only that scene is activated and OnSceneLoaded's result is
			// ignored; other loaded scenes change nothing.
			if ( !string.IsNullOrEmpty( WaitForSceneLoaded ) )
			{
				Scene scene = SceneManager.GetSceneByName(WaitForSceneLoaded);
				if (_loadedScene.Equals(scene))
				{
					SceneManager.SetActiveScene(_loadedScene);
					SceneLoadFinished = true;
				OnSceneLoaded(_loadedScene, _mode);
				}
			}
			else
			{
				//Set Loaded Scene for UnLoad
				if (OnSceneLoaded(_loadedScene, _mode))
				{
					SceneManager.SetActiveScene(_loadedScene);
					SceneLoadFinished = true;
				}
			}
		}

		protected abstract bool OnSceneLoaded(Scene _loadedScene, LoadSceneMode _mode);
		protected abstract void OnSceneUnloaded(Scene _unloadedScene);
		protected abstract void OnBulkLoaderFinished();
		protected abstract void OnLoadDone();
		protected abstract void OnIntroFinished();
		protected abstract void OnPause(bool _bEnabled);

		void OnInternalSceneUnloaded(Scene _unloadedScene)
		{
			OnSceneUnloaded(_unloadedScene);
		}

		void OnInternalBulkLoaderFinished()
		{
			// The pause HUD was queued in OnStart, so it is looked up once all bulk-loaded logics
			// have started; HandlePauseEnable does nothing while it is null.
			m_HudPause = CLogicManager.Instance.GetLogic<Game.HudPause.CHudPause>();

			BulkLoaderFinished = true;
			OnBulkLoaderFinished();
		}

		protected virtual void OnPostLoadDone()
		{

		}

		protected void AddToBulkLoader( System.Type _type, CLogicParams _params = null )
        {
			m_guiLogicsBulkLoader.Add(_type, _params);
		}

		/// <summary>
		/// Pausing switches input to the menu map and unpausing restores this logic's own map; the
		/// subclass's OnPause follows in both cases.
		/// </summary>
		public void PauseHudCallback(bool _enabled)
		{
			PauseEnabled = _enabled;

			if (_enabled)
			{
				InputHandler.Instance.SetSingleMapEnabeldByCategoryId(InputHandler.CID_CATEGORY_MENUS);
			}
			else
			{
				InputHandler.Instance.SetSingleMapEnabeldByCategoryId(InputMapId);
			}

			//Continue Other Pause
			OnPause(_enabled);
		}

		/// <summary>
		/// Only the ingame and world map categories can open the pause menu; any other category
		/// leaves PauseRequested false.
		/// </summary>
		protected void HandlePauseEnable(CDralaviaMenuScreen.MenuScreens _screenBack)
		{
			// Pause Handling
			Game.HudPause.CHudPause.eAnimTabState DefaultTab = Game.HudPause.CHudPause.eAnimTabState.MAIN;
			bool PauseRequested = false;
			switch (InputMapId)
			{
				case InputHandler.CID_CATEGORY_INGAME:
					PauseRequested = InputHandler.PlayerInput.Game_Pause();

					// Pause takes priority. The map button is checked only when pause was not
					// pressed, and it opens the pause menu on the MAP tab.
					if (!PauseRequested) //Input Map overlap
					{
						PauseRequested = InputHandler.PlayerInput.Game_Map();
						if (PauseRequested) //Jump to Map Page if Map Button was pressed
						{
							DefaultTab = Game.HudPause.CHudPause.eAnimTabState.MAP;
						}
					}

					break;
				case InputHandler.CID_CATEGORY_WORLDMAP:
					PauseRequested = InputHandler.PlayerInput.Worldmap_Pause();
					break;
			}

			if ( !PauseRequested || m_HudPause == null ) 
			{
				return;
			}

			// Stored before opening so that HandleBack knows where to return; this logic is passed
			// as the pause callback.
			this.m_MenuBackScreen = _screenBack;
			
			m_HudPause.EnablePause(this, DefaultTab);
			
		}

		public virtual void ProcessBack()
		{
			CLogicStarter.HandleBack(this);
		}
	}
}

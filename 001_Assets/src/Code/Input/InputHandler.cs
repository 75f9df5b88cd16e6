/*
 * Singleton MonoBehaviour that owns one InputDeviceRewired per player slot and the list of enabled
 * Rewired map categories. Awake loads the Rewired scene additively when it isn't already present.
 * The setup of maps, devices, stats text and controller events runs then or later in
 * OnSceneLoaded, and only after that does IsReady turn true. Update refreshes every device each
 * frame. Callers get devices through PlayerInput or InputForPlayer, which fall back to a shared
 * no-input device. Each change to the enabled categories is applied to all players' controller
 * maps by RestoreMaps, and category 0 always stays in the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Rewired;
using Rewired.Integration.UnityUI;

namespace Game.Input
{
	public class InputHandler : MonoBehaviour
	{
		//---------------------------------------------------------------------------------------------------------------------------------------------
		// static
		//---------------------------------------------------------------------------------------------------------------------------------------------
		private static string			s_rewiredScene = "Code/Input/Scene/RewiredInput";
		/// <summary>
		/// The device array is sized from this when the component is created, so changing it later
		/// doesn't resize an existing handler.
		/// </summary>
		public static int				MAX_PLAYERS = 4;
		public const int				CID_CATEGORY_MENUS = 1;
		public const int				CID_CATEGORY_INGAME = 2;
		public const int				CID_CATEGORY_WORLDMAP = 8;

		private static InputHandler		s_instance = null;

		private static int				s_NumRequiredPlayers = 1;
        private InputDeviceRewired[]	m_RewiredPlayerDevice = new InputDeviceRewired[MAX_PLAYERS];
		private List<int>				m_EnabledMaps = new List<int>();

		/// <summary>
		/// Shared fallback returned whenever a slot has no attached device, so the lookups below
		/// never return null.
		/// </summary>
		private static InputDeviceNoInput s_NoInputDevice = new InputDeviceNoInput();

		private bool					m_OnSceneLoadRegistered = false;
		private bool					m_DevicesInitialized	= false;

		private bool					m_bIsReady				= false;

		private Text					m_RewiredStats			= null;

		public static void InitInputHandler()
		{
			if (Instance == null)
			{
				return;
			}
			// Needs to be called once to ensure availability of the input handler component, has to be called after ResourceManager
			s_instance = Instance;
		}

		/// <summary>
		/// Uses the cached instance first, then one found in the loaded scenes, and otherwise
		/// builds a new GameObject with the component. The checks use Unity's object test, so a
		/// destroyed instance counts as missing. Unity runs Awake inside AddComponent, so setup
		/// starts before this getter returns.
		/// </summary>
		public static InputHandler Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = FindObjectOfType<InputHandler>();
					if(s_instance != null && s_instance.name != "InputHandler(selfCreated)")
					{
						s_instance.name = "InputHandler(fromScene)";
					}
				}
				if (!s_instance)
				{
					GameObject singletonObject = new GameObject();
					s_instance = singletonObject.AddComponent<InputHandler>();
					if (!s_instance)
					{
						Destroy(singletonObject);
					}
					else
					{
						singletonObject.name = "InputHandler(selfCreated)";
					}
						
				}
				return s_instance;
			}
		}
		
		public static bool IsReady
		{
			get
			{
				if(Instance == null)
				{
					return false;
				}
				return Instance.m_bIsReady;
			}
		}

		/// <summary>
		/// A second instance returns early and never becomes the singleton. The Rewired scene
		/// counts as present if it is loaded by name or is the active scene. If it is absent, setup
		/// waits for OnSceneLoaded.
		/// </summary>
		private void Awake()
		{
			if(s_instance != null && s_instance != this)
			{
				return;
			}

			s_instance = this;
			DontDestroyOnLoad(s_instance.gameObject);

            // The initial categories are 0 and menus, applied to the maps once setup runs.
            m_EnabledMaps.Add(0);
            m_EnabledMaps.Add(CID_CATEGORY_MENUS);

            bool rewiredSceneLoaded = false;
            Scene rewiredScene = SceneManager.GetSceneByName(s_rewiredScene);
            if (rewiredScene.isLoaded)
            {
                rewiredSceneLoaded = true;
            }
            Scene activeScene = SceneManager.GetActiveScene();
            if (rewiredSceneLoaded == false && activeScene.path.Contains(s_rewiredScene))
            {
                rewiredSceneLoaded = true;
            }
			if (rewiredSceneLoaded == false)
            {
                Debug.Log("Loading Rewired Scene");
                SceneManager.sceneLoaded += OnSceneLoaded;
                m_OnSceneLoadRegistered = true;
                SceneManager.LoadScene(s_rewiredScene, LoadSceneMode.Additive);
			}
			else
			{
				SetupInitialPlatformMaps();
				InitDevices();
				InitRewiredStats();
                ReInput.ControllerConnectedEvent += JoystickConnected;
                ReInput.ControllerPreDisconnectEvent += JoystickPreDisconnected;
                ReInput.ControllerDisconnectedEvent += JoystickDisconnected;
                m_bIsReady = true;
			}
		}

		/// <summary>
		/// Always false here, so RestoreMaps turns off every joystick map with the Switch layout
		/// and leaves the other joystick maps to the category check.
		/// </summary>
		private bool IsSwitch
		{
			get
			{
				return false;
			}
		}

		
		/// <summary>
		/// Returns a copy, so callers can change it without touching the live list.
		/// </summary>
		public List<int> GetEnabledMaps()
		{
			return new List<int>(m_EnabledMaps);
		}
		
		/// <summary>
		/// Replaces the whole list, adds category 0 if the caller left it out, and reapplies the
		/// maps.
		/// </summary>
		public void SetEnabledMaps(List<int> _enabledMaps)
		{
			m_EnabledMaps.Clear();
			m_EnabledMaps.AddRange(_enabledMaps);
			if(m_EnabledMaps.Contains(0) == false)
			{
				m_EnabledMaps.Add(0);
			}
			RestoreMaps();
		}
		
		/// <summary>
		/// Zero or negative ids leave only category 0 enabled.
		/// </summary>
		public void SetSingleMapEnabeldByCategoryId(int _categoryId)
		{
			m_EnabledMaps.Clear();
			m_EnabledMaps.Add(0);
			if(_categoryId != 0 && _categoryId >= 0)
			{
				m_EnabledMaps.Add(_categoryId);
			}
			RestoreMaps();
		}
		
		/// <summary>
		/// Negative ids are ignored, and category 0 can't be disabled because false is forced to
		/// true.
		/// </summary>
		public void SetMapEnabeldByCategoryId(int _categoryId, bool _bEnabled)
		{
			if(_categoryId < 0)
			{
				return;
			}
			if(_categoryId == 0)
			{
				if(_bEnabled == false)
				{
					_bEnabled = true;
				}
			}
			
			bool bContained = m_EnabledMaps.Contains(_categoryId);
			
			if(_bEnabled && !bContained)
			{
				m_EnabledMaps.Add(_categoryId);
			}
			if(!_bEnabled && bContained)
			{
				m_EnabledMaps.Remove(_categoryId);
			}
			RestoreMaps();
		}
		
		private void SetupInitialPlatformMaps()
		{
			RestoreMaps();
		}

		/// <summary>
		/// For each Rewired player, a map is enabled exactly when its category is in the list;
		/// joystick maps are also filtered by layout against IsSwitch. Only maps whose state
		/// differs are written.
		/// </summary>
		private void RestoreMaps()
		{
			for(int iPlayer = 0; iPlayer < ReInput.players.playerCount; ++iPlayer)
			{
				IList<ControllerMap> maps = ReInput.players.GetPlayer(iPlayer).controllers.maps.GetAllMaps();
				foreach(ControllerMap map in maps)
				{
					bool bEnabled = m_EnabledMaps.Contains(map.categoryId);
					if(map.controllerType == ControllerType.Joystick)
					{
						int iLayoutId = map.layoutId;
						if (iLayoutId == RewiredConsts.LayoutConst.Joystick.SWITCH)
						{
							if(bEnabled && !IsSwitch)
							{
								bEnabled = false;
							}
						}
						else
						{
							if(bEnabled && IsSwitch)
							{
								bEnabled = false;
							}
						}
					}
					if(map.enabled != bEnabled)
					{
						map.enabled = bEnabled;
					}
				}
			}
		}

		/// <summary>
		/// Runs once. Each slot gets the PlayerMouse at the same index on the current EventSystem's
		/// RewiredStandaloneInputModule, and slots beyond its mice get null. EventSystem.current
		/// must exist, because its gameObject is read directly.
		/// </summary>
		private void InitDevices()
		{
			if (m_DevicesInitialized)
			{
				return;
			}

			RewiredStandaloneInputModule inputModule = UnityEngine.EventSystems.EventSystem.current.gameObject.GetComponent<RewiredStandaloneInputModule>();
			Rewired.Components.PlayerMouse[] playerMouse = new Rewired.Components.PlayerMouse[m_RewiredPlayerDevice.Length];
			for (int index = 0; index < m_RewiredPlayerDevice.Length; index++)
			{
				playerMouse[index] = null;
				if(inputModule != null && index < inputModule.PlayerMice.Count)
				{
					playerMouse[index] = inputModule.PlayerMice[index];
				}
			}

			for (int index = 0; index < m_RewiredPlayerDevice.Length; index++)
			{
				m_RewiredPlayerDevice[index] = new InputDeviceRewired(index, playerMouse[index]);
			}
		
			m_DevicesInitialized = true;
		}

		/// <summary>
		/// Looks up a Text on an object named RewiredStats and hides it.
		/// </summary>
		private void InitRewiredStats()
		{
			if(m_RewiredStats == null)
			{
				GameObject rewiredObj = GameObject.Find("RewiredStats");
				if(rewiredObj != null)
				{
					m_RewiredStats = rewiredObj.GetComponent<Text>();
				}
				if(m_RewiredStats != null)
				{
					m_RewiredStats.gameObject.SetActive(false);
				}
			}
		}

		private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
		{
			// Scene.name holds only the file name, so the containment test matches the full scene
			// path held in s_rewiredScene.
			if (s_rewiredScene.Contains(scene.name))
			{
				SetupInitialPlatformMaps();
				InitDevices();
				InitRewiredStats();
                ReInput.ControllerConnectedEvent += JoystickConnected;
                ReInput.ControllerPreDisconnectEvent += JoystickPreDisconnected;
                ReInput.ControllerDisconnectedEvent += JoystickDisconnected;
                m_bIsReady = true;
            }
        }
                
        /// <summary>
        /// Reapplies the maps so a newly connected joystick follows the enabled categories and the
        /// layout filter.
        /// </summary>
        private void JoystickConnected(ControllerStatusChangedEventArgs args)
        {
            if (args.controllerType == ControllerType.Joystick)
            {
                RestoreMaps();

                if (args.controller != null)
                {
                    Debug.Log("Connect for Joystick: " + args.controllerId + " - " + args.controller.id);
                }
                else
                {
                    Debug.Log("Connect for Joystick: " + args.controllerId);
                }
            }
        }

        private void JoystickPreDisconnected(ControllerStatusChangedEventArgs args)
        {

        }

        private void JoystickDisconnected(ControllerStatusChangedEventArgs args)
        {
            if (args.controllerType == ControllerType.Joystick)
            {
                if (args.controller != null)
                {
                    Debug.Log("Dissconnect for Joystick: " + args.controllerId + " - " + args.controller.id);
                }
                else
                {
                    Debug.Log("Dissconnect for Joystick: " + args.controllerId);
                }
            }
        }

        private void Start()
		{
		}

		/// <summary>
		/// Only the active singleton cleans up: it clears the static reference, drops the
		/// scene-load handler and unloads the Rewired scene.
		/// </summary>
		protected virtual void OnDestroy()
		{
			if(s_instance != this) return;
			s_instance = null;

			if(m_OnSceneLoadRegistered)
			{
				m_OnSceneLoadRegistered = false;
				SceneManager.sceneLoaded -= OnSceneLoaded;
			}
			SceneManager.UnloadScene(s_rewiredScene);
		}
		
		protected virtual void Update()
		{
			// update internal input from player
			for (int i = 0; i < m_RewiredPlayerDevice.Length; i++)
			{
				if (m_RewiredPlayerDevice[i] != null)
				{
					// Rumble advances with unscaled time, so it keeps running while the game is
					// paused; InternalUpdate then refreshes the device's flags.
					m_RewiredPlayerDevice[i].UpdateRumble(Time.unscaledDeltaTime);
					m_RewiredPlayerDevice[i].InternalUpdate();
				}
			}
			UpdateRewiredStats();
		}

		public void OnInputModuleUpdate()
		{
			for (int i = 0; i < m_RewiredPlayerDevice.Length; i++)
			{
				if (m_RewiredPlayerDevice[i] != null)
				{
					m_RewiredPlayerDevice[i].OnInputModuleUpdate();
				}
			}
		}
		
		private void UpdateRewiredStats()
		{
		}

		private void TraceSwitchSingleJoyconDisconnect()
		{
		}


		//-------------------------------------------------------------------------------------------------
		// Input Method
		//-------------------------------------------------------------------------------------------------
		protected virtual InputDevice FetchInputForPlayer(int _id)
		{
			// Out-of-range ids, empty slots and devices with no attached controller all get the
			// no-input device.
			if (_id >= 0 && _id < m_RewiredPlayerDevice.Length && m_RewiredPlayerDevice[_id] != null && m_RewiredPlayerDevice[_id].IsAttached())
			{
				return m_RewiredPlayerDevice[_id];
			}
			
			return s_NoInputDevice;
		}
		
		public static int RequiredPlayers
		{
            get { return s_NumRequiredPlayers; }
            set {
                // Clamped to the range 1 to MAX_PLAYERS; for example, 0 becomes 1 and 7 becomes 4.
                s_NumRequiredPlayers = Mathf.Clamp(value, 1, MAX_PLAYERS);
            }
		}

        public static InputDevice PlayerInput
        {
            get {
                if (Instance != null)
                {
                    return Instance.FetchInputForPlayer(0);
                }
                return s_NoInputDevice;
            }
        }

        public static InputDevice InputForPlayer(int _id)
		{
			if (Instance != null)
			{
				return Instance.FetchInputForPlayer(_id);
			}
			return s_NoInputDevice;
		}

        public static Color GetPlayerColor(int _id) 
		{
			return GetColor(_id);
		}

        /// <summary>
        /// Ids 0 to 3 map to blue, red, yellow and green; any other id gives white.
        /// </summary>
        public static Color GetColor(int _colorId)
        {
            switch (_colorId)
            {
                default:
                    return Color.white;
                case 0:
                    return Color.blue;
                case 1:
                    return Color.red;
                case 2:
                    return Color.yellow;
                case 3:
                    return Color.green;
            }
        }

        public static void ShowControllerApplet()
        {
        }

    }
}

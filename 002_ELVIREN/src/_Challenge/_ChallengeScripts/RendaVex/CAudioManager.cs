/*
 * Resolves sound names to CCategorizedAudio instances and plays, stops, fades and mutes them.
 * Lookup goes from live instances to cached prefab assets to a Resources load under the settings'
 * runtime paths, and only when all of these fail does it fall back to CRandomAudio containers.
 * Per-category volume and mute arrays, indexed by AudioCategory, are the values that audios read
 * back when their UpdateVolume or UpdateMute is called. Each manager tick runs UpdateAudio on the
 * registered audios and moves a ducking multiplier that lowers the categories in
 * m_DuckingCategories while any audio played with ducking is still sounding. OnAddManager must run
 * before any other member, because it builds the arrays, the settings reference and the parent
 * container.
 */
using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

//-----------------------------------------------------------------------------------------
public class CAudioManager : CDralaviaManagerBase {

	//-----------------------------------------------------------------------------------------
	private const CDralaviaLogType LOGTYPE = CDralaviaLogType.WWISE;

	/// <summary>
	/// Invoked after SetCategoryMute and SetMuteAllCategories, and only when IsValid accepts it.
	/// </summary>
	public CDralaviaGenericDelegate<Action>	OnMuteChanged;
	/// <summary>
	/// Invoked only by SetCategoryVolume; changes to the ducking multiplier do not raise it.
	/// </summary>
	public CDralaviaGenericDelegate<Action>	OnVolumeChanged;
	/// <summary>
	/// Invoked at the end of every OnUpdateManager tick, after the audio updates and the ducking
	/// step.
	/// </summary>
	public CDralaviaGenericDelegate<Action>	OnUpdateAudio;

	//-----------------------------------------------------------------------------------------
	private static CAudioManager					s_Instance						= null;

	/// <summary>
	/// Gates the warnings in Play, LoadAudioPrefabAndCreateGameObject, LoadRandomAudioPrefab and
	/// CreateGameObjectUnmanaged; the other warnings in this class are logged regardless.
	/// </summary>
	private bool									m_bLogWarningsEnabled			= true;
	public bool LogWarningsEnabled {
		get { return m_bLogWarningsEnabled; }
		set { m_bLogWarningsEnabled = value; }
	}

	/// <summary>
	/// Supplies RuntimePrefabPath and RuntimeRandomContainerPath, which are prepended to sound
	/// names for every Resources.Load of a sound.
	/// </summary>
	private CAudioManagerSettings					m_Settings						= null;
	public CAudioManagerSettings Settings {
		get { return m_Settings; }
	}

	/// <summary>
	/// Number of names in AudioCategory. Indexing the arrays by (int)category works only while the
	/// enum values run from 0 to this count minus one.
	/// </summary>
	private int										m_NumberOfAudioTypes			= 0;

	/// <summary>
	/// Raw user volumes in the range 0..1, before ducking; GetCategoryVolume applies the multiplier
	/// on read.
	/// </summary>
	private float[]									m_CategoryVolumes				= null;
	private bool[]									m_CategoryMutes					= null;

	/// <summary>
	/// Either the component found on the scene object, one assigned through GlobalAudioListener, or
	/// a fallback added to the container.
	/// </summary>
	private AudioListener							m_AudioListener					= null;
	/// <summary>
	/// Parent of every instance this class creates; CDontDestroyOnLoad is added so the instances
	/// belong to a persistent root.
	/// </summary>
	private GameObject								m_AudioPrefabsContainer			= null;
	/// <summary>
	/// Lowest value the ducking multiplier reaches while a primary audio plays.
	/// </summary>
	private float									m_DuckingVolume					= 0.4f;
	/// <summary>
	/// Seconds taken for the multiplier to go from 1 down to m_DuckingVolume.
	/// </summary>
	private float									m_DuckingFadeOutTime			= 0.2f;
	/// <summary>
	/// Seconds taken for the multiplier to go from m_DuckingVolume back up to 1.
	/// </summary>
	private float									m_DuckingFadeInTime				= 0.5f;
	/// <summary>
	/// Categories whose volume is scaled by m_DuckingCurrentMultiplier in GetCategoryVolume.
	/// </summary>
	private AudioCategory[]							m_DuckingCategories				= new AudioCategory[] { AudioCategory.Speech };

	/// <summary>
	/// Audios started with ducking through the private Play. While the list is non-empty the
	/// multiplier falls; when it empties the multiplier rises.
	/// </summary>
	private List<CCategorizedAudio>					m_DuckingPrimaryAudios			= null;
	/// <summary>
	/// float.MinValue makes Time.time minus it huge, so before any ducking the time checks in
	/// OnUpdateManager are past their window.
	/// </summary>
	private float									m_DuckingFadeOutStartTime		= float.MinValue;
	private float									m_DuckingFadeInStartTime		= float.MinValue;
	/// <summary>
	/// 1 means no ducking; the value stays within m_DuckingVolume..1.
	/// </summary>
	private float									m_DuckingCurrentMultiplier		= 1;

	/// <summary>
	/// Scratch copy of m_VolumeUpdateAudios. Iterating the copy lets UpdateAudio add to or remove
	/// from the list without invalidating a foreach over it.
	/// </summary>
	private CCategorizedAudio[]						m_TempCopy						= new CCategorizedAudio[64];

	/// <summary>
	/// Prefab assets keyed by sound name; these are loaded assets, not scene instances.
	/// </summary>
	private Dictionary<string, GameObject>			m_AudioPrefabs					= new Dictionary<string, GameObject>();
	/// <summary>
	/// One live instance per sound name. Name-based lookups, StopAll, the mute updates and Clear
	/// all work from this map.
	/// </summary>
	private Dictionary<string, CCategorizedAudio>	m_CategorizedAudios				= new Dictionary<string, CCategorizedAudio>();

	/// <summary>
	/// CRandomAudio components on loaded prefab assets, keyed by name; they are not instantiated.
	/// </summary>
	private Dictionary<string, CRandomAudio>		m_RandomAudioPrefabs			= new Dictionary<string, CRandomAudio>();

	/// <summary>
	/// Clear destroys the game object of each entry and then empties the list.
	/// </summary>
	private List<CRandomAudio>						m_RandomAudioInstances			= new List<CRandomAudio>();

	/// <summary>
	/// Audios that receive UpdateAudio every tick and UpdateVolume on volume or ducking changes.
	/// </summary>
	private List<CCategorizedAudio>					m_VolumeUpdateAudios			= new List<CCategorizedAudio>(400);

	/// <summary>
	/// Most recently started audio for each priority group name.
	/// </summary>
	private Dictionary<string, CCategorizedAudio>	PlayPrioStorage					= new Dictionary<string, CCategorizedAudio>();

	//-----------------------------------------------------------------------------------------
	public void RegisterVolumeUpdate(CCategorizedAudio _audio) {

		// A null audio is ignored.
		if (_audio == null) {
			return;
		}

		// The list check is linear, so registering costs O(n), but a duplicate is never added.
		if (m_VolumeUpdateAudios.Contains(_audio)) {
			return; // do not add it multiple times
		}

		m_VolumeUpdateAudios.Add(_audio);
	}
	//-----------------------------------------------------------------------------------------
	public void RemoveVolumeUpdate(CCategorizedAudio _audio) {

		if (_audio == null) {
			return;
		}

		// Unregistered audios are ignored, which makes repeated removal harmless.
		int i = m_VolumeUpdateAudios.IndexOf(_audio);

		if (i<0) {
			return;
		}

		m_VolumeUpdateAudios.RemoveAt(i);
	}

	//-----------------------------------------------------------------------------------------
	public void ClearPlayPrioStorage() {
		PlayPrioStorage.Clear();
	}

	//-----------------------------------------------------------------------------------------
	public CCategorizedAudio GetPlayingAudioForPrio(string _prio) {

		// A null or empty group never has an entry.
		if (string.IsNullOrEmpty(_prio)) {
			return null;
		}

		if (PlayPrioStorage.ContainsKey(_prio) == true) {

			CCategorizedAudio ca = PlayPrioStorage[_prio];

			// A stored audio that has finished yields null, but its entry is kept until it is
			// overwritten or ClearPlayPrioStorage runs.
			if (ca != null && ca.IsPlaying()) {
				return ca;
			}
		}

		return null;
	}

	//-----------------------------------------------------------------------------------------
	public void SetPlayingAudioForPrio(CCategorizedAudio _audio) {

		if (_audio == null) {
			return;
		}

		// PriorityData must be non-null; audios without a group name are not stored.
		string prio = _audio.PriorityData.PriorityGroup;

		if (string.IsNullOrEmpty(prio)) {
			return;
		}

		// Replaces any earlier audio of the same group, so only the latest one is tracked.
		if (PlayPrioStorage.ContainsKey(prio) == true) {

			PlayPrioStorage[prio] = _audio;

		} else {

			PlayPrioStorage.Add(prio, _audio);
		}
	}

	//-----------------------------------------------------------------------------------------
	public IEnumerable<string> GetAllManagedAudioPrefabs() {
		// Returns the live key collection, so enumerating it while sounds load throws.
		return m_AudioPrefabs.Keys;
	}

	//-----------------------------------------------------------------------------------------
	public IEnumerable<string> GetAllManagedRandomAudioPrefabs() {
		return m_RandomAudioPrefabs.Keys;
	}

	//-----------------------------------------------------------------------------------------
	public static CAudioManager Instance {
		get {
			return s_Instance;
		}
	}

	//-----------------------------------------------------------------------------------------
	protected override void OnAddManager() {

		// Last manager added becomes the singleton; OnRemoveManager clears it.
		s_Instance = this;

		// Sizes both arrays and sets how many entries Serialize writes.
		m_NumberOfAudioTypes = System.Enum.GetNames(typeof(AudioCategory)).Length;

		m_CategoryVolumes = new float[m_NumberOfAudioTypes];
		m_CategoryMutes = new bool[m_NumberOfAudioTypes];

		for (int i = 0; i < m_NumberOfAudioTypes; i++) {
			m_CategoryVolumes[i] = 1.0f;
			m_CategoryMutes[i] = false;
		}


		// The listener is looked up by scene object name. If that object is absent, the fallback
		// below creates one.
		GameObject audioListenerGameObject= GameObject.Find("AudioListenerGameObject");

		if (audioListenerGameObject != null) {
			m_AudioListener = audioListenerGameObject.GetComponent<AudioListener>();
		}

		// Load Audio Settings
		GameObject settingsGO = (GameObject)Resources.Load("Sounds/AudioPrefab");
		
		// Three resource paths are tried in order: Sounds/AudioPrefab, then Audio/AudioPrefab,
		// then AudioPrefab.
		if (settingsGO == null) {
			settingsGO = (GameObject)Resources.Load("Audio/AudioPrefab");
		}
		
		if (settingsGO == null) {
			settingsGO = (GameObject)Resources.Load("AudioPrefab");
		}


		// At least one of the three AudioPrefab resources must exist; if none does, settingsGO is
		// null and this line throws.
		m_Settings = settingsGO.GetComponent<CAudioManagerSettings>();


		m_AudioPrefabsContainer = new GameObject("AudioPrefabsContainer");
		m_AudioPrefabsContainer.AddComponent<CDontDestroyOnLoad>();

		// Guarantees a listener exists even when the scene provides none.
		if (m_AudioListener == null) {
			m_AudioListener = m_AudioPrefabsContainer.AddComponent<AudioListener>();
		}

		// Created here rather than at the field, so ducking works only after OnAddManager.
		m_DuckingPrimaryAudios = new List<CCategorizedAudio>();
	}
	

	//---------------------------------------------------------------------------------------------
	public void Serialize(MemoryStream _ms) {

		// Stream layout is the int count, then a float volume and a bool mute per category. With
		// three categories that is 3, v0, m0, v1, m1, v2, m2.
		CUtils.WriteToStream(_ms, m_NumberOfAudioTypes);

		for (int i = 0; i < m_NumberOfAudioTypes;i++) {
			CUtils.WriteToStream(_ms, m_CategoryVolumes[i]);
			CUtils.WriteToStream(_ms, m_CategoryMutes[i]);
		}
	}

	//---------------------------------------------------------------------------------------------
	public void DeSerialize(MemoryStream _ms) {

		// Values go through the setters, so each volume is clamped again, audios refresh, and the
		// change events fire once per category read.
		int fromStreamTotal = CUtils.ReadFromStreamInt(_ms);

		for (int i = 0; i < fromStreamTotal; i++) {
			SetCategoryVolume((AudioCategory)i, CUtils.ReadFromStreamFloat(_ms));
			SetCategoryMute((AudioCategory)i, CUtils.ReadFromStreamBool(_ms));
		}
	}

	//-----------------------------------------------------------------------------------------
	protected override void OnRemoveManager() {
		// Clears the singleton and asks Unity to unload assets that no longer have references.
		s_Instance = null;
		Resources.UnloadUnusedAssets();
	}
	
	//-----------------------------------------------------------------------------------------
	public void DeactivateGlobalAudioListener() {
		// The listener reference is kept, so ActivateGlobalAudioListener can re-enable it later.
		if (m_AudioListener != null) {
			m_AudioListener.enabled = false;
		}
	}

	//-----------------------------------------------------------------------------------------
	public void ActivateGlobalAudioListener() {
		if (m_AudioListener != null) {
			m_AudioListener.enabled = true;
		}
	}

	//-----------------------------------------------------------------------------------------
	public AudioListener GlobalAudioListener {
		get {
			return m_AudioListener;
		}
		set {
			m_AudioListener = value;
		}
	}

	//-----------------------------------------------------------------------------------------
	public List<CCategorizedAudio> GetByMatchingNameRegularExpression(string regularExpression) {
		List<CCategorizedAudio> categorizedAudios = new List<CCategorizedAudio>();
		return categorizedAudios;
	}

	//-----------------------------------------------------------------------------------------
	public CCategorizedAudio PlayAndFadeIn(string _Name, PlayType _PlayType, float _FadeDuration) {
		// Resolves the name, plays the sound once at full path, and then starts a fade-in.
		GameObject go = GetGameObject(_Name);
		
		CCategorizedAudio ca = null;
		
		if (go != null) {
			ca = go.GetComponent<CCategorizedAudio>();
			Play(ca, _PlayType, false);
		}
		else {
			CRandomAudio ra = GetRandomAudio(_Name);
			if (ra != null) {
				// Random containers are played through their own Play, with ducking off.
				ca = ra.Play(-1, _PlayType, 0, false);
			}
		}
		
		if (ca != null) {

			// FadeValue is also zeroed here because Fade leaves it untouched when the AudioSource
			// is not playing.
			ca.FadeValue = 0.0f;
			Fade(ca, _FadeDuration, FadeType.IN);
			return ca;
		}

		CDralaviaDebug.LogWarning("PlayAndFadeIn(...) no such sound: " + _Name, CDralaviaLogType.WWISE);	
		return null;
	}

	//-----------------------------------------------------------------------------------------
	public CCategorizedAudio FetchAudio(string _Name) {
		// Creates the instance if needed and sets m_KeepGameObject, so the sound is loaded without
		// being played.
		GameObject go = GetGameObject(_Name);	
		
		if (go != null) {
			CCategorizedAudio ca = go.GetComponent<CCategorizedAudio>();
			ca.m_KeepGameObject = true;
			return ca;
		}

		CRandomAudio ra = GetRandomAudio(_Name);
		if (ra!=null) {
			// For a random container, all variants are preloaded and null is returned, since there
			// is no single audio to hand back.
			ra.PreloadAll();
			return null;
		}
		
		CDralaviaDebug.LogWarning("LoadAudio(...) no such sound: " + _Name, CDralaviaLogType.WWISE);	
		return null;
	}

	//-----------------------------------------------------------------------------------------
	public bool IsPlaying(string _Name) {
		
		// Only existing instances are checked; an unloaded name reports false without being
		// loaded.
		GameObject go = SearchExistingGameObjects(_Name);
		
		if (go != null) {
			
			CCategorizedAudio ca = go.GetComponent<CCategorizedAudio>();
			
			if (ca != null && ca.IsPlaying() == true) {
				return true;
			}
		}
		
		return false;
	}

	//-----------------------------------------------------------------------------------------
	public bool Pause(string _Name) {
		
		// As with IsPlaying, only an existing instance can be paused; false is returned otherwise.
		GameObject go = SearchExistingGameObjects(_Name);
		
		if (go != null) {
			
			CCategorizedAudio ca = go.GetComponent<CCategorizedAudio>();
			
			if (ca != null) {
				return ca.Pause();
			}
		}
		
		return false;
	}

	//-----------------------------------------------------------------------------------------
	public bool UnPause(string _Name) {
		
		GameObject go = SearchExistingGameObjects(_Name);
		
		if (go != null) {
			
			CCategorizedAudio ca = go.GetComponent<CCategorizedAudio>();
			
			if (ca != null) {
				return ca.Unpause();
			}
		}
		
		return false;
	}

	//-----------------------------------------------------------------------------------------
	public CCategorizedAudio TryPlay(string _Name) {
		return TryPlay(_Name, PlayType.Once);
	}

	//-----------------------------------------------------------------------------------------
	public CCategorizedAudio TryPlay(string _Name, PlayType _PlayType) {
		
		GameObject existingGameObject = SearchExistingGameObjects(_Name);
		
		if (existingGameObject != null) {
		
			CCategorizedAudio ca = existingGameObject.GetComponent<CCategorizedAudio>();
			if (ca != null) {
				ca.IsPlaying();
			}
		}
		
		// Always plays through the same resolution as Play, loading the prefab if needed.
		return Play(_Name, _PlayType);
	}

	//-----------------------------------------------------------------------------------------
	public CCategorizedAudio PlayWithAction(string _Name, Action<object[]> _Action, object[] _Params) {

		// Only categorized audios are considered here, not random containers, and the audio is not
		// added to the ducking list.
		CCategorizedAudio ca = GetCategorizedAudio(_Name);

		if (ca != null) {
			ca.Action = _Action;
			ca.ActionParams = _Params;

			// PlayType is forced to Once, whatever the audio was set to before.
			ca.PlayType = PlayType.Once;
			ca.Play();
			return ca;
		}

		CDralaviaDebug.LogWarning("PlayWithAction(): No such sound-prefab: " + _Name, CDralaviaLogType.WWISE);	
		return null;
	}
	
	//-----------------------------------------------------------------------------------------
	public CCategorizedAudio Play(string _Name) {
		return Play(_Name, PlayType.Once, false);
	}
	
	//-----------------------------------------------------------------------------------------
	public CCategorizedAudio Play(string _Name, PlayType _PlayType) {
		return Play(_Name, _PlayType, false);
	}
	
	//-----------------------------------------------------------------------------------------
	public CCategorizedAudio Play(string _Name, PlayType _PlayType, bool _Ducking) {
		return Play(_Name, _PlayType, 0, _Ducking);
	}
	
	//-----------------------------------------------------------------------------------------
	public CCategorizedAudio Play(string _Name, PlayType _PlayType, float _DelayInSeconds) {
		return Play(_Name, _PlayType, _DelayInSeconds, false);
	}
	
	//-----------------------------------------------------------------------------------------
	public CCategorizedAudio Play(string _Name, PlayType _PlayType, float _DelayInSeconds, bool _Ducking) {
		
		// GetGameObject loads and instantiates on a miss, so the first Play of a name costs a
		// Resources.Load.
		GameObject go = GetGameObject(_Name);
		
		if (go != null) {
			
			CCategorizedAudio ca = go.GetComponent<CCategorizedAudio>();
			
			if (ca != null) {
				// With a positive delay nothing is started here. The delay, play type and ducking
				// flag are stored on the audio, and m_DuckingPrimaryAudios is not touched.
				if (_DelayInSeconds > 0) {
					ca.DelayTimeDuration = _DelayInSeconds;
					ca.PlayType = _PlayType;
					ca.Ducking = _Ducking;
					return ca;
				}
				else {
					return Play(ca, _PlayType, _Ducking);
				}
			}

		} else {
			// Random containers are tried only when no categorized prefab could be resolved. A
			// game object without a CCategorizedAudio falls through to the warning instead.
			CRandomAudio ra = GetRandomAudio(_Name);
			if (ra != null) {
				return ra.Play(-1, _PlayType, 0, _Ducking);
			}
		}

		if (m_bLogWarningsEnabled) {
			CDralaviaDebug.LogWarning("No such sound-prefab: " + _Name, CDralaviaLogType.WWISE);
		}

		return null;
	}
	
	//-----------------------------------------------------------------------------------------
	private CCategorizedAudio Play(CCategorizedAudio ca, PlayType _PlayType, bool _Ducking) {
		ca.PlayType = _PlayType;
		ca.Play();
				
		if (_Ducking) {
			// No duplicate check is made, so the same audio may be listed more than once.
			m_DuckingPrimaryAudios.Add(ca);
			// Only the first primary starts the fade-out clock; later primaries do not restart it.
			// For example, a second ducked sound 0.1 s after the first leaves the fade at its
			// current point.
			if (m_DuckingPrimaryAudios.Count==1) {
				m_DuckingFadeOutStartTime = Time.time;
			}
		}

		return ca;
	}
	
	//-----------------------------------------------------------------------------------------
	private GameObject SearchExistingGameObjects(string _Name) {
		
		CCategorizedAudio ca;
		// TryGetValue leaves ca null on a miss.
		m_CategorizedAudios.TryGetValue(_Name, out ca);
		
		if (ca != null) {
			return ca.gameObject;
		}

		return null;
	}
	
	//-----------------------------------------------------------------------------------------
	private GameObject SearchExistingPrefabs(string _Name) {
		
		GameObject go;
		// Instantiates from the cached asset. The Add below throws ArgumentException if the name
		// is already registered, so GetGameObject checks live instances first.
		if (m_AudioPrefabs.TryGetValue(_Name, out go)) {
			
			GameObject go2 = GameObject.Instantiate(go);
			go2.name = _Name;
			go2.transform.parent = m_AudioPrefabsContainer.transform;
			
			m_CategorizedAudios.Add(_Name, go2.GetComponent<CCategorizedAudio>());
			
			return go2;
		}
		
		return null;
	}
	
	//-----------------------------------------------------------------------------------------
	private GameObject LoadAudioPrefabAndCreateGameObject(string _Name) {
		// The resource path is the settings prefix followed directly by the name, with no
		// separator added.
		GameObject go = Resources.Load(m_Settings.RuntimePrefabPath + _Name) as GameObject;
		
		if (go != null) {
			
			// Renames the loaded asset itself, so clones of it carry the sound name.
			go.name = _Name;
			
			// The asset is cached so that, after DestroyGameObject, the name is re-instantiated
			// without another Resources.Load.
			m_AudioPrefabs.Add(_Name, go);
			
			GameObject go2 = GameObject.Instantiate(go);
			
			go2.transform.parent = m_AudioPrefabsContainer.transform;
			
			CCategorizedAudio ca = go2.GetComponent<CCategorizedAudio>();
			// Init runs before the audio is registered, so a name lookup never returns an
			// uninitialised instance from this path.
			ca.Init();
			
			go2.name = _Name;
			
			m_CategorizedAudios.Add(_Name, ca);
			
			return go2;
		}
		
		if (m_bLogWarningsEnabled) {
			CDralaviaDebug.LogWarning("Could not find CCategorizedAudio prefab with name: " + m_Settings.RuntimePrefabPath + _Name, CDralaviaLogType.WWISE);
		}

		return null;
	}

	//-----------------------------------------------------------------------------------------
	public GameObject CreateGameObjectUnmanaged(GameObject prefab) {
		// The clone is parented under the container but not registered in m_CategorizedAudios.
		// Name lookups, StopAll, the mute updates and Clear therefore never reach it.
		GameObject clone = GameObject.Instantiate(prefab);
				
		clone.transform.parent = m_AudioPrefabsContainer.transform;

		CCategorizedAudio ca = clone.GetComponent<CCategorizedAudio>();
		// Keep is forced on, so ownership of the clone stays with the caller.
		ca.m_KeepGameObject = true;
		ca.Init();

		return clone;
	}

	//-----------------------------------------------------------------------------------------
	public GameObject CreateGameObjectUnmanaged(string _Name) {
		
		GameObject go;
		// The asset is cached on first load even though the instance made from it stays unmanaged.
		if (!m_AudioPrefabs.TryGetValue(_Name, out go)) {
			go = Resources.Load(m_Settings.RuntimePrefabPath + _Name) as GameObject;
			if (go != null) {
				go.name = _Name;
				m_AudioPrefabs.Add(_Name, go);
			}
		}

		// Unity's bool conversion also treats a destroyed asset as missing. Unlike the managed
		// path, this failure logs an error.
		if (!go) {
			if (m_bLogWarningsEnabled) {
				CDralaviaDebug.LogError("Could not find CCategorizedAudio prefab with name: " + m_Settings.RuntimePrefabPath + _Name, CDralaviaLogType.WWISE);
			}
			return null;
		}

		return CreateGameObjectUnmanaged(go);
	}

	//-----------------------------------------------------------------------------------------
	public CRandomAudio GetRandomAudio(string _Name) {

		CRandomAudio ra = null;
		// Failed loads are not cached, so every call for an unknown name retries Resources.Load
		// and warns again.
		if (!m_RandomAudioPrefabs.TryGetValue(_Name, out ra)) {
			ra = LoadRandomAudioPrefab(_Name);
		}

		return ra;
	}

	//-----------------------------------------------------------------------------------------
	private CRandomAudio LoadRandomAudioPrefab(string _Name) {

		GameObject go = (GameObject)Resources.Load(m_Settings.RuntimeRandomContainerPath + _Name);
		
		if (go != null) {

			// Returns the component on the loaded asset, not a scene instance; use
			// CreateRandomAudioGameObject to get a copy.
			CRandomAudio randomAudio = go.GetComponent<CRandomAudio>();

			// Setting name on a component renames its game object.
			randomAudio.name = _Name;

			m_RandomAudioPrefabs.Add(_Name, randomAudio);
			
			return randomAudio;
		}

		if (m_bLogWarningsEnabled) {
			CDralaviaDebug.LogWarning("CAudioManager.LoadRandomAudioPrefab(...): Could not find CRandomAudio prefab with name: " + _Name, CDralaviaLogType.WWISE);
		}

		return null;
	}

	//-----------------------------------------------------------------------------------------
	public CRandomAudio CreateRandomAudioGameObject(string _Name) {
		return CreateRandomAudioGameObject(_Name, m_AudioPrefabsContainer.transform);
	}

	//-----------------------------------------------------------------------------------------
	public CRandomAudio CreateRandomAudioGameObject(string _Name, Transform _parent) {
		CRandomAudio ra = GetRandomAudio( _Name );
		// Unity's bool conversion rejects both null and destroyed components.
		if ( !ra ) {
			return null;
		}

		return CloneRandomAudioGameObject( ra.gameObject, _parent);
	}

	//-----------------------------------------------------------------------------------------
	public CRandomAudio CloneRandomAudioGameObject( GameObject _prefab, Transform _parent ) {
		// The local transform is reset after parenting, so the clone sits at the parent's origin
		// with unit scale and no rotation.
		GameObject go = UnityEngine.Object.Instantiate( _prefab );
		if ( go != null ) {
			go.transform.parent = _parent;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			go.transform.localEulerAngles = Vector3.zero;

			return go.GetComponent<CRandomAudio>();
		}

		return null;
	}

	//-----------------------------------------------------------------------------------------
	public GameObject GetGameObject(string _Name) {
		
		// Lookup order is live instance, then cached prefab instantiated, then a Resources load
		// instantiated; null is returned only when all three fail.
		GameObject go = SearchExistingGameObjects(_Name);
		
		if (go == null) {
			
			go = SearchExistingPrefabs(_Name);
			
			if (go == null) {

				go = LoadAudioPrefabAndCreateGameObject(_Name);
			}
		}
		
		return go;
	}
	
	//-----------------------------------------------------------------------------------------
	private GameObject CreateGameObject(string _Name) {
		
		// Skips the live-instance check and always creates a new instance.
		GameObject go = SearchExistingPrefabs(_Name);
		
		if (go == null) {
			
			go = LoadAudioPrefabAndCreateGameObject(_Name);
		}
		
		return go;
	}

	//-----------------------------------------------------------------------------------------
	public void StopAndCancelCallback(string _Name) {
		Stop(_Name, true, true);
	}

	//-----------------------------------------------------------------------------------------
	public void Stop(string _Name) {
		Stop(_Name, true, false);
	}
		
	//-----------------------------------------------------------------------------------------
	public void Stop(string _Name, bool _DoWarn, bool _bCancelCallback) {

		// GetCategorizedAudio instantiates unloaded sounds, so stopping an unknown but loadable
		// name creates an instance just to stop it. The warning appears only when loading fails.
		CCategorizedAudio ca = GetCategorizedAudio(_Name);

		if (ca!=null) {
			// Clearing Action and ActionParams before Stop keeps a completion callback from firing
			// for this stop.
			if (_bCancelCallback) {
				ca.Action = null;
				ca.ActionParams = null;
			}
			ca.Stop();
			return;
		}

		if (_DoWarn) {
			CDralaviaDebug.LogWarning("CAudioManager.Stop(...): Did not find sound with name: " + _Name, CDralaviaLogType.WWISE);
		}
	}

	//-----------------------------------------------------------------------------------------
	public void StopVariant( string _Name ) {

		// Uses an ordinal, case-sensitive substring test: "Step" matches both "Step_01" and
		// "FootStep".
		foreach ( KeyValuePair<string,CCategorizedAudio> pair in m_CategorizedAudios ) {
			if ( pair.Key.Contains( _Name ) ) {
				if ( pair.Value != null ) {
					pair.Value.Stop();
				}
			}
		}
	}


	//-----------------------------------------------------------------------------------------
	public void StopAll() {
		foreach (CCategorizedAudio ca in m_CategorizedAudios.Values) {
			// Calls AudioSource.Stop directly rather than CCategorizedAudio.Stop, and leaves keep
			// flags and callbacks as they are.
			ca.AudioSource.Stop();
		}
	}

	//-----------------------------------------------------------------------------------------
	public void StopAndClearCategory(AudioCategory audioCategory) {
		foreach (CCategorizedAudio ca in m_CategorizedAudios.Values) {
			if (ca.m_AudioCategory == audioCategory) {
				// The keep and not-yet-played flags are cleared before Stop, so Stop sees them as
				// false.
				ca.m_KeepGameObject = false;
				ca.m_KeepPrefab = false;
				ca.NotYetPlayed = false;
				ca.Stop();
			}
		}
	}

	//-----------------------------------------------------------------------------------------
	public void StopAndClearAll() {
		foreach (CCategorizedAudio ca in m_CategorizedAudios.Values) {
			ca.m_KeepGameObject = false;
			ca.m_KeepPrefab = false;
			ca.NotYetPlayed = false;
			ca.Stop();
		}
	}

	//-----------------------------------------------------------------------------------------
	public float GetCategoryVolume(AudioCategory audioCategory) {
		float ducking = 1;
		// Example: Speech at 0.8 while the multiplier is 0.4 returns 0.32, and every other
		// category at 0.8 returns 0.8.
		foreach (AudioCategory cat in m_DuckingCategories) {
			if (cat==audioCategory) {
				ducking = m_DuckingCurrentMultiplier;
			}
		}
		return m_CategoryVolumes[(int) audioCategory] * ducking;
	}

	//-----------------------------------------------------------------------------------------
	public void SetCategoryVolume(AudioCategory audioCategory, float categoryVolume) {
		// Clamps to 0..1 and snaps values below 0.01 to silence: 0.005 becomes 0, 1.3 becomes 1,
		// and 0.5 is kept.
		if (categoryVolume < 0.01f) {
			categoryVolume = 0f;
		}
		else if (categoryVolume > 1) {
			categoryVolume = 1;
		}

		m_CategoryVolumes[(int)audioCategory] = categoryVolume;

		// Only registered audios are refreshed here, while mute changes reach every managed audio
		// in m_CategorizedAudios.
		foreach (CCategorizedAudio ca in m_VolumeUpdateAudios) {
			if (ca.m_AudioCategory == audioCategory) {
				ca.UpdateVolume();
			}
		}

		if (CDralaviaGenericDelegate<Action>.IsValid(OnVolumeChanged)) {
			OnVolumeChanged.Invoke();
		}
	}

	//-----------------------------------------------------------------------------------------
	public bool GetCategoryMute(AudioCategory audioCategory) {
		return m_CategoryMutes[(int)audioCategory];
	}

	//-----------------------------------------------------------------------------------------
	public void SetCategoryMute(AudioCategory _AudioCategory, bool _Mute) {
		
		// The value is stored first, so UpdateMute reads the new state.
		m_CategoryMutes[(int)_AudioCategory] = _Mute;

		foreach (CCategorizedAudio ca in m_CategorizedAudios.Values) {
			if (ca.m_AudioCategory == _AudioCategory) {
				ca.UpdateMute();
			}
		}

		if (CDralaviaGenericDelegate<Action>.IsValid(OnMuteChanged)) {
			OnMuteChanged.Invoke();
		}
	}

	//-----------------------------------------------------------------------------------------
	public void ToggleCategoryMute(AudioCategory audioCategory) {
		// Flips the stored value through SetCategoryMute, so audios refresh and OnMuteChanged
		// fires.
		SetCategoryMute(audioCategory, !m_CategoryMutes[(int)audioCategory]);
	}

	//-----------------------------------------------------------------------------------------
	public void SetMuteAllCategories(bool _Mute) {
		// All categories are set first and then every managed audio refreshes once, with a single
		// event.
		for (int i = 0; i < m_CategoryMutes.Length; i++) {
			m_CategoryMutes[i] = _Mute;
		}

		foreach (CCategorizedAudio ca in m_CategorizedAudios.Values) {
			ca.UpdateMute();
		}

		if (CDralaviaGenericDelegate<Action>.IsValid(OnMuteChanged)) {
			OnMuteChanged.Invoke();
		}
	}
	
	//-----------------------------------------------------------------------------------------
	public void FadeOutAndDestroyGameObject(string _Name, float _FadeDuration) {

		// Fade does nothing on a stopped sound, but m_KeepGameObject is cleared either way.
		CCategorizedAudio ca = GetCategorizedAudio(_Name);

		if (ca != null) {
			Fade(ca, _FadeDuration, FadeType.OUT);
			if (ca != null) {
				ca.m_KeepGameObject = false;
			}
		}
	}

	//-----------------------------------------------------------------------------------------
	public void FadeOutAndDestroyGameObjectAndPrefab(string _Name, float _FadeDuration) {

		CCategorizedAudio ca = GetCategorizedAudio(_Name);

		if (ca != null) {
			Fade(ca, _FadeDuration, FadeType.OUT);
			if (ca != null) {
				ca.m_KeepGameObject = false;
				ca.m_KeepPrefab = false;
			}
		}
	}

	//-----------------------------------------------------------------------------------------
	private CCategorizedAudio GetCategorizedAudio(string _Name) {

		GameObject go = GetGameObject(_Name);

		if (go != null) {
			return go.GetComponent<CCategorizedAudio>();
		}

		return null;
	}

	//-----------------------------------------------------------------------------------------
	public void Fade(CCategorizedAudio _CategorizedAudio, float _FadeDuration, FadeType _FadeType) {

		// A null audio or a stopped source leaves the fade state unchanged.
		if (_CategorizedAudio == null) {
			return;
		}

		if (_CategorizedAudio.AudioSource.isPlaying == false) {
			return;
		}

		_CategorizedAudio.FadingType = _FadeType;

		if (_FadeType == FadeType.IN) {
			
			_CategorizedAudio.FadeValue = 0;
			// Speed is the reciprocal of the duration: a 2 s fade-in moves FadeValue from 0 at
			// +0.5 per second, and a 2 s fade-out moves it from 1 at -0.5.
			_CategorizedAudio.FadeSpeedPerSecond = 1 / _FadeDuration;
		}
		else if (_FadeType == FadeType.OUT) {
			
			_CategorizedAudio.FadeValue = 1;
			_CategorizedAudio.FadeSpeedPerSecond = -1 / _FadeDuration;
		}
	}

	//-----------------------------------------------------------------------------------------
	public void Fade(string _Name, float _FadeDuration, FadeType _FadeType) {
		
		// Loads and instantiates on a miss, like Play, before fading.
		GameObject go = GetGameObject(_Name);
		
		if (go != null) {
			
			CCategorizedAudio ca = go.GetComponent<CCategorizedAudio>();
			
			if (ca != null) {
				
				Fade(ca, _FadeDuration, _FadeType);
				return;
			}
		}
		
		CDralaviaDebug.LogWarning("Fade(...) no such sound: " + _Name, CDralaviaLogType.WWISE);
	}
	
	//-----------------------------------------------------------------------------------------
	public void Clear() {

		// Destroys every managed instance and forgets every cached asset and random container;
		// Unity performs the destroys at the end of the frame.
		foreach (CCategorizedAudio ca in m_CategorizedAudios.Values) {
			GameObject.Destroy(ca.gameObject);
		}
		
		m_CategorizedAudios.Clear();
		
		m_AudioPrefabs.Clear();


		foreach (CRandomAudio ra in m_RandomAudioInstances) {
			GameObject.Destroy(ra.gameObject);
		}
		m_RandomAudioInstances.Clear();

		m_RandomAudioPrefabs.Clear();
	}

	//-----------------------------------------------------------------------------------------
	public void DestroyGameObject(string _Name) {

		CCategorizedAudio ca = null;
		
		// Only the instance is removed; the cached prefab stays, so the next Play recreates it
		// from m_AudioPrefabs.
		if (m_CategorizedAudios.TryGetValue(_Name, out ca)) {

			GameObject.Destroy(ca.gameObject);
			
			m_CategorizedAudios.Remove(_Name);
			
			return;
		}
		
		CDralaviaDebug.LogWarning("CAudioManager.DestroyGameObject(...) no gameobject with given name: " + _Name, CDralaviaLogType.WWISE);
	}

	//-----------------------------------------------------------------------------------------
	public void DestroyPrefab(string _Name) {

		GameObject go = null;
		// Only the cache entry is dropped; a live instance of the name keeps playing and stays
		// registered.
		if (m_AudioPrefabs.TryGetValue(_Name, out go)) {

			m_AudioPrefabs.Remove(_Name);
			return;
		}
		
		CDralaviaDebug.LogWarning("CAudioManager.DestroyPrefab(...) no prefab-gameobject with given name: " + _Name, CDralaviaLogType.WWISE);
	}

	//-----------------------------------------------------------------------------------------
	protected override void OnUpdateManager(float aTimeElapsed) {
		
		base.OnUpdateManager(aTimeElapsed);

		// Grows the buffer with 16 spare slots, for example 70 registered audios and a length of
		// 64 gives a new length of 86.
		if (m_TempCopy.Length < m_VolumeUpdateAudios.Count) {
			m_TempCopy = new CCategorizedAudio[m_VolumeUpdateAudios.Count + 16];
		}

		int cnt = 0;
		foreach (CCategorizedAudio ca in m_VolumeUpdateAudios) {
			m_TempCopy[cnt] = ca;
			++cnt;
		}

		// The count is read before the loop, so audios registered during this pass wait until the
		// next tick.
		int lastOne = m_VolumeUpdateAudios.Count;
		for (int i = 0; i < lastOne; ++i) {

			m_TempCopy[i].UpdateAudio(aTimeElapsed);
		}
		
		
		List<CCategorizedAudio> removeDuckingPrimaryAudios = null;

		// ducking
		foreach (CCategorizedAudio ca in m_DuckingPrimaryAudios) {
			
			// A primary whose source is gone or stopped is collected here and removed after the
			// loop, since removing inside the foreach would throw.
			if (ca.AudioSource == null || !ca.AudioSource.isPlaying) {
				
				if (removeDuckingPrimaryAudios == null) {
					removeDuckingPrimaryAudios = new List<CCategorizedAudio>(16);
				}
				
				removeDuckingPrimaryAudios.Add (ca);

				if (ca.AudioSource == null) {
					CDralaviaDebug.LogWarning("Update Ducking: AudioSource null", CDralaviaLogType.WWISE);
				}
			}
		}
		
		if (removeDuckingPrimaryAudios != null) {
			
			foreach ( CCategorizedAudio ca in removeDuckingPrimaryAudios ) {
				m_DuckingPrimaryAudios.Remove (ca);
			}
			
			// The fade-in clock starts only when this pass removed the last remaining primary.
			if (removeDuckingPrimaryAudios.Count > 0 && m_DuckingPrimaryAudios.Count == 0) {
				m_DuckingFadeInStartTime = Time.time;
			}
		}
		
		if (m_DuckingPrimaryAudios.Count == 0) {
			float t = Time.time - m_DuckingFadeInStartTime;
			// Fade-in formula with defaults is min(1, 0.4 + 0.6 / 0.5 * t): at t = 0.25 it gives
			// 0.7, and from t = 0.5 on it gives 1. Once the multiplier reaches 1 this block stops
			// running.
			if (t <= m_DuckingFadeInTime || m_DuckingCurrentMultiplier != 1) {
				m_DuckingCurrentMultiplier = Mathf.Min( 1, m_DuckingVolume + (1 - m_DuckingVolume) / m_DuckingFadeInTime * t );
				foreach (CCategorizedAudio ca in m_VolumeUpdateAudios) {
					ca.UpdateVolume();
				}
			}
		}
		else {
			float t = Time.time - m_DuckingFadeOutStartTime;
			// Fade-out formula with defaults is max(0.4, 1 - 0.6 / 0.2 * t): at t = 0.1 it gives
			// 0.7, and from t = 0.2 on it stays at 0.4. Updates stop once the floor is reached.
			if (t <= m_DuckingFadeOutTime || m_DuckingCurrentMultiplier != m_DuckingVolume) {
				m_DuckingCurrentMultiplier =  Mathf.Max( m_DuckingVolume, 1 - (1 - m_DuckingVolume) / m_DuckingFadeOutTime * t );
				foreach (CCategorizedAudio ca in m_VolumeUpdateAudios) {
					ca.UpdateVolume();
				}
			}
		}

		// Runs after ducking, so listeners see this tick's volumes.
		if (CDralaviaGenericDelegate<Action>.IsValid(OnUpdateAudio)) {
			OnUpdateAudio.Invoke();
		}
	}
}

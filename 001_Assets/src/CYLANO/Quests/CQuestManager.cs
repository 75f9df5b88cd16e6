/*
 * Singleton that owns all active quests, keyed by uid, plus the ids of completed quests. Init
 * loads the id-to-name table from QuestsMeta.json and the quest chain table. Selecting a save slot
 * clears everything and rebuilds the active quests from that slot's quest block. Quests are built
 * from Resources prefabs wrapped in a new game object carrying a CQuest, registered through
 * AddQuest, and polled on every manager update. Dirty or finished quests are serialized back into
 * the block and a save is triggered; finished ones are recorded, announced through the events and
 * destroyed.
 */
using System.Collections.Generic;
using Game;
using Game.Save;
using Game.Save.Data;
using UnityEngine;

public class CQuestManager : CDralaviaManagerBase
{
    /// <summary>
    /// Set in OnAddManager and cleared in OnRemoveManager, so it is null outside that window.
    /// </summary>
    private static CQuestManager s_Instance;
    /// <summary>
    /// Name prefix checked by IsTutorialQuest.
    /// </summary>
    public const string TutorialQuestPrefix = "Tut_";
    /// <summary>
    /// Resources path prefix: a quest named X loads its prefab from Data/Quests/X.
    /// </summary>
    public const string QuestPrefix = "Data/Quests/";
    public const string QuestChainsDataPath = "Assets/Data/Resources/Data/QuestChains_data.json";

    public static CQuestManager Instance
    {
         get
         { 
             return s_Instance;
         }
    }

    /// <summary>
    /// Gates the whole per-frame pass in OnUpdateManager. It starts false in OnAddManager, and this
    /// class never sets it true.
    /// </summary>
    public bool UpdatingEnabled { get; set; }

    private CQuestsBlockData m_questsBlockData;
    private bool m_QuestsEnabled = true;
    /// <summary>
    /// Quest id to quest name, filled once by LoadQuestsData. The name is also the prefab name and
    /// the quest game object name.
    /// </summary>
    private Dictionary<int, string> m_QuestIds = new Dictionary<int, string>();
    /// <summary>
    /// Ids of quests that ended successfully or were saved as done; the ids stay after the quest
    /// objects are destroyed.
    /// </summary>
    private List<int> m_CompletedQuests = new List<int>();
    /// <summary>
    /// Active quests keyed by uid. AddQuest rejects a second quest with the same uid, so each uid
    /// appears at most once.
    /// </summary>
    private Dictionary<int, CQuest> m_ActiveQuests = new Dictionary<int, CQuest>();
    private CQuestChainsData m_QuestChainsData;


    public CDralaviaGenericDelegate<System.Action<CQuest, bool>> OnQuestAdded;
    public CDralaviaGenericDelegate<System.Action<CQuest>> OnQuestRemoved;
    public CDralaviaGenericDelegate<System.Action<CQuest, bool>> OnQuestEnded;
    public CDralaviaGenericDelegate<System.Action<CQuest>> OnQuestAccepted;
    public CDralaviaGenericDelegate<System.Action<CQuest>> OnQuestAllConditionsComplete;
    public CDralaviaGenericDelegate<System.Action<CQuest, CStateInputContact>> OnQuestConditionComplete;
    public CDralaviaGenericDelegate<System.Action<string>> OnAdventureLevelLoaded;

    private static GameObject m_ParentGameObject;
    /// <summary>
    /// Created lazily and kept across scene loads, so quests parented under it survive level
    /// changes. Unity's null check reports a destroyed object as null, so a new one is created if
    /// the old one was destroyed.
    /// </summary>
    public static GameObject ParentQuestGameObject
    {
        get
        {
            if (m_ParentGameObject == null)
            {
                m_ParentGameObject = new GameObject("Quests");
                GameObject.DontDestroyOnLoad(m_ParentGameObject);
            }
            return m_ParentGameObject;
        }
    }

    public bool QuestsEnabled
    {
        get
        {
            return m_QuestsEnabled;
        }
    }

    protected override void OnAddManager()
    {
        base.OnAddManager();
        s_Instance = this;
        // Each selected slot leads to OnSaveDataSlotSelected, which rebuilds the quest set from
        // that slot.
        CSaveDataManager.Instance.OnSlotSelected += OnSaveDataSlotSelected;

        // Prevent any updates until new savegame is populated with current quests
        UpdatingEnabled = false;
        // With m_QuestsEnabled false, AddQuest also leaves any quest added from now on inactive.
        SetQuestUpdatesEnabled(false);
    }

    protected override void OnRemoveManager()
    {
        base.OnRemoveManager();
        s_Instance = null;
        CSaveDataManager.Instance.OnSlotSelected -= OnSaveDataSlotSelected;

    }

    public void Init()
    {
        LoadQuestsData();
        LoadQuestChainsData();
    }

    public void Clear()
    {
        //assumed to be equal to inActive and active states
        m_CompletedQuests.Clear();
        // Unity defers Destroy to the end of the frame, so the quest objects stay alive until
        // then, even though the dictionary is emptied at once.
        foreach (CQuest quest in m_ActiveQuests.Values)
        {
            GameObject.Destroy(quest.gameObject);
        }
        m_ActiveQuests.Clear();
    }

    public void ValidateQuestChains()
    {
        // If no main chain quest is active, we check whether there is new one that should be opened
        if (!HasActiveQuestOfChain("main"))
        {
            int nextQuestId = -1;
            // FindNextQuestInChain gives the first main-chain quest that is not yet completed. For
            // a chain 10, 11, 12 with only 10 completed it picks 11, which is then created as a
            // new quest.
            if (FindNextQuestInChain("main", out nextQuestId) && GetActiveQuestOrNull(nextQuestId) == null)
            {
                // start next quest
                CDralaviaDebug.LogWarning("Found new quest on main line for the player. Starting it.");
                string questId = GetQuestName(nextQuestId);
                CreateAndAddQuest(questId, true);
            }
        }
    }

    // load xml and instantiate vslbehaviour
    public CQuest CreateQuestFromPrefab(string _questPrefabName)
    {
        // GetQuestId throws for an unknown name before any load is tried.
        string prefabPath = QuestPrefix + _questPrefabName;
        int questId = GetQuestId(_questPrefabName);

        GameObject prefab = Resources.Load(prefabPath, typeof(GameObject)) as GameObject;
        if (prefab == null)
        {
            throw new GameConfigException("Failed to load " + prefabPath);
        }

        return CreateQuestFromPrefab(questId, prefab );
    }


    /// <summary>
    /// Builds the quest wrapper around an instance of the prefab. Unity failures to instantiate,
    /// and a missing CVslBehaviour, become GameConfigException.
    /// </summary>
    public CQuest CreateQuestFromPrefab( int _questId, GameObject _prefab )
    {
        string prefabPath = QuestPrefix + _prefab.name;
        GameObject vslObject = null;
        try
        {
            vslObject = GameObject.Instantiate(_prefab) as GameObject;
        }
        catch (System.Exception exception)
        {
            throw new GameConfigException("Exception during instantiate " + prefabPath, exception);
        }
        if (vslObject == null)
        {
            throw new GameConfigException("Failed to instantiate " + prefabPath);
        }
        CVslBehaviour vslBehaviour = vslObject.GetComponent<CVslBehaviour>();

        if (vslBehaviour == null)
        {
            throw new GameConfigException("CVSLBehaviour is missing CQuest component: " + prefabPath);
        }

        // The wrapper takes the prefab name, which Init uses for its fallback XML path.
        GameObject questWrapperHolder = new GameObject(_prefab.name);
        CQuest quest = questWrapperHolder.AddComponent<CQuest>();
        quest.VSLBehaviour = vslBehaviour;

        // Hierarchie: CQuest -> CVSLBehaviour -> PrefabName
        vslBehaviour.gameObject.transform.SetParent(questWrapperHolder.transform, false);
        // Runs after VSLBehaviour is set, because Init reads the XML asset through it.
        quest.Init();


        quest.transform.SetParent(CQuestManager.ParentQuestGameObject.transform, false);


        // Left inactive until AddQuest activates it according to m_QuestsEnabled.
        quest.gameObject.SetActive(false);
        // uid is set only after Init, so nothing in Init can rely on it.
        quest.uid = _questId;
        quest.enabled = true;
        return quest;
    }

    public void AddQuest(CQuest _quest, bool _newQuest)
    {
        // A duplicate uid is logged and the call ignored, leaving the quest already registered in
        // place.
        if (m_ActiveQuests.ContainsKey(_quest.uid))
        {
            CDralaviaDebug.LogError("Quest already added: " + _quest.uid);
            return;
        }

        _quest.gameObject.SetActive(m_QuestsEnabled);
        _quest.IsNew = _newQuest;
        // Starts the node graph, telling it whether the quest is new or restored from a save.
        _quest.OnQuestAdded(_newQuest);

        if (_newQuest)
        {
            // inform the player about the new quest by setting savegame dirty and sending him to the map
            _quest.SetDirty();
        }

        // Stored before OnQuestAdded fires, so handlers already find the quest through
        // GetActiveQuestOrNull.
        m_ActiveQuests[_quest.uid] = _quest;

        if (CDralaviaGenericDelegate<System.Action<CQuest, bool>>.IsValid(OnQuestAdded))
            OnQuestAdded.Invoke(_quest, _newQuest);
    }


    //parese xml and add behavior
    public CQuest CreateAndAddQuest(string _questPrefabName, bool _newQuest)
    {
        CQuest quest = CreateQuestFromPrefab(_questPrefabName);
        quest = DeserializeAndAddQuest(quest, _questPrefabName, _newQuest);
        return quest;
    }

    /// <summary>
    /// Only registers the quest; no saved state is applied here.
    /// </summary>
    public CQuest DeserializeAndAddQuest(CQuest _Quest, string _PrefabName, bool _NewQuest)
    {
        AddQuest(_Quest, _NewQuest);
        return _Quest;
    }

    /// <summary>
    /// Returns the name of the quest with the given global ID. The name is also the quest file name and the quest gameobject name.
    /// Can throw exceptions.
    /// </summary>
    public string GetQuestName(int id)
    {
        string name;
        if (!m_QuestIds.TryGetValue(id, out name))
        {
            throw new GameConfigException("Could not get quest name for id '" + id + "'!");
        }

        return name;
    }

    public IEnumerable<int> GetAllQuestIds()
    {
        return m_QuestIds.Keys;
    }

    public int GetQuestId(string name)
    {
        // Linear search over all ids that returns the first id mapped to the name. It throws
        // instead of returning -1 when nothing matches.
        foreach (KeyValuePair<int, string> kvp in m_QuestIds)
        {
            if (kvp.Value == name)
            {
                return kvp.Key;
            }
        }
        throw new GameConfigException("Could not get id for quest name '" + name + "'!");
    }

    public string GetQuestPath(int id)
    {
        // GetQuestName throws for unknown ids, so the empty result comes only from an id mapped to
        // an empty or null name.
        string quest = GetQuestName(id);
        return (!string.IsNullOrEmpty(quest)) ? QuestPrefix + quest : string.Empty;
    }

    public string GetQuestPath(string name)
    {
        // GetQuestId throws for unknown names, so this returns the prefixed path unless the name
        // is mapped to id -1.
        return (GetQuestId(name) != -1) ? QuestPrefix + name : string.Empty;
    }


    public bool IsQuestCompleted(int uid)
    {
        return m_CompletedQuests.Contains(uid);
    }

    /// <summary>
    /// Returns the live list, so a caller that changes it changes the manager's record.
    /// </summary>
    public List<int> CompletedQuests { get { return m_CompletedQuests; } }

    public int NumCompletedQuests() { return m_CompletedQuests.Count; }

    /// <summary>
    /// A live view of the dictionary; enumerating it while quests are added or removed throws.
    /// </summary>
    public Dictionary<int, CQuest>.ValueCollection ActiveQuestsList { get { return m_ActiveQuests.Values; } }

    public CQuest GetActiveQuestOrNull(int id)
    {
        if (m_ActiveQuests.ContainsKey(id))
            return m_ActiveQuests[id];

        return null;
    }


	public bool IsQuestOfCurrentChapter(string _prefabName)
    {
      // Returns true for every prefab name.
      return true;
	}

    public string GetActiveQuestTitle(int id)
    {
        CQuest quest = GetActiveQuestOrNull(id);
		if (quest != null) {
			return quest.GetTitle ();
		}
		return "!unknown quest: " + id + "!";
    }

    /// <summary>
    /// Toggling the game objects is how updates of active quests are paused or resumed. The flag
    /// also decides whether quests added later start active.
    /// </summary>
    public void SetQuestUpdatesEnabled(bool enabled)
    {
        m_QuestsEnabled = enabled;
        foreach (CQuest q in m_ActiveQuests.Values)
        {
            q.gameObject.SetActive(enabled);
        }
    }

    protected override void OnUpdateManager(float aTimeElapsed)
    {
        base.OnUpdateManager(aTimeElapsed);

        if (!UpdatingEnabled)
        {
            return;
        }

        // Finished quests are collected here and removed after the loop, because removing from
        // m_ActiveQuests while enumerating its values throws.
        List<CQuest> finishedQuests = null;
        foreach (CQuest quest in m_ActiveQuests.Values)
        {

            // A quest is saved when it is dirty or done. A done quest counts as completed only if
            // it succeeded: an end node reporting failure removes the quest without adding its id
            // to m_CompletedQuests.
            bool saveGameNeedsUpdate = quest.IsDirty;
            if (quest.IsDone)
            {
                saveGameNeedsUpdate = true;
                if (quest.IsSuccessfull)
                {
                    m_CompletedQuests.Add(quest.uid);
                }

                if (finishedQuests == null)
                {
                    finishedQuests = new List<CQuest>();
                }
                finishedQuests.Add(quest);
            }

            // info: this may update in some seconds after a state of the quest is filled.
            // that is needed because some quests are affected from more than one flag (used to be "isDirty")
            if (saveGameNeedsUpdate)
            {
                CSerializedQuest serializedQuest = quest.Serialize();
                // Block data exists only once a save slot has been selected.
                if (m_questsBlockData != null)
                {
                    m_questsBlockData.UpdateQuest(serializedQuest);
                }
             
                // Writing to disk is requested only while adventure logic is running; otherwise
                // the update stays in the block data.
                if (CAdvLogic.Current != null)
                {
                    CAdvLogic.Current.TriggerQuestAndLevelSave();
                }
            }
        }

        if (finishedQuests != null)
        {
			foreach (CQuest quest in finishedQuests)
            {
                if (quest.IsDone)
                {
                    // OnQuestEnded fires while the quest is still in m_ActiveQuests, and
                    // OnQuestRemoved fires after it has been taken out.
                    if (CDralaviaGenericDelegate<System.Action<CQuest, bool>>.IsValid(OnQuestEnded))
                        OnQuestEnded.Invoke(quest, quest.IsSuccessfull);

                    // Track achievements
                    TrackQuestFinishedAchievements(quest);
                }


                CDralaviaDebug.Log("Removing Quest " + quest + " because it is completed.");
                m_ActiveQuests.Remove(quest.uid);

                if (CDralaviaGenericDelegate<System.Action<CQuest>>.IsValid(OnQuestRemoved))
                    OnQuestRemoved.Invoke(quest);
                
                // Destruction is deferred to the end of the frame, so handlers above can still
                // read the quest.
                GameObject.Destroy(quest.gameObject);
            }
        }
    }

    protected override void OnLateUpdateManager()
    {
        base.OnLateUpdateManager();


    }

    public string[] GetQuestNames()
    {
        // Copies the names into a new array, in the dictionary's value order.
        string[] names = new string[m_QuestIds.Count];
        m_QuestIds.Values.CopyTo(names, 0);
        return names;
    }

    // Loads ID to quest name (used to be file name) mappings
    void LoadQuestsData()
    {
        // Each top-level key is a numeric quest id whose object carries a name. For example "7":
        // {"name": "Tut_Start"} maps 7 to Tut_Start, which IsTutorialQuest then reports as a
        // tutorial. Dictionary.Add throws if two keys parse to the same id.
        TextAsset textAsset = CDralaviaFileLoader.GetInstance().LoadFile<TextAsset>(CDralaviaFileLoader.LoadMode.AssetDatabase, "Assets/Data/Resources/Data/QuestsMeta.json", typeof(TextAsset)) as TextAsset;
        SimpleJSON.JSONNode jsonNode = SimpleJSON.JSON.Parse(textAsset.text);
        foreach (string key in jsonNode.Keys)
        {
            int questId = CNumberParser.ParseInt(key);
            string name = jsonNode[key]["name"];
            m_QuestIds.Add(questId, name);
            CDralaviaDebug.Log("Quest added: " + questId + " -> " + name);
        }
    }

    void LoadQuestChainsData()
    {
        SimpleJSON.JSONNode json = CMiscUtils.LoadJSONFromFile(QuestChainsDataPath);
        m_QuestChainsData = new CQuestChainsData(json);
    }

    /// <summary>
    /// True as soon as any active quest belongs to the chain.
    /// </summary>
    bool HasActiveQuestOfChain(string _chainId)
    {
        foreach (CQuest quest in m_ActiveQuests.Values)
        {
            if (m_QuestChainsData.IsQuestInChain(quest.uid, _chainId))
            {
                return true;
            }
        }
        return false;
    }

    public bool FindNextQuestInChain(string _chainId, out int _questId)
    {
        // Walks the chain in its stored order and returns the first quest id not in
        // m_CompletedQuests. It returns -1 and false when every listed quest is completed.
        for (int questIndex =m_QuestChainsData.GetChainLength(_chainId), i = 0; i < questIndex; ++i) {
            int questId = m_QuestChainsData.GetQuestOfChain(_chainId, i);
            if (!IsQuestCompleted(questId))
            {
                _questId = questId;
                return true;
            }
        }
        _questId = -1;
        return false;
    }


    public int FindIndexOfQuestInMainChain(int _questId)
    {
        return m_QuestChainsData.FindIndexOfQuestInChain(_questId, "main");
    }

    public bool IsTutorialQuest(int _questId)
    {
        // GetQuestName throws for unknown ids; beyond that, this is a plain prefix match on the
        // name.
        return GetQuestName(_questId).StartsWith(TutorialQuestPrefix);
    }

    public bool IsMainQuest(int _questId)
    {
        string chainId = m_QuestChainsData.FindChainOfQuest(_questId);
        // Quests of the tutorial chain count as main quests too.
        return chainId== "main" || chainId== "tutorial";
    }

    internal void NotifyQuestAllConditionsCompleted(CQuest _quest)
    {
        // The HUD sound plays only when a handler is registered.
        if (CDralaviaGenericDelegate<System.Action<CQuest>>.IsValid(OnQuestAllConditionsComplete))
        {
            CAudioManager.Instance.Play("sfx_quest_complete_hud");
            OnQuestAllConditionsComplete.Invoke(_quest);
        }
    }

    internal void NotifyQuestConditionCompleted(CQuest _quest, CStateInputContact _stateInputContact)
    {
        if(CDralaviaGenericDelegate<System.Action<CQuest, CStateInputContact>>.IsValid(OnQuestConditionComplete))
        {
            OnQuestConditionComplete.Invoke(_quest, _stateInputContact);
        }
    }

    internal void NotifyQuestAccepted(CQuest _quest)
    {
        if (CDralaviaGenericDelegate<System.Action<CQuest>>.IsValid(OnQuestAccepted))
        {
            OnQuestAccepted.Invoke(_quest);
        }
    }

    internal void NotifyAboutAdvLevelLoaded(string _sceneName)
    {
        if (CDralaviaGenericDelegate<System.Action<string>>.IsValid(OnAdventureLevelLoaded))
        {
            OnAdventureLevelLoaded.Invoke(_sceneName);
        }
    }

    internal bool IsQuestActive(CQuest _Quest)
    {
        return m_ActiveQuests.ContainsKey(_Quest.uid);
    }

    internal bool IsQuestActive(int _uid)
    {
        return m_ActiveQuests.ContainsKey(_uid);
    }

    void OnDeSerialize(CQuestsBlockData _blockData)
    {
        // Drops the previous slot's quests before the saved ones are rebuilt.
        Clear();

        foreach (CSerializedQuest serializedQuest in _blockData.SerializedQuests)
        {
            // Done quests are not rebuilt; only their id is recorded.
            if (serializedQuest.isDone)
            {
                m_CompletedQuests.Add(serializedQuest.uniqueId);
            }
            else
            {
                // GetQuestName and CreateQuestFromPrefab sit outside the try, so an unknown id or
                // a missing prefab stops the load of the remaining quests.
                string questName = GetQuestName(serializedQuest.uid);
                CQuest quest = CreateQuestFromPrefab(questName);
                try
                {
                    // error handling if questversion is wrong
                    if (serializedQuest.versionNumber != quest.VersionNumer )
                    {
                        throw new GameConfigException("Quest version mismatch: Savegame version: " + serializedQuest.versionNumber + " Current version: " + quest.VersionNumer); 
                    }

                    quest.DeSerialize(serializedQuest);
                    // Added as not new, so AddQuest does not mark restored quests dirty.
                    AddQuest(quest, false);
                }
                catch (System.Exception exception)
                {
                    // There were severe errors while deserializing the quest. We kill it and autocomplete it.
                    CDralaviaDebug.LogError("Failed deserializing quest " + serializedQuest.uid + " and trying to AUTOCOMPLETE it: " + exception);
                    GameObject.Destroy(quest.gameObject);
                    // A fresh instance is used so that none of the failed restore's node state
                    // carries over. AutoComplete then raises the state node's completion override.
                    quest = CreateQuestFromPrefab(questName);
                    AddQuest(quest, false);
                    quest.AutoComplete();
                }
            }
        }
    }

    private void TrackQuestFinishedAchievements(CQuest _quest)
    {
    }

    void OnSaveDataSlotSelected()
    {
        // Caches the slot's quest block, which OnUpdateManager later writes serialized quests
        // into, and rebuilds the quests from it.
        m_questsBlockData = Game.CSaveDataManager.Instance.GetCurrentSlot().GetQuestsData();
        OnDeSerialize(m_questsBlockData);
    }

}

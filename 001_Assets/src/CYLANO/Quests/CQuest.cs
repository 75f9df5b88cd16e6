/*
 * Wraps one quest. Init builds a node container from the quest's XML, caches its End, Start, State
 * and reward nodes, reads the version attribute and works out whether any node is persistent.
 * Every later call that touches the container needs Init to have run first; these include the
 * IsNew setter, SetDirty, OnQuestAdded, Update, Serialize and DeSerialize. XMLPath also needs
 * VSLBehaviour to be set first. Each Update advances the container and then recomputes IsDone from
 * the end node or a pending abort, which CQuestManager polls to save, record and remove the quest.
 * Text, image and progress queries forward to the state node and fall back to empty strings, null
 * arrays or NONE when it is missing.
 */
using System;
using System.Collections.Generic;
using Game.VSL;
using Dralavia.VSL;
using UnityEngine;
using Game;
using Game.Save.Data;
using Dralavia.Xml;
using XmlNode = Dralavia.Xml.XmlNode;

[System.Reflection.Obfuscation(Exclude = true)]
public class CQuest : CVslBehaviour
{
    /// <summary>
    /// Holds the XML asset that Init reads through XMLPath; CQuestManager sets it before calling
    /// Init.
    /// </summary>
    private CVslBehaviour m_VSLBehaviour;
    private CCylanoNodeContainer m_NodeContainer;
    /// <summary>
    /// Recomputed at the end of every successful Update: true once the end node reports done, or
    /// once Abort has set m_bAbortImmediately.
    /// </summary>
    private bool m_bIsDone = false;
    private bool m_IsNew;
    private bool m_Persistent;
    public int uid;
    private CQuestEndNode m_EndNode = null;
    private CQuestStartNode m_StartNode = null;
    private CQuestStateNode m_State = null;
    private CQuestCollectRewardNode m_RewardNode = null;
    private int m_VersionNumer;
    /// <summary>
    /// Set by Abort when the state node did not take the abort; it becomes IsDone on the next
    /// Update.
    /// </summary>
    private bool m_bAbortImmediately = false;
    private bool m_FirstUpdate = true;

    
    public CVslBehaviour VSLBehaviour
    {
        get { return m_VSLBehaviour; }
        set { m_VSLBehaviour = value; }
    }

    public TextAsset XMLPath
    {
        get { return m_VSLBehaviour.XMLAsset; }
        set 
        {        			
            m_VSLBehaviour.XMLAsset = value;
        }
    }


    void OnDestroy()
    {
        if (m_NodeContainer != null)
        {
            m_NodeContainer.OnFinished();
        }
    }

    public CCylanoNodeContainer NodeContainer
    {
        get { return m_NodeContainer; }
    }

    public bool IsDone
    {
        get { return m_bIsDone; }
    }

    public bool IsSuccessfull
    {
        get
        {
            // Without an end node the quest can only finish through Abort, and it then counts as
            // successful, so CQuestManager records it as completed.
            return m_EndNode == null || m_EndNode.IsSuccessfull;
        }
    }

    public bool IsNew
    {
        get
        {
            return m_IsNew;
        }
        set
        {
            // The container is marked dirty only on an actual change, so assigning the same value
            // again does not force a save.
            if (m_IsNew != value)
            {
                m_IsNew = value;
                SetDirty();
            }
        }
    }
    /// <summary>
    /// Reads the container, so calling it before Init throws a NullReferenceException.
    /// </summary>
    public bool IsDirty { get { return m_NodeContainer.Dirty; } }

    public bool IsPersistent { get { return m_Persistent; } }

    public CQuestStateNode StateNode { get { return m_State; } }
    public CQuestStartNode StartNode { get { return m_StartNode; } }
    public CQuestCollectRewardNode RewardNode { get { return m_RewardNode; } }

    public int VersionNumer
    {
        get
        {
            return m_VersionNumer;
        }
    }

    public void AcceptQuest()
    {
        // Going through the setter marks the quest dirty if it was new, before the manager fires
        // OnQuestAccepted.
        IsNew = false;
        CQuestManager.Instance.NotifyQuestAccepted(this);
    }

    public void CollectReward()
    {

        // Reads m_RewardNode without a null check, so this needs a reward node; GetRewardsOrNull
        // is the guarded way to reach the table.
        List<CResourceItemData> resourceItems = m_RewardNode.ResourceTable.GenerateResourceItems();
        for (int i = 0; i < resourceItems.Count; i++)
        {
            CResourceItemData itemData = resourceItems[i];

            // Money and car parts both go into the player's resource amounts. Items of any other
            // type are not applied here, but they are still passed to NotifyResourceGenerated
            // below.
            switch (itemData.type)
            {
                case Game.CTypes.EResourceType.MONEY:
                    SpawnMoney(itemData);
                    break;
                case Game.CTypes.EResourceType.CAR_PART:
                    SpawnCarPart(itemData);
                    break;
            }
        }

        CPlayerManager.Instance.NotifyResourceGenerated(Game.CTypes.EResourceGenerationCause.QuestReward, resourceItems);
    }

    private void SpawnMoney(CResourceItemData _itemData)
    {
        CPlayerManager.Instance.AdjustResourceAmount(_itemData);
    }

    private void SpawnCarPart(CResourceItemData _itemData)
    {
        CPlayerManager.Instance.AdjustResourceAmount(_itemData);
    }

    public CResourceTable GetRewardsOrNull()
    {
        if (m_RewardNode != null)
        {
            return m_RewardNode.ResourceTable;
        }
        return null;
    }

    public void OnQuestAdded(bool _isNew)
    {
        m_NodeContainer.OnVSLStarted(_isNew);
    }

    public void SetDirty()
    {
        m_NodeContainer.SetDirty();
    }

    public bool HasFinishedDescription { get { return HasState && m_State.QuestDescriptionFinishedLocaId != -1; } }

    public string GetDescriptionFinished()
    {
        if (m_State != null)
        {
            return m_State.DescriptionFinished;
        }
        return string.Empty;
    }

    public string GetDescription()
    {
        if (m_State != null)
        {
            return m_State.Description;
        }
        return string.Empty;
    }

    public string GetTitle()
    {
        if (m_State != null)
        {
            return m_State.Title;
        }
        return string.Empty;
    }

    /// <summary>
    /// Pairs the first false entry of GetStates with the text at the same index, so the state and
    /// text arrays must line up. For states [true, false, false] it returns true with text index 1.
    /// Without a state node GetStates returns null, so callers need HasState first.
    /// </summary>
    public bool GetFirstUnfullfilledStateText(out string text)
    {
        bool[] states = GetStates();
        for (int i = 0; i < states.Length; i++)
        {
            if (!states[i])
            {
                text = GetStateTexts()[i];
                return true;
            }
        }
        text = string.Empty;
        return false;
    }

    /// <summary>
    /// Same lookup as above, but it returns the progress text at the index of the first unmet
    /// state.
    /// </summary>
    public bool GetFirstUnfullfilledProgressText(out string text)
    {
        bool[] states = GetStates();
        for (int i = 0; i < states.Length; i++)
        {
            if (!states[i])
            {
                text = GetStateProgressTexts()[i];
                return true;
            }
        }
        text = string.Empty;
        return false;
    }

    public string[] GetStateTexts()
    {
        if (m_State != null)
        {
            return m_State.GetInputTexts();
        }
        return null;
    }
    public string[] GetStateTipTexts()
    {
        if (m_State != null)
        {
            return m_State.GetTipTexts();
        }
        return null;
    }
    public string[] GetStateProgressTexts()
    {
        if (m_State != null)
        {
            return m_State.GetInputProgressTexts();
        }
        return null;
    }

    public float[] GetStateProgressPercentages()
    {
        if (m_State != null)
        {
            return m_State.GetInputProgressPercentages();
        }
        return null;
    }

    public Sprite[] GetImages()
    {
        if (m_State != null)
        {
            return m_State.GetImages();
        }
        return null;
    }

    public Sprite[] GetTipImages()
    {
        if (m_State != null)
        {
            return m_State.GetTipImages();
        }
        return null;
    }

    public bool[] GetStates()
    {
        if (m_State != null)
        {
            return m_State.GetInputStates();
        }
        return null;
    }

    public Game.CTypes.EQuestGiver GetQuestGiver()
    {
        if (HasState)
        {
            return m_State.QuestGiver;
        }
        return Game.CTypes.EQuestGiver.NONE;
    }

    public bool HasState { get { return m_State != null; } }

    public void AutoComplete()
    {
        if (HasState)
        {
            // What the override does is left to the state node; this only raises its flag.
            m_State.OverrideQuestCompleted = true;
        }
        else
        {
            CDralaviaDebug.LogWarning("Cannot autocomplete quest " + this.uid + " because it has no state node.");
        }
        // Assigns the field rather than IsNew, so this step does not mark the container dirty.
        m_IsNew = false;
    }

    public void Abort()
    {
        // TriggerQuestAbort reports whether the state node took the abort. When it did, ending the
        // quest is left to the node graph.
        bool triggered = false;
        if (HasState)
        {
            triggered = m_State.TriggerQuestAbort();
        }
        if (!triggered)
        {
            // If there was no state node we need to abort the quest delayed so others can still react on it
            m_bAbortImmediately = true;
        }
    }

    public bool IsAutoCompleted()
    {
        return HasState && m_State.OverrideQuestCompleted;
    }

    public void Init()
    {
        m_NodeContainer = new CCylanoNodeContainer();
        m_NodeContainer.VslBehaviour = m_VSLBehaviour;
        m_NodeContainer.Quest = this;

        if(XMLPath != null)
        {
            m_NodeContainer.ParseXML(XMLPath);
        }
        else
        {
            // The fallback path is built from the game object name. CQuestManager names the
            // wrapper object after the prefab, so a prefab Foo reads
            // /Data/Resources/Data/Quests/Foo.xml.
            m_NodeContainer.ParseXML("/Data/Resources/Data/Quests/" + gameObject.name + ".xml");
        }
        // CQuestManager compares this root version attribute with the version stored in a save
        // game when it restores the quest.
        XmlHelper.ParseInt(m_NodeContainer.XmlDocument.DocumentElement, "version", out m_VersionNumer);
        // Store nodes for faster access
        m_EndNode = m_NodeContainer.GetNode("End") as CQuestEndNode;
        if (m_EndNode == null)
        {
            CDralaviaDebug.LogWarning("Could not find EndNode in quest XML: " + gameObject.name);
        }
        m_StartNode = m_NodeContainer.GetNode("Start") as CQuestStartNode;
        m_State = m_NodeContainer.GetNode("State") as CQuestStateNode;
        if (m_State == null)
        {
            CDralaviaDebug.LogWarning("Could not find StateNode in quest XML: " + gameObject.name);
        }
        // Unlike the three nodes above, which are looked up by name, the reward node is found by
        // its type.
        m_RewardNode = m_NodeContainer.GetNode<CQuestCollectRewardNode>();
        if (m_RewardNode == null)
        {
            CDralaviaDebug.LogWarning("Could not find RewardNode in quest XML: " + gameObject.name);
        }

        // Determine persistence
        m_Persistent = false;
        // The quest is persistent if any VSL node is: nodes reporting false, true and false give
        // true. Nodes that are not VSL nodes are ignored.
        foreach (CNode node in m_NodeContainer.Nodes)
        {
            CVSLNode vslNode = node as CVSLNode;
            if (vslNode != null)
            {
                m_Persistent = m_Persistent || vslNode.IsPersistent;
            }
        }
    }

    /// <summary>
    /// Same teardown as OnDestroy; both guard against Init not having run.
    /// </summary>
    public void OnFinished()
    {
        if (m_NodeContainer != null)
        {
            m_NodeContainer.OnFinished();
        }
    }

    public void Update()
    {
        try
        {
            m_FirstUpdate = false;
            // Exceptions from the node graph are rethrown wrapped with the quest uid. The line
            // below is then skipped, so m_bIsDone keeps its old value.
            m_NodeContainer.Update();
        }
        catch (Exception exception)
        {
            throw new GameLogicException("Error while updating CQuest " + uid, exception);
        }
        // Computed after the container update, so an end node that finished in this update is seen
        // by the manager on its next poll.
        m_bIsDone = (m_EndNode != null && m_EndNode.IsDone) || m_bAbortImmediately;
    }


    public CSerializedQuest Serialize()
    {
        // CQuestManager sets uid only after Init; the assert catches a quest serialized with uid
        // still at -1.
        CDralaviaDebug.Assert(uid != -1, "Quest uid is not set!");
        CSerializedQuest quest = new CSerializedQuest();

        quest.uid = uid;
        // quest version added to serialized quests for error handling
        quest.versionNumber = m_VersionNumer;
        quest.isDone = m_bIsDone;
        quest.isPersistent = m_Persistent;
        quest.isNew = IsNew;
        // The quest's own flags are written first, then the container adds its node state to the
        // same record.
        m_NodeContainer.SerializeToSaveGame(quest);
        return quest;
    }

    public void DeSerialize(CSerializedQuest _data)
    {
        try
        {
            // Goes through the setter, so a changed flag marks the quest dirty.
            IsNew = _data.isNew;
            m_NodeContainer.DeSerializeFromSaveGame(_data);
        }
        catch (Exception exception)
        {
            // CQuestManager's load catches this exception, then rebuilds and autocompletes the
            // quest.
            throw new GameConfigException("Failed deserializing quest " + _data.uid, exception);
        }
    }
}

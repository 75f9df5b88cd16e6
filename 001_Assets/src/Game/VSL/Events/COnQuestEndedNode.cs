/*
 * Turns each quest-ended notification from the quest manager into a queued event record. When that
 * record is processed, the node writes the quest's id, prefab name and success flag to its
 * outputs.
 */
using static Game.CTypes;
using Dralavia.VSL;

/// <summary>
/// Carries a snapshot of the ended quest, so several endings queued before processing each keep
/// their own values.
/// </summary>
public class COnQuestEndedEventData : CEventNodeBase.IEventData
{
    public string questPrefabName;
    public int questId;
    public bool bSuccessful;
}

/**
 * This node will trigger a output, when a quest has ended
 */
[VSLNode("On Quest Ended", "Events/", IsTriggerNode = true, CreateOutputExecutionNode = false)]
public class COnQuestEndedNode : CEventNodeBase
{
    [NodeOutputContactField("Successful")]
    private CBoolContact m_OutputSuccessful;

    [NodeOutputContactField("Quest Id")]
    private CIntContact m_OutputQuestId;

    [NodeOutputContactField("Quest Prefab Name")]
    private CStringContact m_OutputPrefabName;

    public override void Initialize(int id, string name)
    {
        base.Initialize(id, name);

        // Subscribes only in play mode; OnFinished unsubscribes as long as the manager instance
        // still exists.
        if (UnityEngine.Application.isPlaying)
            CQuestManager.Instance.OnQuestEnded += OnQuestEnded;
    }

    public override void OnFinished()
    {
        base.OnFinished();

        if (CQuestManager.Instance != null)
            CQuestManager.Instance.OnQuestEnded -= OnQuestEnded;
    }

    private void OnQuestEnded(CQuest _quest, bool _successful)
    {
        var ev = new COnQuestEndedEventData();
        ev.questId = _quest.uid;
        ev.questPrefabName = _quest.name;
        ev.bSuccessful = _quest.IsSuccessfull;
        AddEventData(ev);
    }

    protected override void ProcessEvent(IEventData _evt)
    {
        // The cast holds because OnQuestEnded is the only source of queued data for this node.
        var ev = (COnQuestEndedEventData)_evt;

        // Set output contacts
        m_OutputPrefabName.Value = ev.questPrefabName;
        m_OutputQuestId.Value = ev.questId;
        m_OutputSuccessful.Value = ev.bSuccessful;
    }
}

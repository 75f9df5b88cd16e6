/*
 * Queues a record for each loaded adventure level whose name passes an optional filter. When the
 * record is processed, the node publishes that level name on its output, and the base class then
 * fires OnEvent.
 */
using Dralavia.VSL;

/**
 * This node will trigger, when a level is loaded.
 */
[VSLNode("Adv Level Loaded","Events/",IsTriggerNode=true, CreateOutputExecutionNode=false)]
public class CLevelLoadedEventNode : CEventNodeBase {

    public class CAdvLevelLoadedEventData : IEventData
    {
        public string LevelName;

        public CAdvLevelLoadedEventData( string _levelName )
        {
            LevelName = _levelName;
        }
    }

    [NodeInputContactField("Filter Level Name")]
    private CStringContact m_InputLevelName;

    [NodeOutputContactField("Loaded Level Name")]
    private CStringContact m_OutputLevelName;

    public override void Initialize(int id, string name)
    {
        base.Initialize(id, name);

        // Subscribes only while the application is playing; OnFinished removes the handler if the
        // quest manager still exists.
        if (UnityEngine.Application.isPlaying)
        {
            CQuestManager.Instance.OnAdventureLevelLoaded += OnAdvLevelLoaded;
        }
    }

    public override void OnFinished()
    {
        base.OnFinished();

        if (CQuestManager.Instance != null)
        {
            CQuestManager.Instance.OnAdventureLevelLoaded -= OnAdvLevelLoaded;
        }
    }

    private void OnAdvLevelLoaded(string _levelName)
    {
        if (LevelNameMatchesFilter(_levelName))
        {
            var eventData = new CAdvLevelLoadedEventData(_levelName);
            AddEventData(eventData);
        }
    }

    private bool LevelNameMatchesFilter(string _levelName)
    {
        // An empty or null filter accepts every level; otherwise the names must match exactly by
        // ordinal, case-sensitive comparison, so the filter "Harbor" rejects "harbor".
        if (!string.IsNullOrEmpty(m_InputLevelName.Value) && _levelName != m_InputLevelName.Value)
            return false;

        return true;
    }

    protected override void ProcessEvent(IEventData _evt)
    {
        // The cast holds because OnAdvLevelLoaded is the only place that queues data for this
        // node.
        var loadedEventData = (CAdvLevelLoadedEventData)_evt;

        // Set output level name contact
        m_OutputLevelName.Value = loadedEventData.LevelName;
    }
}

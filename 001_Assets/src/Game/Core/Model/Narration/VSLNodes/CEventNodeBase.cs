using Dralavia.Utils;
using Dralavia.VSL;
using System.Collections.Generic;

/**
 * Base class for nodes that get to know about events from the game and process them one after another.
 */
public abstract class CEventNodeBase : CVSLNode
{
    /// <summary>
    /// Marker type for the queued event payloads that subclasses define.
    /// </summary>
    public interface IEventData
    {
    }

    /// <summary>
    /// A FIFO queue of events not yet processed.
    /// </summary>
    private List<IEventData> m_EventData = new List<IEventData>();

    [NodeOutputContactField("OnEvent")]
    protected CExecContact m_OutputContactOnEvent;

    public override void OnVSLStarted(bool _isNew)
    {
        base.OnVSLStarted(_isNew);

        // Requests an update at start so that events queued before the start get processed.
        ParentContainer.NotifyNodeNeedsUpdate(this);
    }

    protected void AddEventData(IEventData _eventData)
    {
        m_EventData.Add(_eventData);
        ParentContainer.NotifyNodeNeedsUpdate(this);
    }

    public override void Update()
    {
        base.Update();

        if (m_EventData.Count > 0)
        {
            var eventData = m_EventData[0];//take first from queue
            m_EventData.RemoveAt(0);

            // Only one event is handled per Update. Another update is requested before processing
            // so the remaining events are not left waiting.
            if (m_EventData.Count > 0)//if there are still entries left in the list...
            {
                //tell the Parent Container to keep updating
                ParentContainer.NotifyNodeNeedsUpdate(this);
            }

            ProcessEvent(eventData);

            // ProcessEvent sets the outputs first, so downstream nodes read this event's values.
            m_OutputContactOnEvent.Execute();
        }
    }

    protected abstract void ProcessEvent(IEventData _evt);
}

using System;
using System.Collections.Generic;

/// <summary>
/// Class for event dispatching.
/// </summary>
public class CDralaviaEventDispatcher
{
    //=================================================================================
    /// <summary>
    /// Default constructor, the dispatcher itself will be reported as source on event dispatching.
    /// </summary>
    public CDralaviaEventDispatcher()
    {
        m_source = this;
    }

    /// <summary>
    /// Set source object that will be reported on event dispatching.
    /// </summary>
    /// <param name="aSource">Object that should be reported as source when dispatching events.</param>
    public CDralaviaEventDispatcher(object aSource)
    {
        m_source = aSource;
    }


    //=================================================================================
    /// <summary>
    /// Add a listener to list which responds to events dispatched.
    /// </summary>
    /// <param name="aEventListener">Object implementing listener interface.</param>
    public void AddDralaviaEventListener(IDralaviaEventListener aEventListener)
    {
        // While listeners are being enumerated, additions are queued until the outermost dispatch
        // ends, so a listener added mid-dispatch misses the current event.
        if (m_bLockedForModification)
        {
            if (m_AddedListeners == null)
                m_AddedListeners = new List<IDralaviaEventListener>();

            m_AddedListeners.Add(aEventListener);
        }
        else
        {
            // Duplicates are kept, so a listener added twice receives each event twice.
            m_Listeners.Add(aEventListener);
        }
    }

    /// <summary>
    /// Remove listener from list of listeners.
    /// </summary>
    /// <param name="aEventListener">Object implementing listener interface.</param>
    public void RemoveDralaviaEventListener(IDralaviaEventListener aEventListener)
    {
        // Removals are queued likewise, so a listener removed mid-dispatch still receives the
        // current event and any nested ones.
        if (m_bLockedForModification)
        {
            if (m_RemovedListeners == null)
                m_RemovedListeners = new List<IDralaviaEventListener>();

            m_RemovedListeners.Add(aEventListener);
        }
        else
        {
            // Removes only the first occurrence of a listener added more than once.
            m_Listeners.Remove(aEventListener);
        }
    }

    /// <summary>
    /// Remove all registered listeners.
    /// </summary>
    public void RemoveAllDralaviaEventListeners()
    {
        // Replaces the list instead of clearing it, so a running dispatch keeps iterating the old
        // one. Queued additions and removals are still applied to the new list afterwards.
        m_Listeners = new List<IDralaviaEventListener>();
    }


    //=================================================================================
    /// <summary>
    /// Dispatch event with no data, source will be reported.
    /// </summary>
    /// <param name="aEventId">Event ID.</param>
    public void DispatchDralaviaEvent(int aEventId)
    {
        DispatchDralaviaEvent(m_source, aEventId, null);
    }

    /// <summary>
    /// Dispatch event with data.
    /// </summary>
    /// <param name="aEventId">Event ID.</param>
    /// <param name="aEventData">Data which should be dispatched.</param>
    public void DispatchDralaviaEvent(int aEventId, object aEventData)
    {
        DispatchDralaviaEvent(m_source, aEventId, aEventData);
    }

    /// <summary>
    /// Dispatch event with event data, source will be reported.
    /// </summary>
    /// <param name="aSource">Object that should be reported as event source.</param>
    /// <param name="aEventId">Event ID.</param>
    /// <param name="aEventData">Data which should be dispatched.</param>
    public void DispatchDralaviaEvent(object aSource, int aEventId, object aEventData)
    {
        // Restoring the saved flag lets dispatches nest. Only the call that found the list
        // unlocked unlocks it again.
        bool bWasLocked = m_bLockedForModification;
        m_bLockedForModification = true;

        // Dispatch to all listeners.
        foreach (IDralaviaEventListener listener in m_Listeners)
        {
            listener.OnDralaviaEvent(aSource, aEventId, aEventData);
        }

        m_bLockedForModification = bWasLocked;

        // A nested dispatch leaves pending changes to the outermost dispatch.
        if (bWasLocked)
            return;

        // Add listeners added while dispatching.
        if (m_AddedListeners != null)
        {
            // Additions are applied before removals. A listener that was not registered and is
            // both added and removed during one dispatch ends up unregistered.
            foreach (IDralaviaEventListener listener in m_AddedListeners)
            {
                m_Listeners.Add(listener);
            }

            m_AddedListeners = null;
        }

        // Remove listeners removed while dispatching.
        if (m_RemovedListeners != null)
        {
            foreach (IDralaviaEventListener listener in m_RemovedListeners)
            {
                m_Listeners.Remove(listener);
            }

            m_RemovedListeners = null;
        }
    }


    //=================================================================================
    private List<IDralaviaEventListener> m_Listeners = new List<IDralaviaEventListener>();
    private bool m_bLockedForModification; // True if list of listeners should not be modified.

    private List<IDralaviaEventListener> m_AddedListeners; // List of listeners added while dispatching.
    private List<IDralaviaEventListener> m_RemovedListeners; // List of listeners removed while dispatching.
    private object m_source = null; // The source that is passed along with the event.
    //=================================================================================
}

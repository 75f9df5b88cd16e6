/*
 * Runs queued popup logics strictly one at a time. QueueLogic only stores the type and parameters,
 * and the manager update adds the next entry through CLogicManager once no popup is active. The
 * listener callback frees the slot when that popup ends or all logics end, then calls
 * delegatePopupLogicDeactivated. Removing the manager drops the queue and the active popup.
 */
using System;
using System.Collections.Generic;

/** \brief	Shows popup logics one after another: a queued logic is added once the previous popup has ended. */
public class CLogicQueueManager : CDralaviaManagerBase, ILogicManagerListener
{
    private static CLogicQueueManager s_Instance = null;
    public static CLogicQueueManager Instance { get { return s_Instance; } }

    /// <summary> Called when a popup logic of the queue has ended. </summary>
    public Action delegatePopupLogicDeactivated;

    private Queue<KeyValuePair<Type, CLogicParams>> m_Queue = new Queue<KeyValuePair<Type, CLogicParams>>();
    private CLogic m_ActivePopup = null;

    protected override void OnAddManager()
    {
        s_Instance = this;
        CLogicManager.Instance.AddListener(this);
    }

    protected override void OnRemoveManager()
    {
        if (CLogicManager.Instance != null)
            CLogicManager.Instance.RemoveListener(this);
        m_Queue.Clear();
        m_ActivePopup = null;
        s_Instance = null;
    }

    public void QueueLogic(Type _LogicType, CLogicParams _Params)
    {
        m_Queue.Enqueue(new KeyValuePair<Type, CLogicParams>(_LogicType, _Params));
    }

    public bool IsAnyPopupLogicActive()
    {
        return m_ActivePopup != null;
    }

    public bool IsAnyLogicQueued()
    {
        return m_Queue.Count > 0;
    }

    protected override void OnUpdateManager(float aTimeElapsed)
    {
        if (m_ActivePopup == null && m_Queue.Count > 0)
        {
            var rNext = m_Queue.Dequeue();
            // If AddLogic returns null, no popup is marked active, and the next update dequeues
            // the following entry.
            m_ActivePopup = CLogicManager.Instance.AddLogic(rNext.Key, rNext.Value, false);
        }
    }

    public void OnLogicAction(CLogic _Logic, CLogicManager.EAction _Action)
    {
        // ENDALL frees the slot whatever logic is reported, while a plain END does so only for the
        // popup this manager added.
        bool bEnded = (_Action == CLogicManager.EAction.END && _Logic == m_ActivePopup) || _Action == CLogicManager.EAction.ENDALL;
        if (m_ActivePopup != null && bEnded)
        {
            m_ActivePopup = null;
            if (delegatePopupLogicDeactivated != null)
                delegatePopupLogicDeactivated();
        }
    }
}

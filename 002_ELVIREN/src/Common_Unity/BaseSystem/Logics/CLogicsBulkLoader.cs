/*
 * Add only collects logic types and parameters. BeginLoading then adds them all through
 * CLogicManager and listens for START actions. Once every added logic reports m_bStarted, it
 * unregisters and fires delegateAllLogicsStarted.
 */
using System;
using System.Collections.Generic;

/** \brief	Adds a batch of logics at once and calls delegateAllLogicsStarted when all of them have started. */
public class CLogicsBulkLoader : ILogicManagerListener
{
    public Action delegateAllLogicsStarted;

    private List<KeyValuePair<Type, CLogicParams>> m_ToLoad = new List<KeyValuePair<Type, CLogicParams>>();
    private List<CLogic> m_Loading = new List<CLogic>();

    public void Add(Type _LogicType, CLogicParams _Params)
    {
        m_ToLoad.Add(new KeyValuePair<Type, CLogicParams>(_LogicType, _Params));
    }

    public void BeginLoading()
    {
        foreach (var rEntry in m_ToLoad)
        {
            CLogic rLogic = CLogicManager.Instance.AddLogic(rEntry.Key, rEntry.Value, false);
            if (rLogic != null)
                m_Loading.Add(rLogic);
        }
        m_ToLoad.Clear();

        CLogicManager.Instance.AddListener(this);
        // Checking right away lets an empty batch, or one whose logics were all refused or have
        // already started, complete without waiting for an event.
        CheckAllStarted();
    }

    public void OnLogicAction(CLogic _Logic, CLogicManager.EAction _Action)
    {
        if (_Action == CLogicManager.EAction.START && m_Loading.Contains(_Logic))
            CheckAllStarted();
    }

    private void CheckAllStarted()
    {
        foreach (CLogic rLogic in m_Loading)
        {
            // A single unstarted logic is enough to keep waiting.
            if (!rLogic.m_bStarted)
                return;
        }
        CLogicManager.Instance.RemoveListener(this);
        m_Loading.Clear();

        if (delegateAllLogicsStarted != null)
            delegateAllLogicsStarted();
    }
}

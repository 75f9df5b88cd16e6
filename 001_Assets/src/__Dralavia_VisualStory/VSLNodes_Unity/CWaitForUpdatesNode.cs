/*
 * Node that asks CTimerManager to wait the input number of updates, then runs "On Wait Completed"
 * from the timer callback.
 */
using Dralavia.VSL;

[VSLNode("Wait For Updates", Description = "", Category = "Events/", CreateOutputExecutionNode = false)]
public class CWaitForUpdatesNode : CVSLNode
{
    [NodeInputContactField("Updates to Wait")]
    private CIntContact m_UpdatesToWait;

    [NodeOutputContactField("On Wait Completed")]
    private CExecContact m_Exec;

    public override void Update()
    {
        base.Update();
        // The timer name embeds the node ID.
        CTimerManager.Instance.AddWaitForUpdates(string.Format("Wait For Updates Node Id {0}", ID), m_UpdatesToWait.Value, OnCallback);
    }

    private void OnCallback(CTimerManager.STimer timer)
    {
        m_Exec.Execute();
    }
}

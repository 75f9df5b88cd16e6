/*
 * Visual-script node that waits for a quest, named by the QuestId input, to end. It then sets
 * Completed and Successful and fires OnQuestComplete. On the first Update it resolves the name to
 * a numeric id through the quest manager. If TriggerIfCompletedBefore is set and the quest is
 * already completed, the node fires at once; otherwise it subscribes to the quest manager's
 * OnQuestEnded event. Firing unsubscribes and clears the listening flag, and OnFinished also
 * unsubscribes.
 */
using Dralavia;
using Dralavia.VSL;

namespace Game
{
    [VSLNode("Wait for Quest Completed", "Quest/")]
    public class CWaitForQuestCompletedNode : CVSLNode
    {
        [NodeInputContactField("TriggerIfCompletedBefore")]
        private CBoolContact m_InputTriggerIfCompletedBefore;

        [NodeInputContactField("QuestId")]
        private CStringContact m_InputQuestId;

        [NodeOutputContactField("OnQuestComplete")]
        private CExecContact m_OutputOnQuestComplete;

        [NodeOutputContactField("Completed")]
        private CBoolContact m_OutputCompleted;

        [NodeOutputContactField("Successful")]
        private CBoolContact m_OutputSuccessful;

        private int m_questId;
        private bool m_bListeningForEvents;

        public override void Update()
        {
            base.Update();

            // The flag limits setup to one pass while waiting. Firing clears it, so the next
            // Update sets up the wait again.
            if (!m_bListeningForEvents)
            {
                m_bListeningForEvents = true;

                CDralaviaDebug.Assert(!string.IsNullOrEmpty(m_InputQuestId.Value), "QuestId-Input for WaitForQuestCompletedNode must not be empty!");
                m_questId = CQuestManager.Instance.GetQuestId(m_InputQuestId.Value);
                bool isCompleted = false;
                // The null check makes TriggerIfCompletedBefore optional. An immediate trigger
                // always reports success as true.
                if (m_InputTriggerIfCompletedBefore != null &&
                    m_InputTriggerIfCompletedBefore.Value &&
                    CQuestManager.Instance.IsQuestCompleted(m_questId))
                {
                    // Quest completed already before, so we can trigger immediately
                    isCompleted = true;
                    TriggerOnQuestComplete(true);
                }

                if (!isCompleted)
                {
                    // Quest completes during the time we are listening for it, so we need to trigger at that event
                    CQuestManager.Instance.OnQuestEnded += OnQuestEnded;
                }
            }
        }

        public override void OnFinished()
        {
            base.OnFinished();

            // Unsubscribing is skipped when no quest manager instance exists.
            if (CQuestManager.Instance != null)
                CQuestManager.Instance.OnQuestEnded -= OnQuestEnded;
        }

        private void OnQuestEnded(CQuest _quest, bool _success)
        {
            // Events for other quests are ignored. _success is passed through, so a failed quest
            // also fires the output, with Successful set to false.
            if (m_questId == _quest.uid)
                TriggerOnQuestComplete(_success);
        }

        private void TriggerOnQuestComplete(bool _success)
        {
            // Unsubscribing first keeps the handler from running twice for the same wait.
            CQuestManager.Instance.OnQuestEnded -= OnQuestEnded;

            m_bListeningForEvents = false;
            m_OutputCompleted.Value = true;
            m_OutputSuccessful.Value = _success;
            m_OutputOnQuestComplete.Execute();
        }
    }
}

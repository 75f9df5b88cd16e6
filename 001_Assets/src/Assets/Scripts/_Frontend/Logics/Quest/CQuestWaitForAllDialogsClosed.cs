/*
 * Visual-script node that fires On All Dialogs Closed once no popup GUI logic is active or queued,
 * no GUI logic is being created, and no running GUI logic is a popup or one of a set of extra
 * types. The extra types come from the static data list "AdditionalWaitForDialogsClosed" and from
 * the Additional Logics input, and they are resolved when the script starts. Update checks on each
 * call. While something is still open, Update subscribes once to logic-end and popup-deactivated
 * events so the output can fire as soon as the last dialog closes. Firing removes those
 * subscriptions, and OnFinished removes them too.
 */
using System;
using System.Collections.Generic;
using Dralavia;
using Dralavia.VSL;
using Dralavia.Xml;

namespace Game
{
    /// <summary>
    /// Waits for all dialogs of the Logic queue to be finished.
    /// 
    /// To specify additional logics that need to be closed
    /// besides all logics of the logic queue, provide the names of the additional logics separated by ';' or '-',
    /// either via the "Additional Logics"-Contact,
    /// or via a static data value as string list with key "AdditionalWaitForDialogsClosed".
    /// </summary>
    [VSLNode("Wait for All Dialogs Closed", "Tutorial/")]
    [NodeOutputContact("On All Dialogs Closed", typeof(CExecContact))]
    public class CQuestWaitForAllDialogsClosed : CVSLNode, ILogicManagerListener
    {
        /// <summary>
        /// Logic class names separated by ';' or '-': "A;B" gives two names.
        /// </summary>
        [NodeInputContactField("Additional Logics")]
        protected CStringContact m_InputAdditionalLogics;

        private bool m_bListeningForEvents;
        private CExecContact m_OnAllDialogsClosed;
        /// <summary>
        /// OnVSLStarted appends to this list without clearing it. Type.GetType returns null for a
        /// name it cannot resolve, and a null entry never equals a logic's type.
        /// </summary>
        private List<Type> additionalLogics = new List<Type>();

        public override void Initialize(int id, string name)
        {
            base.Initialize(id, name);
            m_OnAllDialogsClosed = GetOutput("On All Dialogs Closed") as CExecContact;
        }

        public override void OnVSLStarted(bool _isNew)
        {
            base.OnVSLStarted(_isNew);

            // Load additionally configured logics
            if (CStaticDataManager.Instance != null)
            {
                List<string> additionalWaitForDialogsClosed =
                        CStaticDataManager.Instance.GetValue<List<string>>("AdditionalWaitForDialogsClosed");
                if (additionalWaitForDialogsClosed != null)
                {
                    foreach (string logicClassName in additionalWaitForDialogsClosed)
                    {
                        Type logicClass = Type.GetType(logicClassName);
                        additionalLogics.Add(logicClass);
                    }
                }
            }

            if (m_InputAdditionalLogics != null && m_InputAdditionalLogics.Value != null)
            {
                // For example, "Foo;Bar-Baz" splits into three names, each resolved with
                // Type.GetType.
                var additionalClasses = m_InputAdditionalLogics.Value.Split(';', '-');
                foreach (var logicClassName in additionalClasses)
                {
                    var logicClass = Type.GetType(logicClassName);
                    additionalLogics.Add(logicClass);
                }
            }
        }

        public override void OnFinished()
        {
            base.OnFinished();

            // Removing a handler that was never added does nothing for a C# event, so this is done
            // without checking m_bListeningForEvents.
            CLogicManager.Instance.RemoveListener(this);
            CLogicQueueManager.Instance.delegatePopupLogicDeactivated -= OnPopupLogicDeactivated;
        }

        public override void Update()
        {
            base.Update();

            // This is checked before any subscription, so if nothing is open the output fires
            // without subscribing. It fires again on every update that finds nothing open.
            if (!IsAnyPopupLogicOpen())
            {
                TriggerAllDialogsClosed();
                return;
            }

            // m_bListeningForEvents keeps the listener and the delegate from being added more than
            // once.
            if (!m_bListeningForEvents)
            {
                m_bListeningForEvents = true;
                CLogicManager.Instance.AddListener(this);
                CLogicQueueManager.Instance.delegatePopupLogicDeactivated += OnPopupLogicDeactivated;
            }
        }

        private bool IsAnyPopupLogicOpen()
        {
            // The queue manager is checked first, then logics still being created, then the
            // running GUI logics.
            if (CLogicQueueManager.Instance.IsAnyPopupLogicActive())
                return true;
            if (CLogicQueueManager.Instance.IsAnyLogicQueued())
                return true;
            if (CLogicManager.Instance.IsLogicInCreation<CGuiLogicBase>())
                return true;

            // Check non-queued popups
            foreach (CGuiLogicBase logic in CLogicManager.Instance.GetLogics<CGuiLogicBase>())
            {
                if (logic.IsPopup)
                    return true;

                // A running GUI logic counts as open if it is a popup or its exact runtime type
                // equals an extra type. Subclasses of an extra type do not match.
                foreach (var additionalLogic in additionalLogics)
                {
                    if (logic.GetType() == additionalLogic)
                        return true;
                }
            }
            return false;
        }

        private void TriggerAllDialogsClosed()
        {
            // Unsubscribing and clearing the flag before executing lets a later Update subscribe
            // again if dialogs reopen.
            CLogicManager.Instance.RemoveListener(this);
            CLogicQueueManager.Instance.delegatePopupLogicDeactivated -= OnPopupLogicDeactivated;
            m_bListeningForEvents = false;

            CDralaviaDebug.Assert(m_OnAllDialogsClosed != null,
                    "On All Dialogs Closed output is missing on node " + ID);
            m_OnAllDialogsClosed.Execute();
        }

        public void OnLogicAction(CLogic _Logic, CLogicManager.EAction _Action)
        {
            // Only END actions trigger a re-check; all other actions are ignored.
            if (_Action == CLogicManager.EAction.END &&
                !IsAnyPopupLogicOpen())
            {
                TriggerAllDialogsClosed();
            }
        }

        private void OnPopupLogicDeactivated()
        {
            if (!IsAnyPopupLogicOpen())
            {
                TriggerAllDialogsClosed();
            }
        }

        /// <summary>
        /// Both methods only defer to the base node. No extra state is saved, and additionalLogics
        /// is rebuilt at start.
        /// </summary>
        public override void Serialize(XmlNode myNode, Dictionary<CNodeContact, XmlElement> serializedContacts)
        {
            base.Serialize(myNode, serializedContacts);
        }

        public override void DeSerialize(XmlNode myNode)
        {
            base.DeSerialize(myNode);
        }
    }
}

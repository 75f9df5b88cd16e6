/*
 * Execution-pulse contacts for the node graph. Execute first runs any subscribed OnExec handlers.
 * An output contact then forwards the pulse to every linked end contact, while an input contact
 * asks its owning node to update. A static switch and the node class's recursive-update flag can
 * suppress pulses entirely. CExec is an empty payload type that only gives exec contacts their
 * generic argument.
 */
using System;
using UnityEngine;
using System.Reflection;

namespace Dralavia.VSL
{
    /// <summary>
    /// Dynamic Exec class. Down classing from CExec does not make sense since we need an empty Executable to be instantiated for links.
    /// </summary>
    [Obfuscation(Feature = "renaming", ApplyToMembers = false)]
    public class CExec
    {
    }

    [Obfuscation(Feature = "renaming", ApplyToMembers = false)]
    [ContactFactoryAttribute("Exec Contact")]
    public class CExecContact : CGenericNodeContact<CExec>
    {
        /// <summary>
        /// These handlers run on each pulse that gets through, before the pulse is forwarded or the
        /// node is updated.
        /// </summary>
        public CDralaviaGenericDelegate<Action> OnExec;
        /// <summary>
        /// When false, an input pulse still runs OnExec but does not call OnUpdate on the owning
        /// node.
        /// </summary>
        public bool UpdateNode = true;
        /// <summary>
        /// The value -1 means this contact has never executed. Otherwise it holds Time.unscaledTime
        /// from the last pulse.
        /// </summary>
        private float m_LastExecutionTime = -1.0f;

        /// <summary>
        /// This switch is static and shared by every exec contact. Setting it false drops all
        /// pulses rather than delaying them.
        /// </summary>
        public static bool DoExecutions
        {
            get
            {
                return m_DoExecutions;
            }
            set
            {
                m_DoExecutions = value;
            }
        }

        private static bool m_DoExecutions = true;

        /// <summary>
        /// One exec output can fan out to many inputs, and every one of them is executed in turn.
        /// </summary>
        public override bool AllowsMultipleLinks
        {
            get
            {
                return true;
            }
        }

        public float LastExecutionTime
        {
            get
            {
                return m_LastExecutionTime;
            }
            set
            {
                m_LastExecutionTime = value;
            }
        }

        public void Execute()
        {
            // While CVSLNode.DoRecursiveUpdate is true the pulse is dropped, not queued, and the
            // execution time is not updated.
            if (DoExecutions && !CVSLNode.DoRecursiveUpdate)
            {
                m_LastExecutionTime = Time.unscaledTime;
                if (CDralaviaGenericDelegate<Action>.IsValid(OnExec))
                {
                    OnExec.Invoke();
                }
                if (ContactType == ContactTypeEnum.Output)
                {
                    // Forwarding is depth-first. Each linked input's Execute runs its handlers and
                    // updates its node before the next link is visited.
                    if (Connections.Count > 0)
                        foreach (CNodeLink link in Connections)
                        {
                            CExecContact execContact = link.EndContact as CExecContact;
                            if (execContact != null)
                            {
                                execContact.Execute();
                            }
                        }
                }
                else
                {
                    CVSLNode node = Parent as CVSLNode;
                    if (node != null && this.UpdateNode)
                    {
                        node.OnUpdate();
                    }
                }
            }
        }

    }
}

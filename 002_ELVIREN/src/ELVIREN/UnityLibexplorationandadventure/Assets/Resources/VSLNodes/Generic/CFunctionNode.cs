/*
 * A node that runs another graph as a function. It parses the function's XML into a nested
 * container. It mirrors the inner input node's outputs as its own inputs, and the inner output
 * node's inputs as its own outputs. UpdateFunctionNode builds this mapping, both on Initialize and
 * when the node is refreshed, and drops outer contacts that the function no longer has. During
 * Update, values are copied in, recorded exec pulses are replayed inside, the inner container is
 * stepped once and values are copied out. Subclasses supply the container and the lookup of the
 * function asset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dralavia.VSL;

namespace Dralavia.VSL
{
    public abstract class CFunctionNode : CVSLNode
    {
        /// <summary>
        /// This is the nested graph the function is parsed into. It is fetched again from
        /// GetNodeContainer on every rebuild.
        /// </summary>
        private CVSLNodeContainer m_Container;
        public CVSLNodeContainer Container { get { return m_Container; } }
        private CFunctionInputNode m_FunctionInputNode;
        private CFunctionOutputNode m_FunctionOutputNode;
        private CVslBehaviour m_FunctionBehaviour;
        private string m_FunctionName;
        public string FunctionName { get { return m_FunctionName; } set { m_FunctionName = value; } }

        public abstract CVSLNodeContainer GetNodeContainer();

        public abstract CVslBehaviour GetFunctionAssetByName(string name);

        /// <summary>
        /// Each pair holds this node's input contact as Key and the matching output contact of the
        /// inner input node as Value.
        /// </summary>
        private List<KeyValuePair<CTypedNodeContact, CTypedNodeContact>> m_LinkedInputContactPairs = new List<KeyValuePair<CTypedNodeContact, CTypedNodeContact>>();
        /// <summary>
        /// Each pair holds this node's output contact as Key and the matching input contact of the
        /// inner output node as Value.
        /// </summary>
        private List<KeyValuePair<CTypedNodeContact, CTypedNodeContact>> m_LinkedOutputContactPairs = new List<KeyValuePair<CTypedNodeContact, CTypedNodeContact>>();
        /// <summary>
        /// Holds the exec inputs pulsed since the last Update. Update replays them into the inner
        /// graph and then empties the list.
        /// </summary>
        private List<CTypedNodeContact> m_ExecutedInputContacts = new List<CTypedNodeContact>();
        /// <summary>
        /// Remembers the handler attached to each exec input, so a rebuild can detach the old one
        /// before attaching a new one. Without this, every refresh would add another handler and
        /// each pulse would be recorded several times.
        /// </summary>
        private Dictionary<CExecContact, Action> m_InputExecHandlers = new Dictionary<CExecContact, Action>();

        public override void OnNodeRefreshed()
        {
            base.OnNodeRefreshed();
            UpdateFunctionNode();
        }

        public override void OnFinished()
        {
            base.OnFinished();
            DestroyFunctionBehaviour();
        }

        /// <summary>
        /// An update request from any inner node other than the function's input and output nodes
        /// queues this function node in its own parent container. As a result, the outer graph
        /// schedules the function whenever something inside it changes.
        /// </summary>
        private void OnFunctionRequestedUpdate(CVSLNode node)
        {
            if (node != m_FunctionInputNode && node != m_FunctionOutputNode)
            {
               this.ParentContainer.NotifyNodeNeedsUpdate(this);
            }
        }

        public void UpdateFunctionNode()
        {
            // The GameObject of the previously loaded behaviour is destroyed before a new function
            // is loaded.
            DestroyFunctionBehaviour();

            m_LinkedInputContactPairs.Clear();
            m_Container = GetNodeContainer();
            // Unsubscribing before subscribing keeps the handler registered only once when the
            // same container is returned again.
            m_Container.OnNodeRequestedUpdate -= OnFunctionRequestedUpdate;
            m_Container.OnNodeRequestedUpdate += OnFunctionRequestedUpdate;
            bool functionLoaded = false;
            // With an empty name the method logs a warning and returns before touching any
            // contacts.
            if (!string.IsNullOrEmpty(m_FunctionName))
            {
                m_FunctionBehaviour = GetFunctionAssetByName(m_FunctionName);
                m_Container.VslBehaviour = m_FunctionBehaviour;

                TextAsset txtAsset = m_FunctionBehaviour.XMLAsset;
                if (txtAsset != null)
                {
                    m_Container.ParseXML(txtAsset);
                    functionLoaded = true;
                }
                else
                {
                    
                    // When the behaviour has no XML asset, the graph is loaded from a path built
                    // from the function prefix and name. The function is then treated as loaded
                    // without any further check.
                    m_Container.ParseXML("/Data/Resources/" + CVSLFunctionManager.FunctionPrefix + m_FunctionName + ".xml");
                    functionLoaded = true;
                }
            }

            if (!functionLoaded)
            {
                CDralaviaDebug.LogWarning(string.Format("No function '{0}' found", m_FunctionName));
                return;
            }

            m_FunctionInputNode = m_Container.GetNode<CFunctionInputNode>();
            m_FunctionOutputNode = m_Container.GetNode<CFunctionOutputNode>();
            List<CNodeContact> removeList = new List<CNodeContact>();

            // Contacts are collected first and removed afterwards, because removing them while
            // iterating InputContacts would change the collection during enumeration.
            foreach (CNodeContact c in this.InputContacts)
            {
                if (m_FunctionInputNode.GetOutput(c.Name) == null)
                    removeList.Add(c);
            }

            foreach (CNodeContact c in removeList)
            {
                RemoveContact(c);
            }
            removeList.Clear();

            foreach (CNodeContact c in this.OutputContacts)
            {
                if (m_FunctionOutputNode.GetInput(c.Name) == null)
                    removeList.Add(c);
            }

            foreach (CNodeContact c in removeList)
            {
                RemoveContact(c);
            }
            removeList.Clear();

            // Each inner input value either reuses the outer contact with the same name or gets a
            // new contact of the same concrete type, created through Activator. That type
            // therefore needs a parameterless constructor.
            foreach (CNodeContact c in m_FunctionInputNode.OutputContacts)
            {
                CTypedNodeContact cc = c as CTypedNodeContact;
                CTypedNodeContact myInputContact = GetInput(cc.Name) as CTypedNodeContact;
                if (myInputContact == null)
                {
                    myInputContact = (CTypedNodeContact)Activator.CreateInstance(cc.GetType());
                    myInputContact.Name = cc.Name;
                    myInputContact.Initialize(this, CNodeContact.ContactTypeEnum.Input);
                    AddContact(myInputContact);
                }

                // Pulse handlers are only wired in play mode, so in the editor an exec input just
                // gets a contact and a pairing.
                if ((myInputContact is CExecContact) && Application.isPlaying)
                {
                    CExecContact exec = myInputContact as CExecContact;
                    Action onExec = delegate ()
                    {
                        CDralaviaDebug.Log("Executing Function Input " + exec.Name);
                        // The pulse is recorded for replay in Update. Only an input not named
                        // "Exec" also calls OnUpdate at once. A pulse on "Exec" is only recorded
                        // here.
                        m_ExecutedInputContacts.Add(exec);
                        if (exec.Name != "Exec")
                            OnUpdate();
                    };
                    Action previousOnExec;
                    // Any handler from an earlier rebuild is removed so that a single handler
                    // stays on this contact.
                    if (m_InputExecHandlers.TryGetValue(exec, out previousOnExec))
                        exec.OnExec -= previousOnExec;
                    exec.OnExec += onExec;
                    m_InputExecHandlers[exec] = onExec;
                }
                m_LinkedInputContactPairs.Add(new KeyValuePair<CTypedNodeContact, CTypedNodeContact>(myInputContact, cc));
            }

            foreach (CNodeContact c in m_FunctionOutputNode.InputContacts)
            {
                CTypedNodeContact cc = c as CTypedNodeContact;
                CTypedNodeContact myOutputContact = null;
                myOutputContact = GetOutput(c.Name) as CTypedNodeContact;
                if (myOutputContact == null)
                {
                    myOutputContact = (CTypedNodeContact)Activator.CreateInstance(cc.GetType());
                    myOutputContact.Name = cc.Name;
                    myOutputContact.Initialize(this, CNodeContact.ContactTypeEnum.Output);
                    AddContact(myOutputContact);
                }

                // Exec inputs of the inner output node, except the one named "Exec", get a
                // handler. It copies every linked output value out first and then fires the
                // matching outer exec output, so downstream nodes see up-to-date values.
                if ((cc is CExecContact) && Application.isPlaying)
                {
                    CExecContact execC = cc as CExecContact;
                    if (execC.Name != "Exec")
                    {
                        Action onExec = delegate ()
                        {
                            foreach (KeyValuePair<CTypedNodeContact, CTypedNodeContact> pair in m_LinkedOutputContactPairs)
                            {
                                pair.Key.SetValueAsObject(pair.Value.GetValueAsObject());
                            }
                            CExecContact exec = ((CExecContact)myOutputContact);
                            CDralaviaDebug.Log("Executing Function Output " + exec.Name);
                            exec.Execute();
                        };
                        execC.OnExec -= onExec;
                        execC.OnExec += onExec;
                    }
                }

                m_LinkedOutputContactPairs.Add(new KeyValuePair<CTypedNodeContact, CTypedNodeContact>(myOutputContact, cc));
            }
        }

        public override void DeSerialize(Xml.XmlNode myNode)
        {
            base.DeSerialize(myNode);
            // The attribute name must match the one Serialize writes, or the function name is lost
            // on reload.
            Xml.XmlHelper.ParseString(myNode, "functionName", out m_FunctionName);
        }

        public override void Initialize(int id, string name)
        {
            base.Initialize(id, name);
            // Contacts are built as soon as the node is initialized. If no function name is set
            // yet, this only logs a warning.
            UpdateFunctionNode();
        }

        public override void Update()
        {
            // The order matters. Inputs are copied in before pulses are replayed, so inner exec
            // handlers see the current values. Outputs are copied out only after the inner
            // container has stepped.
            base.Update();

            //copy input contact values to function internal representation
            foreach (KeyValuePair<CTypedNodeContact, CTypedNodeContact> linkedContact in m_LinkedInputContactPairs)
            {
                linkedContact.Value.SetValueAsObject(linkedContact.Key.GetValueAsObject());
            }

            //forward executed input contact values to directly linked exec nodes
            foreach (CTypedNodeContact contact in m_ExecutedInputContacts)
            {
                // Each recorded pulse is matched against the input pairs by the outer contact, and
                // the inner exec contact paired with it is executed.
                foreach (KeyValuePair<CTypedNodeContact, CTypedNodeContact> linkedContact in m_LinkedInputContactPairs)
                {
                    if (linkedContact.Key == contact)
                    {
                        CExecContact exec = linkedContact.Value as CExecContact;
                        if (exec != null)
                        {
                            exec.Execute();
                        }
                    }
                }
            }
            // Clearing the list means each recorded pulse is replayed exactly once.
            m_ExecutedInputContacts.Clear();

            // One container step runs any due periodic nodes plus at most one queued node, so a
            // chain inside the function can take several outer updates to reach the outputs.
            m_Container.Update();

            //copy internal output contact values to function output contact values
            foreach (KeyValuePair<CTypedNodeContact, CTypedNodeContact> linkedContact in m_LinkedOutputContactPairs)
            {
                linkedContact.Key.SetValueAsObject(linkedContact.Value.GetValueAsObject());
            }
            
        }

        public override void Serialize(Xml.XmlNode myNode, Dictionary<CNodeContact, Xml.XmlElement> serializedContacts)
        {
            base.Serialize(myNode, serializedContacts);
            // The attribute name must stay in step with DeSerialize.
            Xml.XmlHelper.AddAttribute(myNode, "functionName", m_FunctionName);
        }

        private void DestroyFunctionBehaviour()
        {
            if (m_FunctionBehaviour != null)
            {
                // The whole GameObject that hosts the function behaviour is destroyed, not just
                // the component.
                UnityEngine.Object.Destroy(m_FunctionBehaviour.gameObject);
            }
        }

    }
}

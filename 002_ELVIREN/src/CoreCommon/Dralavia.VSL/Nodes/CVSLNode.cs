/*
 * Base class for visual scripting nodes. It adds a link to the owning container, lifecycle and
 * save-game hooks that do nothing by default, and the update driver OnUpdate. OnUpdate updates the
 * node's input contacts, then calls its own Update, then fires its "Exec" output if one exists.
 * Two static fields shared by all nodes switch on an optional pull mode. In that mode, every node
 * connected to an input is updated first, and a shared list keeps any node from running twice.
 */
using System;
using System.Reflection;
using UnityEngine;
using System.Collections.Generic;
using Dralavia.Xml;

namespace Dralavia.VSL
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = false)] // Exclude from obfuscation
    public class CVSLNode : CNode
    {
        /// <summary>
        /// Holds the nodes already run during a recursive update pass. Nothing in this class clears
        /// it, so it keeps its entries until other code empties it.
        /// </summary>
        public static List<CVSLNode> UpdatedList = new List<CVSLNode>();
        /// <summary>
        /// When true, OnUpdate first updates every node feeding this node's inputs and records each
        /// node in UpdatedList.
        /// </summary>
        public static bool DoRecursiveUpdate = false;

        protected CVSLNodeContainer m_NodeContainer;
        public CVSLNodeContainer ParentContainer
        {
            get { return m_NodeContainer; }
            set { m_NodeContainer = value; }
        }

        public CVSLNodeContainer GetRootNodeContainer()
        {
            // Delegates upward through the parent container, so ParentContainer must be set before
            // this is called.
            return ParentContainer.GetRootNodeContainer();
        }
        public virtual bool IsPersistent
        {
            get { return false; }
        }
        public virtual void SerializeToSavegame(IVSLSerializable serialized)
        {

        }
        public virtual void DeSerializeFromSaveGame(IVSLSerializable serialized)
        {

        }
        public virtual void OnVSLStarted(bool _isNew)
        {
            
        }
        public virtual void OnCreation()
        {

        }
	  public virtual void OnNodeRefreshed()
	  {
	  }
        public virtual bool HasSavegameSerialization
        {
            get { return false; }
        }
        public void OnUpdate()
        {
            // In normal mode the body always runs. In recursive mode, a node already in
            // UpdatedList is skipped. Because a node is added before its inputs are walked, a
            // cycle in the graph ends the second time it reaches that node.
            if (!DoRecursiveUpdate || !UpdatedList.Contains(this))
            {
                if (DoRecursiveUpdate)
                    UpdatedList.Add(this);

                foreach (CNodeContact contact in this.m_Inputs)
                {
                    if (DoRecursiveUpdate)
                    {
                        // Lock recursion to single update per frame
                        foreach (CNodeLink link in contact.Connections)
                        {
                            (link.StartNode as CVSLNode).OnUpdate();
                        }
                    }

                    // Each contact's Update runs after the OnUpdate of the nodes connected to it.
                    contact.Update();
                }
                Update();
                TriggerExecOutput();
            }
        }

        protected bool TriggerExecOutput()
        {
            // Returns true when an output named "Exec" existed and was executed, and false
            // otherwise.
            CExecContact outContact = GetOutput("Exec") as CExecContact;
            if (outContact != null)
            {
                outContact.Execute();
                return true;
            }
            return false;
        }

        public virtual void OnFinished()
        {
        }

        public override void Update()
        {
            base.Update();

        }
    }
}

/*
 * A container that holds a graph of script nodes and schedules their updates. Nodes request an
 * update through NotifyNodeNeedsUpdate, which queues them. Each Update call runs the periodically
 * registered nodes once a whole second has passed, and dequeues a single queued node. It raises
 * OnUpdated if anything ran. Containers nest through function nodes, and fully qualified ids chain
 * the function node ids with ":" so that a node can be found from the root. ParseXML reads the
 * "nodes" section before the "links" section, so links are created only after all nodes exist.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Dralavia.Xml;

namespace Dralavia.VSL
{
    public class CVSLNodeContainer : CNodeContainer
    {
        /// <summary>
        /// There is one queue, exposed under both NodesToBeUpdated and UpdateQueue.
        /// </summary>
        private Queue<CVSLNode> m_UpdateQueue = new Queue<CVSLNode>();
        private List<CVSLNode> m_UpdatePeriodically = new List<CVSLNode>();
        /// <summary>
        /// Holds MinValue until the first periodic registration, which sets it to the current time.
        /// </summary>
        private DateTime m_UpdatePeriodicallyLastChecked = DateTime.MinValue;

        private CVslBehaviour m_VslBehaviour;
        public CVslBehaviour VslBehaviour { get { return m_VslBehaviour; } set { m_VslBehaviour = value; } }

        /// <summary>
        /// Set when this container is the inside of a function node, and null for a root graph.
        /// </summary>
        public CFunctionNode ParentFunction;

        public CVSLNodeContainer GetRootNodeContainer()
        {
            if (ParentFunction == null)
                return this;
            // Climbs through each function node's parent container until it reaches a container
            // with no parent function.
            return ParentFunction.ParentContainer.GetRootNodeContainer();
        }

        public const string NamespaceSeparator = ":";

        public string GetNamespace()
        {
            StringBuilder s = new StringBuilder();
            // Ids are inserted at the front while walking outward, so the outermost id comes
            // first. For example, root holds function 3, whose graph holds function 7. The
            // innermost container then gets "3:7", and the root gets an empty string.
            for (CFunctionNode pf = ParentFunction; pf != null; pf = pf.ParentContainer.ParentFunction)
            {
                if (s.Length != 0)
                    s.Insert(0, NamespaceSeparator);
                s.Insert(0, pf.ID);
            }
            return s.ToString();
        }

        public string GetFullQualifiedId(int Id)
        {
            // Following the same example, id 12 in the innermost container becomes "3:7:12", while
            // at the root it is just "12".
            if (GetNamespace().Length != 0)
                return string.Format("{0}{1}{2}", GetNamespace(), NamespaceSeparator, Id.ToString());
            return Id.ToString();
        }

        public CVSLNode GetNodeByFullQualifiedID(string fqID)
        {
            // Tracing "3:7:12": the split gives 3, 7 and 12. Node 3 must be a CFunctionNode, and
            // its container resolves "7:12" the same way until "12" is looked up by id. A
            // non-numeric segment, or a middle segment that is not a function node, yields null.
            string[] split = fqID.Split(NamespaceSeparator.ToCharArray());
            if (split.Length == 1)
            {
                int id = -1;
                if (int.TryParse(split[0], out id))
                {
                    return this.GetNode(id) as CVSLNode;
                }
                return null;
            }
            else
            {
                int id = -1;
                if (int.TryParse(split[0], out id))
                {
                    CFunctionNode fNode = GetNode(id) as CFunctionNode;
                    if (fNode != null)
                    {
                        return fNode.Container.GetNodeByFullQualifiedID(string.Join(NamespaceSeparator, split, 1, split.Length - 1));
                    }
                }
            }
            return null;
        }

        public TextAsset XML
        {
            get;
            set;
        }

        public XmlDocument XmlDocument
        {
            get;
            set;
        }

        /// <summary>
        /// SetDirty sets this flag. Nothing in this class clears it.
        /// </summary>
        public bool Dirty
        {
            get;
            set;
        }

        public Queue<CVSLNode> NodesToBeUpdated
        {
            get
            {
                return m_UpdateQueue;
            }
        }

        public Queue<CVSLNode> UpdateQueue
        {
            get
            {
                return m_UpdateQueue;
            }
        }

        public void SetDirty()
        {
            this.Dirty = true;
        }

        /// <summary>
        /// Register a node for periodic update!
        /// </summary>
        /// <param name="_node"></param>
        public void RegisterForPeriodicUpdate(CVSLNode _node)
        {
            if (!m_UpdatePeriodically.Contains(_node))
                m_UpdatePeriodically.Add(_node);

            // Only the first registration starts the timer, so later registrations do not postpone
            // the next periodic run.
            if (this.m_UpdatePeriodicallyLastChecked == DateTime.MinValue)
                this.m_UpdatePeriodicallyLastChecked = DateTime.Now;
        }

        /// <summary>
        /// Unregister a node from periodic update!
        /// </summary>
        /// <param name="_node"></param>
        public void UnregisterForPeriodicUpdate(CVSLNode _node)
        {
            // Removing a node that was never registered does nothing.
            m_UpdatePeriodically.Remove(_node);
        }

        /// <summary>
        /// This handler is invoked before the node is enqueued. CFunctionNode uses it to pass inner
        /// update requests up to its own container.
        /// </summary>
        public CDralaviaGenericDelegate<Action<CVSLNode>> OnNodeRequestedUpdate;

        public void Update()
        {
            bool anyNodeRequestedUpdate = false;

            // The elapsed time is truncated to whole seconds. After 0.9 s the cast gives 0 and
            // nothing runs; after 1.2 s it gives 1 and the periodic nodes run.
            if ((int)((DateTime.Now - this.m_UpdatePeriodicallyLastChecked).TotalSeconds) > 0)
            {
                this.m_UpdatePeriodicallyLastChecked = DateTime.Now;
                if (this.m_UpdatePeriodically.Count > 0)
                {
                    // A snapshot is taken so that nodes can register or unregister during OnUpdate
                    // without breaking the loop.
                    CVSLNode[] nodeArray = new CVSLNode[this.m_UpdatePeriodically.Count];
                    this.m_UpdatePeriodically.CopyTo(nodeArray);
                    foreach (CVSLNode nodeToBeUpdated in nodeArray)
                    {
                        nodeToBeUpdated.OnUpdate();
                        anyNodeRequestedUpdate = true;
                    }
                }
            }

            if (this.m_UpdateQueue.Count > 0)
            {
                // CVSLNode.UpdatedList is static, so this clears it for every container before the
                // dequeued node runs.
                CVSLNode.UpdatedList.Clear();
                // At most one queued node runs per call. Duplicates are not filtered, so a node
                // queued three times runs on three separate calls.
                CVSLNode nodeToBeUpdated = m_UpdateQueue.Dequeue();
                nodeToBeUpdated.OnUpdate();
                anyNodeRequestedUpdate = true;
            }

            // OnUpdated fires only when a periodic or queued node actually ran during this call.
            if (anyNodeRequestedUpdate && CDralaviaGenericDelegate<Action>.IsValid(OnUpdated))
            {
                OnUpdated.Invoke();
            }
        }

        public CDralaviaGenericDelegate<Action> OnUpdated;

        public void OnVSLStarted(bool isNew)
        {
            // Every node held here must be a CVSLNode. Any other kind gives null from the cast and
            // fails on the call.
            foreach (CNode node in m_Nodes)
            {
                (node as CVSLNode).OnVSLStarted(isNew);
            }
        }

        /// <summary>
        /// CFunctionNode passes a resource path here, which is handed to XmlHelper.LoadXml
        /// unchanged. Unlike the TextAsset overload, this one leaves XML unset.
        /// </summary>
        public void ParseXML(string xml)
        {
            XmlDocument = XmlHelper.LoadXml(xml);

            XmlNode docElement = XmlDocument.DocumentElement;
            XmlNode nodesElement = docElement.ChildNodes.GetNamedItem("nodes");
            if (nodesElement != null)
                foreach (XmlNode node in nodesElement.ChildNodes)
                    ParseNode(node as XmlElement);

            // Links are parsed after all nodes because each link refers to contacts on nodes that
            // must already exist.
            XmlNode linksElement = docElement.ChildNodes.GetNamedItem("links");
            if (linksElement != null)
                foreach (XmlNode link in linksElement.ChildNodes)
                    ParseLink(link as XmlElement);
        }

        public void ParseXML(TextAsset xml)
        {
            // The source asset is kept in XML, and its text is parsed into a fresh XmlDocument.
            XML = xml;
            XmlDocument = new XmlDocument();
            XmlDocument.LoadXml(xml.text);

            XmlNode docElement = XmlDocument.DocumentElement;
            XmlNode nodesElement = docElement.ChildNodes.GetNamedItem("nodes");
            if (nodesElement != null)
                foreach (XmlNode node in nodesElement.ChildNodes)
                    ParseNode(node as XmlElement);

            XmlNode linksElement = docElement.ChildNodes.GetNamedItem("links");
            if (linksElement != null)
                foreach (XmlNode link in linksElement.ChildNodes)
                    ParseLink(link as XmlElement);
        }

        public void ParseNode(XmlElement element)
        {
            CNode node = CreateNodeFromXML(element);
            AddNode(node);
        }

        public void ParseLink(XmlElement element)
        {
            CNodeLink link = CreateNodeLinkFromXML(element);
            AddLink(link);
        }

        /// <summary>
        /// ParentContainer is set before the base add, so the node already knows its container when
        /// the base class registers it.
        /// </summary>
        public override void AddNode(CNode node)
        {
            CVSLNode cvslNode = node as CVSLNode;
            if (cvslNode != null)
                cvslNode.ParentContainer = this;
            base.AddNode(node);
        }

        public void NotifyNodeNeedsUpdate(CVSLNode node)
        {
            // A null node is rejected with an ArgumentException before any handler runs or
            // anything is queued.
            if (node == null)
                throw new System.ArgumentException("Tried to add null node as needs update!", "node");

            if (CDralaviaGenericDelegate<Action<CVSLNode>>.IsValid(OnNodeRequestedUpdate))
            {
                OnNodeRequestedUpdate.Invoke(node);
            }

            // The queue does no duplicate check, so every call adds another entry.
            m_UpdateQueue.Enqueue(node);
        }
    }
}

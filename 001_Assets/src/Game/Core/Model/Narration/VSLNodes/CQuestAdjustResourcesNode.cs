/*
 * Gives the player resources generated from a resource table each time the node updates. The table
 * is stored as a "resourceTable" child element of the node's XML.
 */
using System.Collections.Generic;
using UnityEngine;
using Dralavia.VSL;
using Dralavia.Xml;
using Dralavia.Utils;
using Game;
using Game.VSL;
using static Game.CTypes;

/**
 * Node that adjusts the resources of the player by the given resource table.
 */
[VSLNode("Adjust Resources", "Quest/")]
public class CQuestAdjustResourcesNode : CVSLNode
{
    protected CResourceTable m_ResourceTable = new CResourceTable();
    private bool m_Triggered = false;

    public virtual CResourceTable ResourceTable
    {
        get
        {
            return m_ResourceTable;
        }
    }

    public override void Serialize(XmlNode myNode, Dictionary<CNodeContact, XmlElement> serializedContacts)
    {
        base.Serialize(myNode, serializedContacts);

        //Add table
        XmlElement resourceNode = new XmlElement(myNode);
        resourceNode.Name = "resourceTable";

        m_ResourceTable.ToXmlNode(resourceNode);

        myNode.AddChild(resourceNode);
    }

    public override void DeSerialize(XmlNode myNode)
    {
        base.DeSerialize(myNode);

        // Replaces the table with one built from the child element written by Serialize.
        m_ResourceTable = new CResourceTable(myNode.ChildNodes.GetNamedItem("resourceTable"));
    }

    public override void Update()
    {
        base.Update();

        // Runs on every update, so each execution of the node generates and grants a fresh set of
        // resources.
        AdjustResources();
    }

    protected virtual void AdjustResources()
    {
        var quest = ((CCylanoNodeContainer)ParentContainer).Quest;

        var resourceItems = ResourceTable.GenerateResourceItems();

        // Both calls receive the same generated items, so the notification reports exactly the
        // amounts that were applied.
        CPlayerManager.Instance.AdjustResourceAmount(resourceItems);
        CPlayerManager.Instance.NotifyResourceGenerated(EResourceGenerationCause.QuestResourceAdjusted, resourceItems);
    }
}

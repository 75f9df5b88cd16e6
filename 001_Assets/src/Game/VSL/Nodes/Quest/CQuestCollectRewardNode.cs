/*
 * Pays out the owning quest's reward once, when the node first runs, by calling CollectReward on
 * the quest of its CCylanoNodeContainer. It also carries a resource table that is saved to and
 * loaded from a "resourceTable" child element of the node's XML.
 */
using UnityEngine;
using System.Collections.Generic;

using Dralavia.VSL;
using Game.VSL;
using Dralavia.Xml;

using Game.Sound;

[VSLNode("Collect Reward", "Quest/")]
public class CQuestCollectRewardNode : CVSLNode
{
	protected CResourceTable m_ResourceTable = new CResourceTable();
	public CResourceTable ResourceTable { get { return m_ResourceTable; } }

	private bool m_bRewardCollected = false;
	public bool RewardCollected { get { return m_bRewardCollected; } }

	public override void Update()
	{
		base.Update();
		// The flag is set before CollectReward is called. Any later Update therefore logs an error
		// instead of paying out again, including one reached during that call.
		if (!m_bRewardCollected)
		{
			m_bRewardCollected = true;
			((CCylanoNodeContainer)m_NodeContainer).Quest.CollectReward();
		}
		else
		{
			CDralaviaDebug.LogError("Quest CollectReward Node " + ID + ": Reward already collected!");
		}
	}

	public override void Serialize(XmlNode myNode, Dictionary<CNodeContact, XmlElement> serializedContacts)
	{
		base.Serialize(myNode, serializedContacts);
		XmlElement resourceTableNode = new XmlElement(myNode);
		resourceTableNode.Name = "resourceTable";
		m_ResourceTable.ToXmlNode(resourceTableNode);

		myNode.AddChild(resourceTableNode);
	}

	public override void DeSerialize(XmlNode myNode)
	{
		base.DeSerialize(myNode);
		m_ResourceTable = new CResourceTable(myNode.ChildNodes.GetNamedItem("resourceTable"));
	}

	public override bool HasSavegameSerialization { get { return false; } }
}

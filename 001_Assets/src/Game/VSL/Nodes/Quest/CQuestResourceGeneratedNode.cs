/*
 * Trigger node that queues amounts from the player manager's resource-generated event when they
 * match a cause mask and a resource type. It emits the queued amounts one per update on the Amount
 * output. It subscribes in Initialize and unsubscribes in OnFinished, each only when
 * CPlayerManager.Instance exists.
 */
using System.Collections.Generic;
using UnityEngine;

using DRALAVIA;
using Dralavia.VSL;
using Dralavia.Xml;

using Game;
using static Game.CTypes;

[VSLNode("Resource Generated Node", "Events/", IsTriggerNode = true)]
[NodeOutputContact("Amount", typeof(CIntContact))]
public class CQuestResourceGeneratedNode : CVSLNode
{
	private EResourceGenerationCause m_Causes = EResourceGenerationCause.All;
	private EResourceType m_ResourceType;
	private List<KeyValuePair<EResourceType, int>> m_Resources = new List<KeyValuePair<EResourceType, int>>();

	public override void Initialize(int id, string name)
	{
		base.Initialize(id, name);
		if (CPlayerManager.Instance != null)
		{
			CPlayerManager.Instance.OnResourceGenerated += OnResourceGenerated;
		}
	}

	public EResourceType ResourceType
	{
		get
		{
			return m_ResourceType;
		}

		set
		{
			m_ResourceType = value;
		}
	}

	public EResourceGenerationCause Causes
	{
		get
		{
			return m_Causes;
		}

		set
		{
			m_Causes = value;
		}
	}

	private void OnResourceGenerated(EResourceGenerationCause cause, EResourceType type, int amount)
	{
		// An event matches only when its cause combined with m_Causes by ApplyMaskDRALAVIA is
		// nonzero and its type equals m_ResourceType.
		if (((int)cause.ApplyMaskDRALAVIA(m_Causes) != 0) && (type == m_ResourceType))
		{
			m_Resources.Add(new KeyValuePair<EResourceType, int>(type, amount));
			ParentContainer.NotifyNodeNeedsUpdate(this);
		}
	}

	public override void Update()
	{
		base.Update();
		CGenericNodeContactValue<int> outputContact = GetOutput("Amount") as CGenericNodeContactValue<int>;
		// Amounts leave the queue first in, first out, one per update. For example, events of 5
		// then 3 before the next update give Amount 5 and a new update request, then Amount 3. An
		// empty queue sets Amount to 0.
		if (m_Resources.Count > 0)
		{
			KeyValuePair<EResourceType, int> resource = m_Resources[0];
			m_Resources.RemoveAt(0);
			outputContact.Value = resource.Value;
			if (m_Resources.Count > 0)
			{
				ParentContainer.NotifyNodeNeedsUpdate(this);
			}
		}
		else
		{
			outputContact.Value = 0;
		}
	}

	public override void OnFinished()
	{
		base.OnFinished();
		if (CPlayerManager.Instance != null)
		{
			CPlayerManager.Instance.OnResourceGenerated -= OnResourceGenerated;
		}
	}

	public override void Serialize(XmlNode myNode, Dictionary<CNodeContact, XmlElement> serializedContacts)
	{
		base.Serialize(myNode, serializedContacts);
		// Causes is written as its integer value so that combined flags survive, and the resource
		// type is written by enum name.
		XmlHelper.AddAttribute(myNode, "causes", ((int)m_Causes).ToString());
		XmlHelper.AddAttribute(myNode, "resourceType", m_ResourceType.ToString());
	}

	public override void DeSerialize(XmlNode myNode)
	{
		base.DeSerialize(myNode);
		int causes;
		XmlHelper.ParseInt(myNode, "causes", out causes);
		m_Causes = (EResourceGenerationCause)causes;
		XmlHelper.ParseEnum(myNode, "resourceType", out m_ResourceType);
	}
}

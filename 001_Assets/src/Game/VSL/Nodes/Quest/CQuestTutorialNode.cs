/*
 * Tutorial quest node whose only own data is the TriggerSaving flag. The flag is written as the
 * triggerSaving attribute and read back only when it parses as a bool, so a missing value keeps
 * the current one, false for a new node.
 */
using System.Collections.Generic;
using UnityEngine;

using Dralavia.VSL;
using Dralavia;
using Dralavia.Xml;

public class CQuestTutorialNode : CVSLNode 
{
	private bool m_TriggerSaving = false;
	public bool TriggerSaving { get { return m_TriggerSaving; } set { m_TriggerSaving = value; } }

	public override void Serialize(XmlNode myNode, Dictionary<CNodeContact, XmlElement> serializedContacts)
	{
		base.Serialize(myNode, serializedContacts);
		XmlHelper.AddAttribute(myNode, "triggerSaving", m_TriggerSaving.ToString());
	}

	public override void DeSerialize(XmlNode myNode)
	{
		base.DeSerialize(myNode);
		
		bool triggerSaving = false;
		if (XmlHelper.ParseBool(myNode, "triggerSaving", out triggerSaving))
		{
			m_TriggerSaving = triggerSaving;
		}
	}
}

/*
 * Quest dialog node with an On Confirmed execution output. It holds title and description
 * localization IDs and two camera flags, all stored as attributes on the node's XML element.
 */
using UnityEngine;
using System.Collections.Generic;

using Dralavia.VSL;
using Game.VSL;
using Dralavia.Xml;

[VSLNode("Quest Show Dialog Node", "Quest/")]
public class CQuestShowDialogNode : CVSLNode
{
	[NodeOutputContactField("On Confirmed")]
	private CExecContact m_outputConfirmed;
	private int m_TitleLocaID = 0;
	private int m_DescriptionLocaID = 0;

	private bool m_bCamInOnBegin = false;
	private bool m_bCamOutOnEnd = false;

	public int TitleLocaID { get { return m_TitleLocaID; } set { m_TitleLocaID = value; } }
	public int DescriptionLocaID { get { return m_DescriptionLocaID; } set { m_DescriptionLocaID = value; } }

	public bool CamInOnBegin { get { return m_bCamInOnBegin; } set { m_bCamInOnBegin = value; } }
	public bool CamOutOnEnd { get { return m_bCamOutOnEnd; } set { m_bCamOutOnEnd = value; } }

	public override void Serialize(XmlNode myNode, Dictionary<CNodeContact, XmlElement> serializedContacts)
	{
		base.Serialize(myNode, serializedContacts);

		// Both localization IDs are written as decimal integers under descriptionLocaID and
		// titleLocaID, the same names DeSerialize reads back.
		XmlAttribute xmlAttribute;
		xmlAttribute = new XmlAttribute(myNode);
		xmlAttribute.Name = "descriptionLocaID";
		xmlAttribute.InnerText = m_DescriptionLocaID.ToString();
		myNode.AddAttribute(xmlAttribute);

		xmlAttribute = new XmlAttribute(myNode);
		xmlAttribute.Name = "titleLocaID";
		xmlAttribute.InnerText = m_TitleLocaID.ToString();
		myNode.AddAttribute(xmlAttribute);

		// The flags are written with bool.ToString, so the attribute text is "True" or "False".
		XmlHelper.AddAttribute(myNode, "camInOnBegin", m_bCamInOnBegin.ToString());
		XmlHelper.AddAttribute(myNode, "camOutOnEnd", m_bCamOutOnEnd.ToString());
	}

	public override void DeSerialize(XmlNode myNode)
	{
		base.DeSerialize(myNode);
		int value = 0;
		// Each attribute is applied only when it parses. A missing or malformed one leaves the
		// field as it was, which for a new node is 0 or false.
		if (XmlHelper.ParseInt(myNode, "descriptionLocaID", out value))
		{
			m_DescriptionLocaID = value;
		}
		value = 0;
		if (XmlHelper.ParseInt(myNode, "titleLocaID", out value))
		{
			m_TitleLocaID = value;
		}

		bool boolValue = false;
		if (XmlHelper.ParseBool(myNode, "camInOnBegin", out boolValue))
		{
			m_bCamInOnBegin = boolValue;
		}

		boolValue = false;
		if (XmlHelper.ParseBool(myNode, "camOutOnEnd", out boolValue))
		{
			m_bCamOutOnEnd = boolValue;
		}
	}
}

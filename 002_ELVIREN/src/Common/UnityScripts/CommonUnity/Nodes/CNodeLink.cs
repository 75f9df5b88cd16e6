/*
 * A directed connection from a start output contact to an end input contact; its nodes are read
 * from the contacts' Parent. Serialize writes the node IDs and contact names that
 * CNodeContainer.CreateNodeLinkFromXML reads back.
 */
using Dralavia.Xml;
using UnityEngine;

#pragma warning disable 1591
/// <summary>
/// This is the factory name registered for this type and written as factoryType by SerializeLink.
/// </summary>
[LinkFactory("NodeLink")]
public class CNodeLink
{
	public CNode StartNode
	{
		// StartContact and its Parent must be set, otherwise this throws.
		get { return StartContact.Parent; }
	}

	public CNode EndNode
	{
		get { return EndContact.Parent; }
	}

	public CNodeContact EndContact { get; set; }
	public CNodeContact StartContact { get; set; }

	/// <summary>
	/// This only stores the contacts. Registering the link in their Connections is done by
	/// CNodeContainer.AddLink.
	/// </summary>
	public void Initialize(CNodeContact startContact, CNodeContact endContact)
	{
		StartContact = startContact;
		EndContact = endContact;
	}

	public virtual void Serialize(XmlElement myElement)
	{
		XmlAttribute myAttribute = new XmlAttribute(myElement);
		myAttribute.Name = "fromNodeID";
		myAttribute.InnerText = StartNode.ID.ToString();
		myElement.AddAttribute(myAttribute);

		myAttribute = new XmlAttribute(myElement);
		myAttribute.Name = "toNodeID";
		myAttribute.InnerText = EndNode.ID.ToString();
		myElement.AddAttribute(myAttribute);

		myAttribute = new XmlAttribute(myElement);
		myAttribute.Name = "outputName";
		myAttribute.InnerText = StartContact.Name;
		myElement.AddAttribute(myAttribute);

		myAttribute = new XmlAttribute(myElement);
		myAttribute.Name = "inputName";
		myAttribute.InnerText = EndContact.Name.ToString();
		myElement.AddAttribute(myAttribute);
	}
}
#pragma warning restore 1591

/*
 * A connection point on a node, which is either an input or an output and keeps the links attached
 * to it in Connections. Initialize must run before use, because Parent and ContactType drive
 * serialization, lookup and link rules. A contact can name a non-public instance field of its
 * parent. Deserializing then stores the contact into that field, so node subclasses get direct
 * references to their contacts.
 */
using System.Collections.Generic;
using System.Reflection;
using Dralavia.Xml;

#pragma warning disable 1591

public class CNodeContact
{
	/// <summary>
	/// This holds the name of a non-public instance field, looked up by reflection on the runtime
	/// type of Parent.
	/// </summary>
	private string m_CorrespondingNodeField;

	public string Name { get; set; }
	public CNode Parent { get; private set; }

	public string CorrespondingNodeField
	{
		get { return m_CorrespondingNodeField; }
		set
		{
			m_CorrespondingNodeField = value;
		}
	}

	/// <summary>
	/// Element is the last node passed to Serialize or DeSerialize, cast with as, so it is null
	/// when that node was not an XmlElement.
	/// </summary>
	public XmlElement Element { get; private set; }

	public CNodeContact()
	{
		Connections = new List<CNodeLink>();
	}

	public void Initialize(CNode parent, ContactTypeEnum type)
	{
		ContactType = type;
		Parent = parent;
	}

	public List<CNodeLink> Connections { get; set; }

	/// <summary>
	/// By default an output can take many links and an input only one; subclasses can override
	/// this.
	/// </summary>
	public virtual bool AllowsMultipleLinks
	{
		get { return ContactType == ContactTypeEnum.Output; }
	}

	public ContactTypeEnum ContactType { get; private set; }

	public virtual void Update()
	{
	}

	public virtual void Serialize(XmlNode myNode)
	{
		Element = myNode as XmlElement;

		var nameNode = new XmlAttribute(myNode);
		nameNode.Name = "name";
		nameNode.InnerText = Name;
		myNode.AddAttribute(nameNode);

		//The corresponding Node Field is optional, that means there is no data lost if it is not set
		if (!string.IsNullOrEmpty(m_CorrespondingNodeField) && Parent.GetType().GetField(m_CorrespondingNodeField, BindingFlags.NonPublic | BindingFlags.Instance) != null)
		{
			// The attribute is written only when the parent type still has that field. A renamed
			// field is therefore dropped from the output without any error.
			myNode.AddAttribute("correspondingNodeField", m_CorrespondingNodeField);
		}
	}

	public virtual void DeSerialize(XmlNode myNode)
	{
		Element = myNode as XmlElement;

		string myName;
		// Without a name attribute the method returns before reading the field link, and Name
		// keeps its old value.
		if (!XmlHelper.ParseString(myNode, "name", out myName)) { return; }

		string correspondingNodeField;
		if (XmlHelper.ParseString(myNode, "correspondingNodeField", out correspondingNodeField, true))
		{
			m_CorrespondingNodeField = correspondingNodeField;
			//Link the contact to the field of node.
			FieldInfo field = Parent.GetType().GetField(m_CorrespondingNodeField, BindingFlags.NonPublic | BindingFlags.Instance);
			// Parent must already be set, which the container does before calling this.
			// FieldInfo.SetValue throws if the field's type cannot hold this contact.
			if (field != null) { field.SetValue(Parent, this); }
		}

		Name = myName;
	}

	public enum ContactTypeEnum
	{
		Input,
		Output
	}

	/// <summary>
	/// The end contact is checked first. For example, an end input that allows one link returns
	/// true only with zero connections, and the start is then not checked. If the end allows many
	/// links, the start must either allow many or have none yet.
	/// </summary>
	public virtual bool IsValidLink(CNodeLink link)
	{
		if (link == null || link.EndContact == null || link.StartContact == null)
		{
			return false;
		}

		//Only one connection is allowed at the input side
		if (!link.EndContact.AllowsMultipleLinks)
		{
			return link.EndContact.Connections.Count == 0;
		}

		//Only one connection is allowed at the output side
		return link.StartContact.AllowsMultipleLinks || link.StartContact.Connections.Count == 0;
	}
}

/*
 * A graph node with an integer ID, a Name, and separate lists of input and output contacts.
 * Serialize writes the id and name attributes, then one child element per contact tagged with its
 * factory name, and records each contact-to-element pair in the caller's dictionary. DeSerialize
 * reads back only id and name; the container rebuilds the contacts and adds them through AddInput
 * and AddOutput.
 */
using System.Collections.Generic;
using Dralavia.Xml;
using UnityEngine;

#pragma warning disable 1591

public class CNode
{
	/// <summary>
	/// The lists are exposed directly by InputContacts and OutputContacts, so callers can change
	/// them without going through AddInput or AddOutput.
	/// </summary>
	protected List<CNodeContact> m_Inputs = new List<CNodeContact>();
	protected List<CNodeContact> m_Outputs = new List<CNodeContact>();

	public int ID { get; set; }
	public string Name { get; set; }

	/// <summary>
	/// The container calls this after the node and its contacts are read, passing the
	/// already-loaded ID and Name, so overrides can set up state that depends on the contacts.
	/// </summary>
	public virtual void Initialize(int id, string name)
	{
		ID = id;
		Name = name;
	}

	public List<CNodeContact> InputContacts { get { return m_Inputs; } }

	public List<CNodeContact> OutputContacts { get { return m_Outputs; } }

//////////////////////////////Gets the Output with the set Name///////////////////,
	public CNodeContact GetOutput(string name)
	{
		// This is a linear scan in insertion order. The first contact with a matching name wins,
		// so a duplicate name hides any later ones; the result is null when nothing matches.
		foreach (CNodeContact output in m_Outputs)
		{
			if (output.Name == name)
			{
				return output;
			}
		}

		return null;
	}

	/// <summary>
	/// Same first-match-or-null lookup as GetOutput, over the input list.
	/// </summary>
	public CNodeContact GetInput(string name)
	{
		foreach (CNodeContact input in m_Inputs)
		{
			if (input.Name == name)
			{
				return input;
			}
		}

		return null;
	}

	/// <summary>
	/// Duplicates are accepted and true is always returned here; overrides may reject a contact.
	/// Parent and ContactType are not set, so call the contact's Initialize first.
	/// </summary>
	public virtual bool AddInput(CNodeContact input)
	{
		m_Inputs.Add(input);
		return true;
	}

	public virtual bool AddContact(CNodeContact contact)
	{
		// The branch depends on the contact's ContactType. An uninitialized contact has the
		// default enum value Input, so it lands in the input list.
		if (contact.ContactType == CNodeContact.ContactTypeEnum.Input)
		{
			return AddInput(contact);
		}

		return AddOutput(contact);
	}

	public virtual bool AddOutput(CNodeContact output)
	{
		m_Outputs.Add(output);
		return true;
	}

	public virtual void Update()
	{

	}

	/// <summary>
	/// Only the list matching the contact's ContactType is searched. The result is false when the
	/// contact is not in that list.
	/// </summary>
	public virtual bool RemoveContact(CNodeContact input)
	{
		if (input.ContactType == CNodeContact.ContactTypeEnum.Input)
		{
			return m_Inputs.Remove(input);
		}

		return m_Outputs.Remove(input);
	}

	/// <summary>
	/// Dictionary.Add throws if a contact is already a key, so pass a dictionary that holds none of
	/// this node's contacts.
	/// </summary>
	public virtual void Serialize(XmlNode myNode, Dictionary<CNodeContact, XmlElement> serializedContacts)
	{
		XmlNode myAttribute = new XmlAttribute(myNode);
		myAttribute.Name = "id";
		myAttribute.InnerText = ID.ToString();
		myNode.AddAttribute(myAttribute);

		myAttribute = new XmlAttribute(myNode);
		myAttribute.Name = "name";
		myAttribute.InnerText = Name;
		myNode.AddAttribute(myAttribute);

		foreach (CNodeContact contact in InputContacts)
		{
			XmlElement inputInfo = new XmlElement(myNode);
			inputInfo.Name = "input";
			// Because inherit is false, the attribute must sit on the contact's own class; a tag
			// on a base class is not found here.
			var attributes = contact.GetType().GetCustomAttributes(typeof(ContactFactoryAttribute), false);
			if (attributes != null && attributes.Length > 0)
			{
				ContactFactoryAttribute attribute = attributes[0] as ContactFactoryAttribute;
				inputInfo.AddAttribute("factoryType", attribute.FactoryName);
			}
			else
			{
				// The contact is still written without factoryType, so loading it must fall back
				// to the reflection path on a type attribute.
				CDralaviaDebug.LogError("A input contact of type " + contact.GetType().Name + " was serialized without reflection but did not provide a factoryType!");
			}
			// The contact fills its element and remembers it as Element before the element is
			// attached to the node.
			contact.Serialize(inputInfo);
			myNode.AddChild(inputInfo);
			serializedContacts.Add(contact, inputInfo);
		}

		foreach (CNodeContact contact in OutputContacts)
		{
			XmlElement outputInfo = new XmlElement(myNode);
			outputInfo.Name = "output";
			var attributes = contact.GetType().GetCustomAttributes(typeof(ContactFactoryAttribute), false);
			if (attributes != null && attributes.Length > 0)
			{
				ContactFactoryAttribute attribute = attributes[0] as ContactFactoryAttribute;
				outputInfo.AddAttribute("factoryType", attribute.FactoryName);
			}
			else
			{
				CDralaviaDebug.LogError("A output contact of type " + contact.GetType().Name + " was serialized without reflection but did not provide a factoryType!");
			}

			contact.Serialize(outputInfo);
			myNode.AddChild(outputInfo);
			serializedContacts.Add(contact, outputInfo);
		}
	}

	public virtual void DeSerialize(XmlNode myNode)
	{
		int id;
		// Loading stops at the first missing attribute. A missing id leaves both ID and Name
		// unchanged, and a missing name leaves Name unchanged.
		if (!XmlHelper.ParseInt(myNode, "id", out id)) { return; }
		ID = id;

		string name;
		if (!XmlHelper.ParseString(myNode, "name", out name)) { return; }
		Name = name;
	}
}

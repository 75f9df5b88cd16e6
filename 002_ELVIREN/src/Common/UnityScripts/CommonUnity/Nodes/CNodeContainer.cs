/*
 * Owns the nodes and links of one graph and converts them to and from XML. Nodes and contacts are
 * built from a registered factoryType when possible, otherwise by reflection on a type attribute.
 * Links are resolved by node IDs and contact names against nodes already in this container, so
 * nodes must be loaded and added before links. AddLink validates a link and registers it with both
 * contacts, while RemoveLink and RemoveNode undo that registration.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Dralavia.VSL;
using Dralavia.Xml;
using UnityEngine;
#pragma warning disable 1591

public class CNodeContainer
{
	/// <summary>
	/// Lookups scan these lists in order, and the first match wins.
	/// </summary>
	protected List<CNode> m_Nodes = new List<CNode>();
	protected List<CNodeLink> m_Links = new List<CNodeLink>();

	/// <summary>
	/// AsReadOnly returns a wrapper over the live list, so later adds and removes show through it.
	/// </summary>
	public ReadOnlyCollection<CNode> Nodes { get { return m_Nodes.AsReadOnly(); } }
	public ReadOnlyCollection<CNodeLink> Links { get { return m_Links.AsReadOnly(); } }

	public CNode CreateNodeFromXML(XmlNode xmlNode)
	{
		string typeString;
		CNode newNode = null;

		string factoryType;
		if (XmlHelper.ParseString(xmlNode, "factoryType", out factoryType, true))
		{
			try
			{
				// An unregistered name makes GetTypeForFactoryNameNode return null, and
				// Activator.CreateInstance(null) throws. The catch turns that into a logged
				// fallback.
				newNode = CNodeFactory.CreateNode<CNode>(factoryType);
			}
			catch (Exception)
			{
				CDralaviaDebug.LogError("Node specified a factoryType '" + factoryType + "', which is not registered with the factory! Falling back to reflection generation!");
			}
		}

		if (newNode == null)
		{
			if (!XmlHelper.ParseString(xmlNode, "type", out typeString)) { return null; }
			// Type.GetType needs an assembly-qualified name unless the type is in the calling
			// assembly or mscorlib.
			Type myType = Type.GetType(typeString);
			if (myType == null) { CDralaviaDebug.LogError("Error parsing node: " + typeString + " is not a valid Type"); return null; }
			// The as cast yields null for a type that is not a CNode, which the next check
			// reports.
			newNode = Activator.CreateInstance(myType) as CNode;
		}


		if (newNode == null)
		{
			CDralaviaDebug.LogError("Could not create instance");
			return null;
		}

		// ID and Name are read first. Each contact then gets Initialize with this node as Parent
		// before its own DeSerialize, which needs Parent to resolve its corresponding field.
		newNode.DeSerialize(xmlNode);

		foreach (XmlNode child in xmlNode.ChildNodes)
		{
			if (child.Name == "input")
			{
				//All generated inputs have the node type as extra attribute, so reflection generation can be used
				//For opimized generation a factory type is used.

				CNodeContact newContact = null;

				if (XmlHelper.ParseString(child, "factoryType", out factoryType, true))
				{
					try
					{
						newContact = CNodeFactory.CreateContact<CNodeContact>(factoryType);
					}
					catch (Exception e)
					{
						CDralaviaDebug.LogError("input contact specified a factoryType '" + factoryType + "', which is not registered with the factory! Falling back to reflection generation!" + "\nException:" + e.ToString());
					}
				}


				if (newContact == null)
				{
					newContact = CreateFromString<CNodeContact>(child, "type");
				}

				// A contact that cannot be created is skipped, and the node is still returned with
				// its remaining contacts.
				if (newContact == null) { continue; }

				newContact.Initialize(newNode, CNodeContact.ContactTypeEnum.Input);
				newContact.DeSerialize(child);
				// The element name decides the list here, not the contact's ContactType, which
				// Initialize has just set to match.
				newNode.AddInput(newContact);
			}
			else if (child.Name == "output")
			{
				CNodeContact newContact = null;

				if (XmlHelper.ParseString(child, "factoryType", out factoryType, true))
				{
					try
					{
						newContact = CNodeFactory.CreateContact<CNodeContact>(factoryType);
					}
					catch (Exception e)
					{
						CDralaviaDebug.LogError("output contact specified a factoryType '" + factoryType + "', which is not registered with the factory! Falling back to reflection generation!" + "\nException:" + e.ToString());
					}
				}


				if (newContact == null)
				{
					newContact = CreateFromString<CNodeContact>(child, "type");
				}

				if (newContact == null) { continue; }

				newContact.Initialize(newNode, CNodeContact.ContactTypeEnum.Output);
				newContact.DeSerialize(child);
				newNode.AddOutput(newContact);
			}
		}

		//Initialize the node, as it's attributes have been read.
		newNode.Initialize(newNode.ID, newNode.Name);

		return newNode;
	}

	/// <summary>
	/// The node writes its own attributes and contacts first, and factoryType is appended
	/// afterwards. With a null parent the element is returned without being attached.
	/// </summary>
	public XmlElement SerializeNode(XmlElement parent, CNode node, Dictionary<CNodeContact, XmlElement> serializedContacts)
	{
		XmlElement myElement = new XmlElement(parent);
		myElement.Name = "node";

		node.Serialize(myElement, serializedContacts);

		var attributes = node.GetType().GetCustomAttributes(typeof(NodeFactoryAttribute), false);
		if(attributes != null && attributes.Length > 0)
		{
			NodeFactoryAttribute attribute = attributes[0] as NodeFactoryAttribute;
			myElement.AddAttribute("factoryType", attribute.FactoryName);
		}
		else
		{
			CDralaviaDebug.LogError("A node of type " + node.GetType().Name + " was serialized without reflection but did not provide a factoryType!");
		}
		
		if (parent != null) { parent.AddChild(myElement); }

		return myElement;
	}

	/// <summary>
	/// Unlike SerializeNode, this calls parent.AddChild unconditionally, so parent must not be
	/// null.
	/// </summary>
	public XmlElement SerializeLink(XmlElement parent, CNodeLink link)
	{
		XmlElement linkElement = new XmlElement(parent);
		linkElement.Name = "link";

		link.Serialize(linkElement);
		var attributes = link.GetType().GetCustomAttributes(typeof(LinkFactoryAttribute), false);
		if (attributes != null && attributes.Length > 0)
		{
			LinkFactoryAttribute attribute = attributes[0] as LinkFactoryAttribute;
			linkElement.AddAttribute("factoryType", attribute.FactoryName);
		}
		else
		{
			CDralaviaDebug.LogError("Link of type '" + link.GetType().Name + "' was serialized without reflection but did not provide a factory Info!");
		}

		parent.AddChild(linkElement);

		return linkElement;
	}

	/// <summary>
	/// The result is null when the attribute is missing, when the type name does not resolve, or
	/// when the created object is not a T. Activator throws for types without a public
	/// parameterless constructor.
	/// </summary>
	public T CreateFromString<T>(XmlNode xmlNode, string attributeName) where T : class
	{
		string typeString;
		if (!XmlHelper.ParseString(xmlNode, attributeName, out typeString)) { return default(T); }

		Type myType = Type.GetType(typeString);
		if (myType == null) { CDralaviaDebug.LogError("Error parsing node: " + typeString + " is not a valid Type"); return default(T); }

		return Activator.CreateInstance(myType) as T;
	}

	public T CreateLinkFromFactoryName<T>(string factoryName) where T : CNodeLink
	{
		return CNodeFactory.CreateLink<T>(factoryName);
	}

	/// <summary>
	/// For example, fromNodeID=3, toNodeID=7, outputName=Out and inputName=In look up nodes 3 and 7
	/// here, then Out among node 3's outputs and In among node 7's inputs. The link is returned but
	/// not added; call AddLink for that.
	/// </summary>
	public CNodeLink CreateNodeLinkFromXML(XmlNode xmlNode)
	{
		CNodeLink link = null;

		string factoryType;
		if (XmlHelper.ParseString(xmlNode, "factoryType", out factoryType))
		{
			try
			{
				link = CreateLinkFromFactoryName<CNodeLink>(factoryType);
			}
			catch (Exception e)
			{
				CDralaviaDebug.LogError("Link specified a factoryType '" + factoryType + "', which is not registered with the factory!" + "\nException:" + e.ToString());
			}
		}

		if (link == null)
		{
			// This is logged whenever the factory path yields nothing, including when the element
			// has no factoryType, and reflection is tried next.
			CDralaviaDebug.LogError("Failed to create link from factoryType!");
		}

		if (link == null)
		{
			link = CreateFromString<CNodeLink>(xmlNode, "type");
		}

		if (link == null) { return null; }

		int startNodeID, endNodeID;
		string startContactName, endContactName;
		if (!XmlHelper.ParseInt(xmlNode, "fromNodeID", out startNodeID)) { return null; }
		if (!XmlHelper.ParseInt(xmlNode, "toNodeID", out endNodeID)) { return null; }
		if (!XmlHelper.ParseString(xmlNode, "outputName", out startContactName)) { return null; }
		if (!XmlHelper.ParseString(xmlNode, "inputName", out endContactName)) { return null; }

		var startNode = GetNode(startNodeID);
		var endNode = GetNode(endNodeID);
		if (startNode == null || endNode == null) { return null; }

		// GetOutput and GetInput return null for an unknown name, and the link is then initialized
		// with that null contact.
		var startContact = startNode.GetOutput(startContactName);
		var endContact = endNode.GetInput(endContactName);

		link.Initialize(startContact, endContact);

		return link;
	}

	public bool AddLink(CNodeLink link)
	{
		// Contains uses Equals, which is reference equality unless a link type overrides it.
		if (link == null || m_Links.Contains(link)) { return false; }

		if (!IsValidLink(link)) { return false; }

		// Both contacts record the link so that later IsValidLink checks count it.
		link.StartContact.Connections.Add(link);
		link.EndContact.Connections.Add(link);
		m_Links.Add(link);
		return true;
	}

	public virtual void AddNode(CNode node)
	{
		if (node == null) { return; }
		m_Nodes.Add(node);
	}

	public virtual  bool RemoveNode(CNode node)
	{
		// The links are collected first, because RemoveLink changes m_Links and removing during
		// the foreach would throw. Links touching the node are removed even when the node itself
		// is not in the list.
		var linksToRemove = new List<CNodeLink>();

	  foreach (var link in m_Links)
	  {
	    if (link.StartNode == node || link.EndNode == node)
	    {
				linksToRemove.Add(link);
	    }
	  }

		foreach (var link in linksToRemove)
		{
			RemoveLink(link);
		}

		return m_Nodes.Remove(node);
	}

	public virtual bool RemoveLink(CNodeLink link)
	{
		// The link is detached from both contacts even if it was never in m_Links; the return
		// value only tells whether it was.
		link.StartContact.Connections.Remove(link);
		link.EndContact.Connections.Remove(link);
		return m_Links.Remove(link);
	}

	public CNode GetNode(string name)
	{
		foreach (CNode node in m_Nodes)
		{
			if (node.Name == name)
			{
				return node;
			}
		}

		return null;
	}

	/// <summary>
	/// All of this container's own nodes are searched before any nesting. Only when none is a T is
	/// each CFunctionNode's Container searched in turn, recursively. A CFunctionNode can itself
	/// match when T is that type or a base of it.
	/// </summary>
	public T GetNode<T>() where T : CNode
	{
		foreach (CNode node in m_Nodes)
		{
			if (node as T != null)
			{
				return node as T;
			}
		}

		foreach (var node in GetNodes<CFunctionNode>())
		{
			T t = node.Container.GetNode<T>();
			if (t != null)
			{
				return t;
			}
		}

		return null;
	}

	/// <summary>
	/// Unlike GetNode&lt;T&gt;, this does not descend into function node containers. It returns an
	/// empty list when nothing matches.
	/// </summary>
	public List<T> GetNodes<T>() where T : CNode
	{
		List<T> myNodes = new List<T>();

		foreach (CNode node in m_Nodes)
		{
			if (node as T != null)
			{
				myNodes.Add(node as T);
			}
		}

		return myNodes;
	}

	/// <summary>
	/// AddNode does not enforce unique IDs, so the first node with this ID is returned.
	/// </summary>
	public CNode GetNode(int id)
	{
		foreach (CNode node in m_Nodes)
		{
			if (node.ID == id)
			{
				return node;
			}
		}

		return null;
	}

	public CNodeLink GetLink(int startID, string outputContactName, int endID, string inputContactName)
	{
		foreach (CNodeLink link in m_Links)
		{
			if (link.StartNode.ID == startID && link.StartContact.Name == outputContactName && link.EndNode.ID == endID && link.EndContact.Name == inputContactName)
			{
				return link;
			}
		}

		return null;
	}

	/// <summary>
	/// The result is the largest ID plus one, starting from 0. IDs 2, 5 and 3 give 6; an empty
	/// container or all-negative IDs give 1. Gaps are never reused.
	/// </summary>
	public int GetNextFreeID()
	{
		int free = 0;
		foreach (CNode node in m_Nodes)
		{
			if (node.ID > free)
			{
				free = node.ID;
			}
		}
		free = free + 1;
		return free;
	}

	private bool IsFree(int id)
	{
		foreach (CNode node in m_Nodes)
		{
			if (node.ID == id)
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Both contacts must accept the link. Typed contacts add their own type check on top of the
	/// count rules.
	/// </summary>
	public virtual bool IsValidLink(CNodeLink link)
	{
		return link.StartContact.IsValidLink(link) && link.EndContact.IsValidLink(link);
	}
}

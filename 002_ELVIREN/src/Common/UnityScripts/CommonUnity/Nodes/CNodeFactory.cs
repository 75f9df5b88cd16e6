using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Attribtue used to tag nodes and contacts with an factory attribute used to generate node instances during deserialization
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public class NodeFactoryAttribute : Attribute
{
	private string m_FactoryName;

	public string FactoryName
	{
		get { return m_FactoryName; }
		set { m_FactoryName = value; }
	}


	/// <summary>
	/// Creates a new <see cref="NodeFactoryAttribute"/> instance.
	/// </summary>
	/// <param name="factoryName">Name of the factory.</param>
	public NodeFactoryAttribute(string factoryName)
	{
		m_FactoryName = factoryName;
	}
}

/// <summary>
/// Attribute used to tage contacts with a factory(name) attribute, used to generate contact instances during deserialization.
/// </summary>
public class ContactFactoryAttribute : NodeFactoryAttribute
{
	/// <summary>
	/// Creates a new <see cref="ContactFactoryAttribute"/>.
	/// </summary>
	/// <param name="factoryName">Name of the factory.</param>
	public ContactFactoryAttribute(string factoryName) : base(factoryName)
	{

	}
}

/// <summary>
/// Attribute used to tags links with a factory(name) attribute, used to generate link instances during deserialization.
/// </summary>
public class LinkFactoryAttribute : NodeFactoryAttribute
{
	/// <summary>
	/// Creates a new <see cref="LinkFactoryAttribute"/>.
	/// </summary>
	/// <param name="factoryName">Name of the factory.</param>
	public LinkFactoryAttribute(string factoryName) : base(factoryName)
	{
	}
}

/// <summary>
/// Class used to create node instances during deserialization.
/// </summary>
public static class CNodeFactory
{
	private static List<CNodeFactoryInfo> m_NodeInfos;

	/// <summary>
	/// Exposes the live list, so adding to it changes what the lookups find.
	/// </summary>
	public static List<CNodeFactoryInfo> NodeInfos
	{
		get { return m_NodeInfos; }
	}

	private static List<CNodeFactoryInfo> m_ContactInfos;
	private static List<CNodeFactoryInfo> m_LinkInfos;


	/// <summary>
	/// Scans every type in every loaded assembly once, on first use of the class. Assemblies loaded
	/// later are never registered. If GetTypes throws for an assembly, the type initializer fails
	/// and every later use of CNodeFactory throws.
	/// </summary>
	static CNodeFactory()
	{
		m_NodeInfos = new List<CNodeFactoryInfo>();
		m_ContactInfos = new List<CNodeFactoryInfo>();
		m_LinkInfos = new List<CNodeFactoryInfo>();
		CreateGenerationInfos();
	}

	private static void CreateGenerationInfos()
	{
		var assemblys = System.AppDomain.CurrentDomain.GetAssemblies();

		foreach (var assembly in assemblys)
		{
			foreach (var type in assembly.GetTypes())
			{
				// The checks are exclusive, so a type lands in at most one list. The base classes
				// themselves are included.
				if (type.IsSubclassOf(typeof(CNode)) || type == typeof(CNode))
				{
					CreateNodeGenerationInfo(type);
				}
				else if(type.IsSubclassOf(typeof(CNodeContact)) || type == typeof(CNodeContact))
				{
					CreateContactGenerationInfo(type);
				}
				else if(type.IsSubclassOf(typeof(CNodeLink)) || type == typeof(CNodeLink))
				{
					CreateLinkGenerationInfo(type);
				}
			}
		}
	}

	private static void CreateNodeGenerationInfo(Type type)
	{
		// Also matches ContactFactory and LinkFactory attributes, since they derive from
		// NodeFactoryAttribute. With Inherited = false, a subclass must carry its own attribute to
		// be registered.
		var attributes = type.GetCustomAttributes(typeof(NodeFactoryAttribute), true);

		if (attributes != null && attributes.Length > 0)
		{
			var attribute = attributes[0] as NodeFactoryAttribute;

			var factoryInfo = new CNodeFactoryInfo(attribute.FactoryName, type);

			//Check for duplicate factory names!
			foreach (var info in m_NodeInfos)
			{
				// Node factory names must be unique. The first type found keeps the name, and
				// later ones are logged and skipped. Which type is first follows assembly and type
				// enumeration order.
				if (info.FactoryName == factoryInfo.FactoryName)
				{
					CDralaviaDebug.LogError("A Node Factory with Factory name "+info.FactoryName+" was already registered!\nAlready existing type:"+info.Type.FullName+" tried to add: "+factoryInfo.Type.FullName);
					return;
				}
			}

			m_NodeInfos.Add(factoryInfo);
		}
	}

	private static void CreateContactGenerationInfo(Type type)
	{
		var attributes = type.GetCustomAttributes(typeof(ContactFactoryAttribute), true);

		if (attributes != null && attributes.Length > 0)
		{
			var attribute = attributes[0] as ContactFactoryAttribute;

			var factoryInfo = new CNodeFactoryInfo(attribute.FactoryName, type);

			// Contacts and links have no duplicate check. A lookup by name returns the earliest
			// registered type.
			m_ContactInfos.Add(factoryInfo);
		}
	}

	private static void CreateLinkGenerationInfo(Type type)
	{
		var attributes = type.GetCustomAttributes(typeof(LinkFactoryAttribute), true);

		if (attributes != null && attributes.Length > 0)
		{
			var attribute = attributes[0] as LinkFactoryAttribute;

			var factoryInfo = new CNodeFactoryInfo(attribute.FactoryName, type);

			m_LinkInfos.Add(factoryInfo);
		}
	}


	/// <summary>
	/// Gets the node type for a factory name.
	/// </summary>
	/// <param name="factoryName">Name of the factory.</param>
	/// <returns></returns>
	public static Type GetTypeForFactoryNameNode(string factoryName)
	{
		foreach (var info in m_NodeInfos)
		{
			if (info.FactoryName == factoryName)
			{
				return info.Type;
			}
		}

		return null;
	}

	/// <summary>
	/// Gets the factory name for a node type.
	/// </summary>
	/// <param name="type">The type.</param>
	/// <returns></returns>
	public static string GetFactoryNameForTypeNode(Type type)
	{
		// Needs an exact type match, so a subclass of a registered type gets null.
		foreach (var info in m_NodeInfos)
		{
			if(info.Type == type)
			{
				return info.FactoryName;
			}
		}

		return null;
	}

	/// <summary>
	/// Creates a node instance.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="factoryName">Name of the factory.</param>
	/// <returns></returns>
	public static T CreateNode<T>(string factoryName) where T : CNode
	{
		// An unknown name gives a null Type, and Activator.CreateInstance throws
		// ArgumentNullException. Callers catch this to fall back. A registered type that is not a
		// T yields null.
		return Activator.CreateInstance(GetTypeForFactoryNameNode(factoryName)) as T;
	}

	/// <summary>
	/// Creates a new instance of a specified node..
	/// </summary>
	/// <typeparam name="T">Expected type, for casting</typeparam>
	/// <param name="type">Type that should be created. Has to be <see cref="T"/> or a subclass.</param>
	/// <returns></returns>
	public static T CreateNode<T>(Type type) where T : CNode
	{
		// Needs a public parameterless constructor. A type that is not a T yields null rather than
		// throwing.
		return Activator.CreateInstance(type) as T;
	}

	/// <summary>
	/// Gets the type for factory name contact.
	/// </summary>
	/// <param name="factoryName">Name of the factory.</param>
	/// <returns></returns>
	public static Type GetTypeForFactoryNameContact(string factoryName)
	{
		foreach (var info in m_ContactInfos)
		{
			if (info.FactoryName == factoryName)
			{
				return info.Type;
			}
		}

		return null;
	}

	/// <summary>
	/// Gets the factory name for contact type.
	/// </summary>
	/// <param name="type">The type.</param>
	/// <returns></returns>
	public static string GetFactoryNameForTypeContact(Type type)
	{
		foreach (var info in m_ContactInfos)
		{
			if (info.Type == type)
			{
				return info.FactoryName;
			}
		}

		return null;
	}

	/// <summary>
	/// Creates the contact.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="factoryName">Name of the factory.</param>
	/// <returns></returns>
	public static T CreateContact<T> (string factoryName) where T : CNodeContact
	{
		// Same rules as CreateNode: throws for an unknown name and yields null for a type that is
		// not a T.
		return Activator.CreateInstance(GetTypeForFactoryNameContact(factoryName)) as T;
	}

	/// <summary>
	/// Creates a new instance of a specified contact.
	/// </summary>
	/// <typeparam name="T">Expected type, for casting</typeparam>
	/// <param name="type">Type that should be created. Has to be <see cref="T"/> or a subclass.</param>
	/// <returns></returns>
	public static T CreateContact<T>(Type type) where T : CNodeContact
	{
		return Activator.CreateInstance(type) as T;
	}




	/// <summary>
	/// Gets the type for factory name link.
	/// </summary>
	/// <param name="factoryName">Name of the factory.</param>
	/// <returns></returns>
	public static Type GetTypeForFactoryNameLink(string factoryName)
	{
		foreach(var info in m_LinkInfos)
		{
			if(info.FactoryName == factoryName)
			{
				return info.Type;
			}
		}

		return null;
	}


	/// <summary>
	/// Gets the factory name for link type.
	/// </summary>
	/// <param name="type">The type.</param>
	/// <returns></returns>
	public static string GetFactoryNameForTypeLink(Type type)
	{
		foreach (var info in m_LinkInfos)
		{
			if (info.Type == type)
			{
				return info.FactoryName;
			}
		}

		return null;
	}

	/// <summary>
	/// Creates the link.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="factoryName">Name of the factory.</param>
	/// <returns></returns>
	public static T CreateLink<T>(string factoryName) where T : CNodeLink
	{
		// Throws for an unknown name. CreateNodeLinkFromXML catches this and falls back to the
		// type attribute.
		return Activator.CreateInstance(GetTypeForFactoryNameLink(factoryName)) as T;
	}

	/// <summary>
	/// Creates a new instance of a specified link.
	/// </summary>
	/// <typeparam name="T">Expected type, for casting</typeparam>
	/// <param name="type">Type that should be created. Has to be <see cref="T"/> or a subclass.</param>
	/// <returns></returns>
	public static T CreateLink<T>(Type type) where T : CNodeLink
	{
		return Activator.CreateInstance(type) as T;
	}




}


/// <summary>
/// Container class used to store factory name and type.
/// </summary>
public class CNodeFactoryInfo
{
	/// <summary>
	/// Pairs a factory name with the type that is created for it.
	/// </summary>
	private Type m_Type;
	private string m_FactoryName;

	/// <summary>
	/// Creates a new <see cref="CNodeFactoryInfo"/> instance. Used to store type and factoryname.
	/// </summary>
	/// <param name="factoryName">Name of the factory.</param>
	/// <param name="type">Type to generate instances of.</param>
	public CNodeFactoryInfo(string factoryName, Type type)
	{
		m_FactoryName = factoryName;
		m_Type = type;
	}

	public Type Type
	{
		get { return m_Type; }
		set { m_Type = value; }
	}

	public string FactoryName
	{
		get { return m_FactoryName; }
		set { m_FactoryName = value; }
	}
}

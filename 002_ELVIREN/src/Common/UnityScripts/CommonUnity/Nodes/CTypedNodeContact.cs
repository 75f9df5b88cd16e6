/*
 * Abstract contact that carries a value type and object-typed value accessors. A link between two
 * typed contacts is valid only when the base count rules pass and both types are equal.
 */
using System;
using System.Reflection;
using Dralavia.Xml;
using UnityEngine;

#pragma warning disable 1591

[System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = false)]
public abstract class CTypedNodeContact : CNodeContact
{
	/// <summary>
	/// Subclasses set this value.
	/// </summary>
	protected Type myType;

	public abstract object GetValueAsObject();
	public abstract void SetValueAsObject(object Obj);
	
	public CTypedNodeContact() { }

	public System.Type GetContactType()
	{
		return myType;
	}

	public override void Serialize(XmlNode myNode)
	{
		base.Serialize(myNode);
	}

	public override void DeSerialize(XmlNode myNode)
	{
		base.DeSerialize(myNode);
	}

	public override bool IsValidLink(CNodeLink link)
	{
		CTypedNodeContact startContact = link.StartContact as CTypedNodeContact;
		CTypedNodeContact endContact = link.EndContact as CTypedNodeContact;
		
		bool success = base.IsValidLink(link);

		if (success && startContact != null && endContact != null)
		{
			// The comparison is exact type equality, not assignability, so an int contact and an
			// object contact cannot be linked.
			return startContact.GetContactType() == endContact.GetContactType();
		}
	
		return success;
	}
}

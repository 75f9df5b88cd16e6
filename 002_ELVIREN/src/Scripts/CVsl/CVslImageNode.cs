/*
 * Defines an image contact that carries a SpriteId, and a trigger node that outputs its stored
 * SpriteId on the "Sprite" output. The node writes the id as a "spriteid" XML attribute and reads
 * it back. It pushes the id onto the output after Initialize, Update and DeSerialize, so the
 * output always matches m_SpriteIdentifier.
 */
using System;
using Dralavia.VSL;
using Dralavia.Xml;
using UnityEngine;
using System.Collections.Generic;

	namespace Dralavia.VSL
	{
		[ContactFactory("Image Contact")]
		public class CImageContact : CGenericNodeContactValue<SpriteId> {}
		
	}
/// <summary>
/// A node that holds an Image-String.
/// </summary>

[VSLNode("ImageNode", "Sprites/", IsTriggerNode = true, CreateOutputExecutionNode = false)]
[NodeOutputContact("Sprite", typeof(CImageContact))]
[System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = false)]
public class CImageNode : CVSLNode
{
	
	/// <summary>
	/// Starts as an empty id, so an unset node outputs an empty string rather than null.
	/// </summary>
	public SpriteId m_SpriteIdentifier = new SpriteId(string.Empty);


	public override void Serialize(XmlNode myNode, Dictionary<CNodeContact, XmlElement> serializedContacts)
	{
		base.Serialize(myNode, serializedContacts);
		
		XmlAttribute spriteIdAttribute = new XmlAttribute(myNode);
		spriteIdAttribute.Name = "spriteid";
		// Written as plain text through SpriteId.ToString, which gives the raw id string.
		spriteIdAttribute.InnerText = m_SpriteIdentifier.ToString();
		CDralaviaDebug.Log ("WriteSpriteId: " + m_SpriteIdentifier.ToString());
		myNode.AddAttribute(spriteIdAttribute);
	}

	public override void Initialize(int id, string name)
	{
		base.Initialize (id, name);
		
		CImageContact output = GetOutput("Sprite") as CImageContact;
		if (output != null)
		{
			// Set here as well as in Update, so the output holds the id before the first Update.
			output.Value = m_SpriteIdentifier;
		}
	}
	
	public override void Update()
	{
		base.Update();
		
		CImageContact output = GetOutput("Sprite") as CImageContact;
		if (output != null)
		{
			output.Value = m_SpriteIdentifier;
		}
	}

	public override void DeSerialize(XmlNode myNode)
	{
		base.DeSerialize(myNode);
		
		string sprIdentifier;
		// If the attribute is missing, the id is reset to empty instead of keeping the earlier
		// value.
		if (XmlHelper.ParseString(myNode, "spriteid", out sprIdentifier))
		{
			m_SpriteIdentifier = new SpriteId(sprIdentifier);
		}
		else
		{
			m_SpriteIdentifier = new SpriteId(string.Empty);
		}
		
		CImageContact output = GetOutput("Sprite") as CImageContact;
		if (output != null)
		{
			output.Value = m_SpriteIdentifier;
		}
	}
}

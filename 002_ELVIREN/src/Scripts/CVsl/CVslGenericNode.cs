using UnityEngine;
using Dralavia.VSL;
using Dralavia.Xml;
using System;
using EContactType = CNodeContact.ContactTypeEnum;

#region Helper Attributes
public class SpriteId
{
	private string m_SpriteId;
	public string Id
		{
			get
			{
				return m_SpriteId;
			}
			set
			{
				m_SpriteId = value;
			}
		}
	
	
	public SpriteId(string _SpriteId)
	{
		m_SpriteId = _SpriteId;
	}
	
	public override string ToString()
	{
		return m_SpriteId;
	}
	
	public Sprite GetSprite(CVSLNode _Node)
	{
		// Throws when the node has no ParentContainer; otherwise the sprite comes from that
		// container's VslBehaviour.
		if (_Node.ParentContainer != null)
		{
			return _Node.ParentContainer.VslBehaviour.GetSprite(m_SpriteId);
		}
		else
		{
			throw new System.Exception("Missing SpriteRefStorage on ParantContainer!");
		}
	}
}

#endregion

/// <summary>
/// A node contact that can hold a generic value.
/// IMPORTANT: Be wary when using pipe objects while calling Gen functions and MethodInfos, there
/// is potential for allocating a boxed value type. Use overloads to avoid this.
/// </summary>

public class CGenericNodeContactValue<T> : CGenericNodeContact<T>
{
	/// <summary>
	/// The value of the contact.
	/// </summary>
	private T m_Value;
	
	private T m_DefaultValue;
	
	
	/// <summary>
	/// Getter / Setter for the Value.
	/// </summary>
	public T Value
	{
		get
		{
			if(ContactType == EContactType.Input)
			{
				// A linked input returns the first link's start value, read fresh on every get.
				// With no links it returns DefaultValue.
				if(Connections.Count > 0)
				{
					return (Connections[0].StartContact as CGenericNodeContactValue<T>).Value;
				}
				else
				{
					return DefaultValue;
				}
			}
			else
			{
				return m_Value;
			}
		}
		
		set
		{
			m_Value = value;
		}
	}
	
	/// <summary>
	/// The default value.
	/// </summary>
	public T DefaultValue
	{
		get
		{
			return m_DefaultValue;
		}
		set
		{
			m_DefaultValue = value;
		}
	}

	/// <summary>
	/// Updates the node, used internally for passing values between nodes.
	/// </summary>
	public override void Update()
	{
		base.Update();
		
		// Pass the value via value-type nodes.
		if(ContactType == EContactType.Input)
		{
			bool val = false;
			foreach(CNodeLink link in Connections)
			{
				CGenericNodeContactValue<T> startContact = link.StartContact as CGenericNodeContactValue<T>;
				if (startContact != null)
				{
					// Bool inputs OR together all linked sources; any other type takes the last
					// linked source.
					if(typeof(T) == typeof(bool))
					{
						// T cannot be cast to bool directly, so the value goes through object.
						val |= (bool) ((object)startContact.Value);
					}
					else
					{
						Value = startContact.Value;
					}
				}
			}
			
			if(typeof(T) == typeof(bool))
			{
				Value = (T)((object)val);
			}
			
			if(Connections.Count == 0 && ContactType == EContactType.Input)
			{
				Value = DefaultValue;
			}
		}
	}
	/// <summary>
	/// Serializes the node.
	/// </summary>
	/// <param name="myNode"></param>
	public override void Serialize(XmlNode myNode)
	{
		base.Serialize(myNode);

		// Only serialize the default value for an input node.
		if(ContactType == EContactType.Input)
		{
			// Don't serialize the value unless it's a primitive.
			if(!typeof(T).IsClass || typeof(T).Equals(typeof(string)) || typeof(T).Equals(typeof(SpriteId)))
			{
				if (typeof(T).Equals(typeof(float)))
				{
					// Invariant culture keeps the decimal point, so 1.5 is written as "1.5" under
					// any locale.
					float value = (float)((object)DefaultValue);
					XmlHelper.AddAttribute(myNode, "defaultValue", (DefaultValue != null) ? value.ToString(System.Globalization.CultureInfo.InvariantCulture) : string.Empty);
				}
				else
				{					
					XmlHelper.AddAttribute(myNode, "defaultValue", (DefaultValue != null) ? DefaultValue.ToString() : string.Empty);
				}
			}
		}
	}
	
	/// <summary>
	/// Deserializes the node.
	/// </summary>
	/// <param name="myNode"></param>
	public override void DeSerialize(XmlNode myNode)
	{
		base.DeSerialize(myNode);
		if(ContactType == EContactType.Input)
		{
			// Parse the correct type.
			CGenericNodeContactValue<bool> Bool = this as CGenericNodeContactValue<bool>;
			CGenericNodeContactValue<int> Int = this as CGenericNodeContactValue<int>;
			CGenericNodeContactValue<float> Float = this as CGenericNodeContactValue<float>;
			CGenericNodeContactValue<string> String = this as CGenericNodeContactValue<string>;			
			CGenericNodeContactValue<Vector3> Vector3Contact = this as CGenericNodeContactValue<Vector3>;
			CGenericNodeContactValue<Vector2> Vector2Contact = this as CGenericNodeContactValue<Vector2>;
			CImageContact Sprite = this as CImageContact;
			
			if(Bool != null)
			{
				bool defaultValue;
				XmlHelper.ParseBool(myNode, "defaultValue", out defaultValue);
				Bool.DefaultValue = defaultValue;
			}
			else if(Int != null)
			{
				int defaultValue;
				XmlHelper.ParseInt(myNode, "defaultValue", out defaultValue);
				Int.DefaultValue = defaultValue;
			}
			else if(Float != null)
			{
				float defaultValue;
				XmlHelper.ParseFloat(myNode, "defaultValue", out defaultValue);
				Float.DefaultValue = defaultValue;
			}
			else if(String != null)
			{
				string defaultValue;
				XmlHelper.ParseString(myNode, "defaultValue", out defaultValue);
				String.DefaultValue = defaultValue;
			}
			else if(Sprite != null)
			{
				string defaultValue;
				XmlHelper.ParseString(myNode, "defaultValue", out defaultValue);
				Sprite.DefaultValue = new SpriteId(defaultValue);
			}
			else if(Vector3Contact != null)
			{
				Vector3 defaultValue;
				XmlHelper.ParseVector3(myNode, "defaultValue", out defaultValue);
				Vector3Contact.DefaultValue = defaultValue;
			}
			else if(Vector2Contact != null)
			{
				Vector2 defaultValue;
				XmlHelper.ParseVector2(myNode, "defaultValue", out defaultValue);
				Vector2Contact.DefaultValue = defaultValue;
			}
			else if(GetContactType().IsEnum)
			{
				// Enum defaults are set through reflection, and Enum.Parse throws on a name the
				// enum lacks.
				System.Reflection.PropertyInfo pi = this.GetType().GetProperty ("DefaultValue");
				string defaultValue;
				XmlHelper.ParseString(myNode, "defaultValue", out defaultValue );
				pi.SetValue(this, Enum.Parse(GetContactType(), defaultValue), null);
			}
		}
	}
	
	/// <summary>
	/// Returns the value as an object.
	/// </summary>
	public override object GetValueAsObject()
	{
		return Value;
	}
	
	/// <summary>
	/// Sets the value from an object.
	/// </summary>
	/// <param name="Obj">The object.</param>
	public override void SetValueAsObject(object Obj)
	{
		try
		{
			// A failed cast, including null for a value type T, is caught and logged, and Value
			// keeps its old content.
			T castedValue = (T)Obj;
			Value = castedValue;
		}
		catch(Exception)
		{
			CDralaviaDebug.LogWarning(string.Format("Tried to set Value of type '{0}' with type of '{1}",typeof(T).Name, (Obj!=null)?Obj.GetType().Name: "null"));
		}
	}
}

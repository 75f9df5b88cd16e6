/*
 * Holds one quest parameter as a boxed string, int or float, with its type fixed when the object
 * is built. The constructor fills in a default for that type, ParseFromXML replaces the value from
 * an XML attribute, and the savegame methods write or read it through an IVSLSerializable. The
 * typed properties convert across types when read but accept writes only for their own type.
 */
using System;
using Dralavia.Xml;
using Dralavia.VSL;

/**
 * Wrapper class for different quest parameters.
 */

public class CQuestSerializedValue {

	public enum EType
	{
		/// <summary>
		/// GetDefaultValue has no case for this member and throws, so building a value of this type
		/// fails.
		/// </summary>
		Undefined = -1,
		String,
		Int,
		Float
	}
	

	private EType m_ValueType;
	private object m_Value;

	public static object GetDefaultValue( EType _type ){
		switch( _type ){
		case EType.String: return string.Empty;
		case EType.Int: return 0;
		case EType.Float: return 0.0f;
		// Reached for Undefined or any unlisted member, so callers get a GameConfigException
		// rather than a null value.
		default: throw new GameConfigException("No default value defined for EType "+_type);
		}
	}

	public CQuestSerializedValue (EType _type)
	{
		m_ValueType = _type;
		m_Value = GetDefaultValue(ValueType);
	}

	/// <summary>
	/// Values are only ever replaced and never changed in place, so sharing the boxed object leaves
	/// the two instances independent.
	/// </summary>
	public CQuestSerializedValue(CQuestSerializedValue _other) {
		m_ValueType = _other.m_ValueType;
		m_Value = _other.m_Value;
	}

	public EType ValueType {
		get {
			return m_ValueType;
		}
	}

	public string StringValue {
		get {
			if( ValueType == EType.String ){
				return (string)m_Value;
			}else{
				return m_Value.ToString();
			}
		}set {
			// Writes are dropped when the stored type differs, which keeps the type fixed.
			if( ValueType == EType.String ){
				m_Value = value;
			}
		}
	}

	public int IntValue {
		get {
			if( ValueType == EType.Int ){
				return (int) m_Value;
			}
			if( ValueType == EType.Float ){
				// Unboxing must name the exact boxed type, so the value is unboxed as float and
				// then truncated toward zero: 2.9f gives 2 and -2.9f gives -2.
				return (int)(float)m_Value;
			}
			return 0;
		}set {
			if( ValueType == EType.Int ){
				m_Value = value;
			}
		}
	}

	public float FloatValue{
		get{
			if( ValueType == EType.Float ){
				return (float)m_Value;
			}
			if( ValueType == EType.Int ){
				return (int)m_Value;
			}
			return 0;
		}set{
			if( ValueType == EType.Float ){
				m_Value = value;
			}
		}
	}

	/*
	 * Fill this CQuestSerializedValue with data from a XmlNode. The type of the CQuestSerializedValue can not be overwritten by
	 * loading from XML.
	 */
	public void ParseFromXML( XmlNode _node, string _attributeName ){
		object parsedValue = null;

		switch( ValueType ){
		case EType.Float:
		{
			float parsed;
			if(XmlHelper.ParseFloat( _node, _attributeName, out parsed ) )
				parsedValue = parsed;
			break;
		}
		case EType.Int:
		{
			int parsed;
			if(XmlHelper.ParseInt( _node, _attributeName, out parsed ) )
				parsedValue = parsed;
			break;
		}
		case EType.String:
		{
			string parsed;
			if( XmlHelper.ParseString( _node, _attributeName, out parsed ) )
				parsedValue = parsed;
			break;
		}
		}

		// Null means the attribute failed to parse or the type had no case above; when this
		// throws, the current value is left untouched.
		if( parsedValue == null ){
			throw new GameConfigException("Failed parsing value from xml attribute '"+_attributeName +"' as "+ValueType.ToString());
		}

		m_Value = parsedValue;
	}

	public void SerializeToSavegame( string _key, IVSLSerializable _serialized ){
		switch(ValueType){
		case EType.Float:
			_serialized.Set("s", FloatValue);
			break;
		case EType.Int:
			_serialized.Set("s", IntValue);
			break;
		case EType.String:
			_serialized.Set("s", StringValue);
			break;
		}
	}

	public void DeSerializeFromSaveGame( string _key, IVSLSerializable _serialized ){
		switch(ValueType){
		case EType.Float:
			FloatValue = _serialized.GetFloat("s");
			break;
		case EType.Int:
			IntValue = _serialized.GetInt("s");
			break;
		case EType.String:
			StringValue = _serialized.GetString("s");
			break;
		}
	}
}

/*
 * Visual-script node that outputs one fixed value, chosen by a type and a value stored in the
 * node's XML. The same value is written to the int, float and string output contacts when the
 * script starts and again on each update. Resource and command types are stored as int values.
 * Changing the type replaces the value with a default of the new kind.
 */
using Dralavia.VSL;
using Dralavia.Xml;
using EnumExtensions;
using System.Collections.Generic;

[VSLNode("Constant Provider", "Value Provider/", CreateOutputExecutionNode=false, IsTriggerNode=true)]
public class CQuestConstantProvider : CVSLNode
{
    public enum ConstantTypeEnum
    {
        String,
        Int,
        Float,
        ResourceType,
        GameCommandType,
    }
    /// <summary>
    /// Maps every ConstantTypeEnum member to the kind of value it is stored as; filled once by the
    /// static constructor.
    /// </summary>
    static readonly Dictionary<ConstantTypeEnum, CQuestSerializedValue.EType> sm_SerializedValueTypes;

    [NodeOutputContactField("Value Int")]
    private CIntContact m_OutputValueInt;

    [NodeOutputContactField("Value Float")]
    private CFloatContact m_OutputValueFloat;

    [NodeOutputContactField("Value String")]
    private CStringContact m_OutputValueString;

    private ConstantTypeEnum m_ConstantType;
    private CQuestSerializedValue m_ConstantValue;

    static CQuestConstantProvider()
    {
        Dictionary<ConstantTypeEnum, CQuestSerializedValue.EType> serializedValueType = new Dictionary<ConstantTypeEnum, CQuestSerializedValue.EType>();
        serializedValueType.Add(ConstantTypeEnum.String, CQuestSerializedValue.EType.String);
        serializedValueType.Add(ConstantTypeEnum.Int, CQuestSerializedValue.EType.Int);
        serializedValueType.Add(ConstantTypeEnum.Float, CQuestSerializedValue.EType.Float);
        serializedValueType.Add(ConstantTypeEnum.ResourceType, CQuestSerializedValue.EType.Int);
        serializedValueType.Add(ConstantTypeEnum.GameCommandType, CQuestSerializedValue.EType.Int);
        sm_SerializedValueTypes = serializedValueType;
    }

    public CQuestConstantProvider()
    {
        // m_ConstantType starts as String, the enum's first member, so a new node holds a default
        // string value.
        ResetToDefaultValue();
    }

    public ConstantTypeEnum ConstantType
    {
        set
        {
            ConstantTypeEnum oldType = m_ConstantType;
            m_ConstantType = value;
            // Only a real type change resets the value, so assigning the same type again keeps it.
            if (m_ConstantType != oldType)
            {
                ResetToDefaultValue();                    
            }
        }
        get
        {
            return m_ConstantType;
        }
    }

    public CQuestSerializedValue ConstantValue
    {
        get
        {
            return m_ConstantValue; 
        }
    }

    public static CQuestSerializedValue.EType GetSerializedValueType(ConstantTypeEnum _constant)
    {
        // Throws KeyNotFoundException for a value outside the enum's members.
        return sm_SerializedValueTypes[_constant];
    }

    public void ResetToDefaultValue()
    {
        m_ConstantValue = new CQuestSerializedValue(GetSerializedValueType(m_ConstantType));
    }

    public override void OnVSLStarted(bool _isNew)
    {
        base.OnVSLStarted(_isNew);
		// Writes the outputs at start, so connected nodes see the constant before the first
		// update.
		Update();
    }

	public override void Update ()
	{
		base.Update ();
        // All three outputs are filled whatever the type; conversion between kinds is left to
        // CQuestSerializedValue.
        m_OutputValueString.Value = ConstantValue.StringValue;
        m_OutputValueInt.Value = ConstantValue.IntValue;
        m_OutputValueFloat.Value = ConstantValue.FloatValue;
    }

    public override void Serialize(XmlNode myNode, Dictionary<CNodeContact, XmlElement> serializedContacts)
    {
        base.Serialize(myNode, serializedContacts);

		XmlAttribute xmlAttribute = new XmlAttribute(myNode);
        xmlAttribute.Name = "constantType";
        xmlAttribute.InnerText = ConstantType.ToString();
        myNode.AddAttribute(xmlAttribute);

		xmlAttribute = new XmlAttribute(myNode); 
        xmlAttribute.Name = "constantValue";
        // The value is always written as text, whatever its type; the type attribute above tells
        // DeSerialize how to read it back.
        xmlAttribute.InnerText = m_ConstantValue.StringValue;
        myNode.AddAttribute(xmlAttribute);
    }

    public override void DeSerialize(XmlNode myNode)
    {
		base.DeSerialize(myNode);

		string type;
        if ( XmlHelper.ParseString(myNode, "constantType", out type))
        {
            // The type must be set before the value is parsed: a changed type resets
            // m_ConstantValue, so the reverse order would wipe the value just read. On a new node,
            // constantType Float swaps the String default for a Float one, which then receives
            // constantValue.
            ConstantType = type.ToEnum<ConstantTypeEnum>();
        }

        m_ConstantValue.ParseFromXML(myNode, "constantValue");
    }

    public override bool HasSavegameSerialization
    {
        get
        {
            // The constant comes only from the node XML; nothing is written to save games.
            return false;
        }
    }
}

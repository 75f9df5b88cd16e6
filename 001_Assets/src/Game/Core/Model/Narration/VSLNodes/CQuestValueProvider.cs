/*
 * Exposes a live game value, currently only the player's money, on int, float and string outputs.
 * ValueType chooses both the source and the stored CQuestSerializedValue type. When change
 * triggering is on, a money-change event only marks the node for update; Update then reads the
 * current amount and writes all three outputs.
 */
using Dralavia.Xml;
using Dralavia.VSL;
using System.Collections.Generic;
using EnumExtensions;

/**
 * Quest node for providing quest information from outside the VSL.
 */
[VSLNode("Value Provider","Value Provider/")]
public class CQuestValueProvider : CVSLNode {

	/// <summary>
	/// Maps each provided value to its storage type; only Money is registered, mapped to Int.
	/// </summary>
	private static readonly Dictionary<ValueTypeEnum,CQuestSerializedValue.EType> sm_SerializedValueTypes;

	static CQuestValueProvider(){
		sm_SerializedValueTypes = new Dictionary<ValueTypeEnum, CQuestSerializedValue.EType>();
		sm_SerializedValueTypes.Add( ValueTypeEnum.Money, CQuestSerializedValue.EType.Int );
	}
	
	public static CQuestSerializedValue.EType GetSerializedValueType( ValueTypeEnum _constant ){
		// Throws KeyNotFoundException for any member not added in the static constructor.
		return sm_SerializedValueTypes[_constant];
	}

	public enum ValueTypeEnum {
		Money,
	};

	[NodeOutputContactField("Value Int")]
	private CIntContact m_OutputValueInt;
	[NodeOutputContactField("Value Float")]
	private CFloatContact m_OutputValueFloat;
	[NodeOutputContactField("Value String")]
	private CStringContact m_OutputValueString;
	
	private ValueTypeEnum m_ValueType;
	private CQuestSerializedValue m_Value;
	private bool m_TriggerOnValueChange = true;

	public CQuestValueProvider(){
		ResetToDefaultValue();
	}

	public ValueTypeEnum ValueType {
		get {
			return m_ValueType;
		}
		set {
			// The stored value is rebuilt only when the type actually changes, so assigning the
			// same type keeps the current value.
			ValueTypeEnum oldValueType = m_ValueType;
			m_ValueType = value;
			if( m_ValueType != oldValueType ){
				ResetToDefaultValue();
			}
		}
	}
	
	public void ResetToDefaultValue() {
		m_Value = new CQuestSerializedValue( GetSerializedValueType( m_ValueType ) );
	}

	public bool TriggerOnValueChange {
		get {
			return m_TriggerOnValueChange;
		}set {
			m_TriggerOnValueChange = value;
		}
	}

	public CQuestSerializedValue Value { 
		get {
			return m_Value;
		}
	}
	
	public override void Initialize( int id, string name)
	{
		base.Initialize(id,name);
		
		// The subscription depends on ValueType and TriggerOnValueChange as they stand at this
		// call; changes made afterwards neither add nor remove the handler.
		if(UnityEngine.Application.isPlaying && TriggerOnValueChange )
		{
			switch( ValueType ){
			case ValueTypeEnum.Money:
				Game.COverviewManager.Instance.OnMoneyChanged += OnPlayerMoneyChanged;
				break;
			}
		}
	}
	
    public override void OnFinished()
    {
        base.OnFinished();

		if( TriggerOnValueChange && Game.COverviewManager.Instance != null )
		{
            Game.COverviewManager.Instance.OnMoneyChanged -= OnPlayerMoneyChanged;
        }
    }

	private void OnPlayerMoneyChanged( int _value, int _delta ){
		// The new amount and delta are ignored here; UpdateValue reads the amount itself during
		// the update.
		ParentContainer.NotifyNodeNeedsUpdate(this);
	}

    public override void Update()
    {
        base.Update();

		UpdateValue();

		// With money at 250 the outputs become "250", 250 and 250f, because the stored int
		// converts for the string and float readers.
		m_OutputValueString.Value = Value.StringValue;
		m_OutputValueInt.Value = Value.IntValue;
		m_OutputValueFloat.Value = Value.FloatValue;
    }

	private void UpdateValue(){
		switch( ValueType ){
		case ValueTypeEnum.Money:
			m_Value.IntValue = Game.COverviewManager.Instance.Money;
			break;
		}
	}

    public override void Serialize(XmlNode myNode, Dictionary<CNodeContact,XmlElement> serializedContacts)
    {
        base.Serialize(myNode,serializedContacts);

		XmlAttribute valueTypeAttr = new XmlAttribute(myNode);
		valueTypeAttr.Name = "valueType";
		valueTypeAttr.InnerText = ValueType.ToString();
		myNode.AddAttribute(valueTypeAttr);

		XmlHelper.AddAttribute( myNode, "triggerOnValueChange", TriggerOnValueChange.ToString() );
    }
    public override void DeSerialize(XmlNode myNode)
    {
        base.DeSerialize(myNode);

		string valueType;
		if( XmlHelper.ParseString( myNode, "valueType", out valueType ) ){
			// Goes through the setter, so a different type also resets the stored value to its
			// default.
			ValueType = valueType.ToEnum<ValueTypeEnum>();
		}

		XmlHelper.ParseBool( myNode, "triggerOnValueChange", out m_TriggerOnValueChange );
    }

	public override bool HasSavegameSerialization {
		get {
			return false;
		}
	}
}

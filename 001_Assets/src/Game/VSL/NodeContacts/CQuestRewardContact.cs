/*
 * Describes one quest reward. The contact's int value is the base amount, and a resource type, a
 * spread fraction and a chance are stored as XML attributes. GetTableRow turns these into a
 * resource table row.
 */
using Dralavia.Utils;
using Dralavia.Xml;
using static Game.CTypes;
using EnumExtensions;

/**
 * Contact for a Reward node. It contains reward amount, type and the chance.
 */
[ContactFactory("Quest Reward Contact")]
public class CQuestRewardContact : CGenericNodeContactValue<int> {
	
	/**
	 * Chance to occur
	 */
	private float m_Chance = 1.0f;
	public float Chance {
		get {
			return m_Chance;
		}set {
			m_Chance = value;
		}
	}

	/**
	 * The percentage the reward amount may vary.
	 */
	private float m_PercentageRandom;
	public float PercentageRandom {
		get {
			return m_PercentageRandom;
		}set {
			m_PercentageRandom = value;
		}
	}

	/**
	 * Which resource type will be given to the player
	 */
	private EResourceType m_ResourceType;
	public EResourceType ResourceType {
		get {
			return m_ResourceType;
		}
		set {
			m_ResourceType = value;
		}
	}

	public override void Serialize (Dralavia.Xml.XmlNode myNode)
	{
		base.Serialize (myNode);

		XmlHelper.AddAttribute( myNode, "resourceType", m_ResourceType.ToString() );
		XmlHelper.AddAttribute( myNode, "percentageRandom", m_PercentageRandom.ToString() );
		XmlHelper.AddAttribute( myNode, "chance", m_Chance.ToString() );
	}

	public override void DeSerialize (Dralavia.Xml.XmlNode myNode)
	{
		base.DeSerialize (myNode);

		string resourceType;
		if( XmlHelper.ParseString( myNode, "resourceType", out resourceType ) ){
			m_ResourceType = resourceType.ToEnum<EResourceType>();
		}

        XmlHelper.ParseFloat( myNode, "percentageRandom", out m_PercentageRandom );

		// A missing or unparsable chance attribute falls back to 1.
		if( !XmlHelper.ParseFloat( myNode, "chance", out m_Chance ) )
		{
			m_Chance = 1f;
		}
	}
	
	public CResourceTable.CTableRow GetTableRow(){
		// The spread is a fraction of the base value, truncated to an int: Value 100 with 0.2
		// gives 20 and a range of 80 to 120, while Value 7 with 0.2 gives 1 and a range of 6 to 8.
		int amount = (int)(Value * m_PercentageRandom);
		IntRange valueRange = new IntRange( Value - amount, Value + amount );

        return new CResourceTable.CTableRow(m_ResourceType, valueRange) { chance = m_Chance };
	}
}

using Dralavia.Xml;
using System;

/**
 * This is a contact for getting in-game status feedback for the progress indicator.
 */
[ContactFactory("State Input Contact")]
public class CStateInputContact : CGenericNodeContactValue<bool> {

	/**
	 * ID of the GUI text describing this contact in the HUD.
	 */
	public int TextLocaID { get; set; }
	
	/**
	 *	Private members. 
	 */
	private int m_TipTextLocaId = -1;

	private bool m_IsHidden;

    private bool m_StayCompleted;
    private bool m_IsCompletedOverride;

	public int TipTextLocaID {
		get {
			return m_TipTextLocaId;
		}
		set {
			m_TipTextLocaId = value;
		}
	}

	public bool IsHidden {
		get {
			return m_IsHidden;
		}set {
			m_IsHidden = value;
		}
	}

	public bool StayCompleted {
		get {
			return m_StayCompleted;
		}
		set {
			m_StayCompleted = value;
		}
	}

    /// <summary>
    /// Notifies the container only when StayCompleted is set and the override actually changes.
    /// </summary>
    public void SetCompletedOverride( bool value) {
        var old = m_IsCompletedOverride;
        m_IsCompletedOverride = value;
        if (m_StayCompleted && old != value) {
            // Stay completed state changed. Notify to update vsl precondition.
            ((Dralavia.VSL.CVSLNode)Parent).ParentContainer.SetDirty();
        }
    }

    /// <summary>
    /// Has a side effect: with StayCompleted, the first true Value latches the override. If Value
    /// later turns false, the contact still counts as completed.
    /// </summary>
    public bool IsCompleted()
    {
        var result = Value || m_IsCompletedOverride;
        if (result && StayCompleted && !m_IsCompletedOverride) {
            SetCompletedOverride(true);
        }
        return result;
    }

	/**
	 * 	Returns the GUI text for the progress of the input contact from LocaManager with additional
	 * 	substitutions for node contacts.
	 */
	public string GetFormattedText() {
        // Uses the first connection's start node for substitutions, so at least one connection
        // must exist.
        return Game.CNodeStringFormatter.GetFormattedText( CDralaviaLocaManager.GetInstance().Get( TextLocaID ), (Dralavia.VSL.CVSLNode)Connections[0].StartNode );
    }

	/**
	 * 	Returns the GUI text in LocaManager connected to the contact.
	 */
	public string GetTipText() {
		// -1 means no tip text. It is the default until set or loaded.
		if( TipTextLocaID == -1 )
			return string.Empty;
		
		return CDralaviaLocaManager.GetInstance().Get( TipTextLocaID );
	}

	/**
	 * 	Returns the progress text of the CStateInputContact, depending on whether it is completed,
	 * 	with substitutions from the connected node.
	 */
	public string GetFormattedProgress() {
		CDralaviaDebug.Assert( Connections != null && Connections.Count > 0, "QuestState Input is missing a connection!" );
		
		//check state of the input contact
		string progress;
		// The loca entry is chosen by completion state, then filled in from the connected node.
		if( IsCompleted() ){
			progress = CDralaviaLocaManager.GetInstance().Get(100001);
		}else{
			progress = CDralaviaLocaManager.GetInstance().Get(100000);
		}

		return Game.CNodeStringFormatter.GetFormattedText( progress, (Dralavia.VSL.CVSLNode)Connections[0].StartNode );
	}

	/**
	 * 	Returns the progress of the CStateInputContact. If this contact has a connection to another node
	 * 	the "Input A" value of that node is cast to an int and divided by its "Input B" value.
	 */
	public float GetProgressPercentage() {
		CDralaviaDebug.Assert( Connections != null && Connections.Count > 0, "QuestState Input is missing a connection!" );
		
		//check state of the input contact
		if( IsCompleted() ){
			return 1f;
		}
		
		CNode connectedNode = Connections[0].StartNode;
		
		int current = 0;
		int maximum = 0;
		
		object inputAObject = (connectedNode.GetInput("Input A") as CTypedNodeContact).GetValueAsObject();
		try{
			// This is an unboxing cast, so only a boxed int succeeds. A boxed float such as 2.0f
			// fails, and the input counts as 0.
			current = (int)inputAObject;
		}catch( InvalidCastException ){
			CDralaviaDebug.LogWarning("CStateInputContact: Could not cast Input A "+inputAObject+" to int.");
		}
		
		object inputBObject = (connectedNode.GetInput("Input B") as CTypedNodeContact).GetValueAsObject();
		try{
			maximum = (int)inputBObject;
		}catch( InvalidCastException ){
			CDralaviaDebug.LogWarning("CStateInputContact: Could not cast Input B "+inputBObject+" to int.");
		}
		
		// For example, current 3 and maximum 4 give 0.75. The result is not clamped.
		return ((float)current)/((float)maximum);
	}

	/// <summary>
	/// The completed override is runtime state only and is never written.
	/// </summary>
	public override void Serialize(XmlNode myNode)
    {
        base.Serialize(myNode);

		XmlAttribute attribute = new XmlAttribute(myNode);
		attribute.Name = "TextLocaID";
		attribute.InnerText = TextLocaID.ToString();
		myNode.AddAttribute(attribute);

		attribute = new XmlAttribute(myNode);
		attribute.Name = "TipTextLocaID";
		attribute.InnerText = TipTextLocaID.ToString();
		myNode.AddAttribute(attribute);

		XmlHelper.AddAttribute( myNode, "isHidden", IsHidden.ToString() );
		XmlHelper.AddAttribute( myNode, "stayCompleted", StayCompleted.ToString() );
    }

    public override void DeSerialize(XmlNode myNode)
    {
        base.DeSerialize(myNode);

		int locaId;
		// Missing attributes keep the current values, so TipTextLocaID stays -1 when absent.
		if( XmlHelper.ParseInt(myNode, "TextLocaID", out locaId) ){
			TextLocaID = locaId;
		}

		if( XmlHelper.ParseInt(myNode, "TipTextLocaID", out locaId) ){
			TipTextLocaID = locaId;
		}
		
		XmlHelper.ParseBool(myNode, "isHidden", out m_IsHidden );
		XmlHelper.ParseBool(myNode, "stayCompleted", out m_StayCompleted );
    }

}

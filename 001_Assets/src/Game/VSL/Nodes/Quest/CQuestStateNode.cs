/*
 * Tracks one quest state as a set of condition inputs. Each Update walks the CStateInputContact
 * inputs in order and reports newly completed ones to CQuestManager. Once all are complete, or
 * OverrideQuestCompleted is set, it reports the state as reached and fires OnStateReached. Title
 * and description come from matching string inputs or from localization IDs saved as attributes.
 * The Get methods turn the visible conditions into parallel arrays for display, and StayCompleted
 * conditions keep their completion across savegames.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Dralavia.VSL;
using Game.VSL;
using Dralavia.Xml;
using static Game.CTypes;

[VSLNode("State", "Quest/")]
[NodeOutputContact("StateReached", typeof(CBoolContact))]
[NodeOutputContact("OnStateReached", typeof(CExecContact))]
[NodeOutputContact("OnStateHelp", typeof(CExecContact))]
[NodeOutputContact("OnQuestAbort", typeof(CExecContact))]
public class CQuestStateNode : CVSLNode
{
	/// <summary>
	/// Set to true the first time all conditions hold, and nothing here sets it back, so
	/// OnStateReached fires at most once per node instance.
	/// </summary>
	private bool m_bStateReached = false;
	private bool m_bOverrideQuestCompleted = false;

	private int questTitleLocaId = 0;
	private int questDescriptionLocaId = 0;
	/// <summary>
	/// A value of -1 means there is no finished description. Serialize writes descFinLocaId only
	/// when the value differs from -1, so a node without one loads back as -1.
	/// </summary>
	private int questDescriptionFinishedLocaId = -1;

	public bool StateReached
	{
		get { return m_bStateReached; }
	}

	private List<CStateInputContactData> m_StateInputContactData = new List<CStateInputContactData>();

	/// <summary>
	/// Pairs a condition input with whether CQuestManager has already been told it completed, so
	/// that each completion is reported once.
	/// </summary>
	public class CStateInputContactData
	{
		public CStateInputContact InputContact;
		public bool AlreadyCompleted;
	}

	public CQuestStateNode() : base()
	{
		QuestGiver = EQuestGiver.NONE;
	}

	public override void Initialize(int id, string name)
	{
		base.Initialize(id, name);
		FetchStateInputContacts();
	}

	public override bool HasSavegameSerialization
	{
		get
		{
			return true;
		}
	}

	public override void SerializeToSavegame(IVSLSerializable serialized)
	{
		base.SerializeToSavegame(serialized);
		// Only conditions that are StayCompleted and currently complete are written, as true under
		// the contact's name. Incomplete ones leave no key.
		foreach (CNodeContact c in m_Inputs)
		{
			CStateInputContact inputContact = c as CStateInputContact;
			if (inputContact != null && inputContact.StayCompleted && inputContact.IsCompleted())
			{
				string inputId = inputContact.Name;
				serialized.Set(inputId, true);
			}
		}
	}

	public override void DeSerializeFromSaveGame(IVSLSerializable serialized)
	{
		base.DeSerializeFromSaveGame(serialized);
		foreach (CNodeContact c in m_Inputs)
		{
			CStateInputContact inputContact = c as CStateInputContact;
			if (inputContact != null && inputContact.StayCompleted)
			{
				string inputId = inputContact.Name;
				if (serialized.HasValue(inputId))
				{
					// Restored completions are forced on through SetCompletedOverride. Conditions
					// with no saved key keep their current state.
					inputContact.SetCompletedOverride(serialized.GetBool(inputId));
				}
			}
		}
		// Requests an Update so the state is re-evaluated with the restored conditions.
		m_NodeContainer.NotifyNodeNeedsUpdate(this);
	}

	private void FetchStateInputContacts()
	{
		// Rebuilding creates fresh entries, so every AlreadyCompleted flag starts false again. A
		// condition that is still complete is then reported to CQuestManager again on the next
		// Update.
		m_StateInputContactData = new List<CStateInputContactData>();
		foreach (CNodeContact contact in m_Inputs)
		{
			CStateInputContact stateInputContact = contact as CStateInputContact;
			if (stateInputContact != null)
			{
				m_StateInputContactData.Add(new CStateInputContactData() { InputContact = stateInputContact });
			}
		}
		// The cache takes its order from m_Inputs as it was before this sort. The sort affects the
		// next rebuild and anything else that walks m_Inputs.
		m_Inputs.Sort((CNodeContact a, CNodeContact b) => { return a.Name.CompareTo(b.Name); });
	}

	public bool OverrideQuestCompleted
	{
		get
		{
			return m_bOverrideQuestCompleted;
		}
		set
		{
			m_bOverrideQuestCompleted = value;
			// Changing the override requests an Update, where a true value makes the state count
			// as reached.
			m_NodeContainer.NotifyNodeNeedsUpdate(this);
		}
	}

	public int QuestTitleLocaId
	{
		get
		{
			return questTitleLocaId;
		}

		set
		{
			questTitleLocaId = value;
		}
	}

	public string Title
	{
		get
		{
			// A string-valued Title input wins over the localization ID, even when its value is
			// empty. Description and DescriptionFinished follow the same rule.
			CGenericNodeContactValue<string> titleContact = GetInput("Title") as CGenericNodeContactValue<string>;
			if (titleContact != null)
			{
				return titleContact.Value;
			}
			return CDralaviaLocaManager.GetInstance().Get(questTitleLocaId);
		}
	}

	public string Description
	{
		get
		{
			CGenericNodeContactValue<string> descriptionContact = GetInput("Description") as CGenericNodeContactValue<string>;
			if (descriptionContact != null)
			{
				return descriptionContact.Value;
			}
			return CDralaviaLocaManager.GetInstance().Get(questDescriptionLocaId);
		}
	}

	public int QuestDescriptionLocaId
	{
		get
		{
			return questDescriptionLocaId;
		}

		set
		{
			questDescriptionLocaId = value;
		}
	}

	public string DescriptionFinished
	{
		get
		{
			CGenericNodeContactValue<string> descriptionFinishedContact = GetInput("DescriptionFinished") as CGenericNodeContactValue<string>;
			if (descriptionFinishedContact != null)
			{
				return descriptionFinishedContact.Value;
			}
			return CDralaviaLocaManager.GetInstance().Get(questDescriptionFinishedLocaId);
		}
	}

	public int QuestDescriptionFinishedLocaId
	{
		get
		{
			return questDescriptionFinishedLocaId;
		}

		set
		{
			questDescriptionFinishedLocaId = value;
		}
	}

	public EQuestGiver QuestGiver { get; set; }

	public override bool AddContact(CNodeContact contact)
	{
		bool success = base.AddContact(contact);
		// The condition cache is rebuilt after every add or remove, whether or not the base call
		// succeeded, so Update walks the contacts present after the change.
		FetchStateInputContacts();
		return success;
	}

	public override bool RemoveContact(CNodeContact input)
	{
		bool success = base.RemoveContact(input);
		FetchStateInputContacts();
		return success;
	}

	public override void Update()
	{
		base.Update();
		CQuest quest = ((CCylanoNodeContainer)m_NodeContainer).Quest;
		CGenericNodeContactValue<bool> _stateOut = GetOutput("StateReached") as CGenericNodeContactValue<bool>;
		// Conditions are checked in cache order, and the loop stops at the first incomplete one.
		// For example, with conditions A, B and C where only B is incomplete, A is reported,
		// stateResult becomes false and C is not examined in this pass.
		bool stateResult = true;
		foreach (CStateInputContactData inputContactData in m_StateInputContactData)
		{
			if (inputContactData.InputContact.IsCompleted())
			{
				if (inputContactData.InputContact.StayCompleted)
				{
					// A StayCompleted condition is forced complete through SetCompletedOverride
					// once it reports completion, and SerializeToSavegame keeps it across saves.
					inputContactData.InputContact.SetCompletedOverride(true);
				}
				if (!inputContactData.AlreadyCompleted)
				{
					CQuestManager.Instance.NotifyQuestConditionCompleted(quest, inputContactData.InputContact);
				}
				inputContactData.AlreadyCompleted = true;
			}
			else
			{
				stateResult = false;
				break;
			}
		}
		// The override makes the state reached even when the loop found an incomplete condition.
		if (m_bOverrideQuestCompleted) stateResult = true;
		if (_stateOut != null)
		{
			_stateOut.Value = stateResult;
		}
		// The StateReached output is written on every pass. CQuestManager is notified and
		// OnStateReached executed only on the first pass where the result is true.
		if (stateResult && !m_bStateReached)
		{
			m_bStateReached = true;
			CQuestManager.Instance.NotifyQuestAllConditionsCompleted(quest);
			CExecContact reachedContact = GetOutput("OnStateReached") as CExecContact;
			if (reachedContact != null)
			{
				reachedContact.Execute();
			}
		}
	}

	public int GetImageCount()
	{
		int imageCount = 0;
		foreach (CNodeContact contact in InputContacts)
		{
			// Counts every image contact, regardless of the Image or TipImage name prefix used by
			// GetImages and GetTipImages.
			if (contact is CImageContact) imageCount++;
		}
		return imageCount;
	}

	public int GetInputCount()
	{
		// Hidden conditions are excluded. This count sizes the arrays of GetInputStates,
		// GetInputTexts, GetTipTexts, GetInputProgressTexts and GetInputProgressPercentages. Each
		// of these applies the same filter in the same order, so index i refers to the same
		// condition in all of them.
		int inputCount = 0;
		foreach (CNodeContact contact in InputContacts)
		{
			CStateInputContact stateInput = contact as CStateInputContact;
			if (stateInput != null && !stateInput.IsHidden) inputCount++;
		}
		return inputCount;
	}

	public bool[] GetInputStates()
	{
		bool[] states = new bool[GetInputCount()];
		int inputIndex = 0;
		foreach (CNodeContact contact in InputContacts)
		{
			CStateInputContact stateInput = contact as CStateInputContact;
			if (stateInput != null && !stateInput.IsHidden)
			{
				states[inputIndex] = stateInput.IsCompleted() || m_bOverrideQuestCompleted;
				inputIndex++;
			}
		}
		return states;
	}

	private int CountImages(string prefix)
	{
		int imageCount = 0;
		foreach (CNodeContact contact in InputContacts)
		{
			CImageContact imageContact = contact as CImageContact;
			// Names are matched by prefix, so "TipImage1" does not count for "Image", while
			// "Image2" does.
			if (imageContact != null && imageContact.Name.StartsWith(prefix)) imageCount++;
		}
		return imageCount;
	}

	public Sprite[] GetImages()
	{
		Sprite[] sprites = new Sprite[CountImages("Image")];
		int spriteIndex = 0;
		foreach (CNodeContact contact in InputContacts)
		{
			CImageContact imageContact = contact as CImageContact;
			if (imageContact != null && imageContact.Name.StartsWith("Image"))
			{
				sprites[spriteIndex] = imageContact.Value.GetSprite(this);
				spriteIndex++;
			}
		}
		return sprites;
	}

	public Sprite[] GetTipImages()
	{
		Sprite[] sprites = new Sprite[CountImages("TipImage")];
		int spriteIndex = 0;
		foreach (CNodeContact contact in InputContacts)
		{
			CImageContact imageContact = contact as CImageContact;
			if (imageContact != null && imageContact.Name.StartsWith("TipImage"))
			{
				sprites[spriteIndex] = imageContact.Value.GetSprite(this);
				spriteIndex++;
			}
		}
		return sprites;
	}

	public string[] GetInputTexts()
	{
		string[] texts = new string[GetInputCount()];
		int inputIndex = 0;
		foreach (CNodeContact contact in InputContacts)
		{
			CStateInputContact stateInput = contact as CStateInputContact;
			if (stateInput != null && !stateInput.IsHidden)
			{
				texts[inputIndex] = stateInput.GetFormattedText();
				inputIndex++;
			}
		}
		return texts;
	}

	public string[] GetTipTexts()
	{
		string[] texts = new string[GetInputCount()];
		int inputIndex = 0;
		foreach (CNodeContact contact in InputContacts)
		{
			CStateInputContact stateInput = contact as CStateInputContact;
			if (stateInput != null && !stateInput.IsHidden)
			{
				texts[inputIndex] = stateInput.GetTipText();
				inputIndex++;
			}
		}
		return texts;
	}

	public string[] GetInputProgressTexts()
	{
		string[] texts = new string[GetInputCount()];
		int inputIndex = 0;
		foreach (CNodeContact contact in InputContacts)
		{
			CStateInputContact stateInput = contact as CStateInputContact;
			if (stateInput != null && !stateInput.IsHidden)
			{
				texts[inputIndex] = stateInput.GetFormattedProgress();
				inputIndex++;
			}
		}
		return texts;
	}

	public float[] GetInputProgressPercentages()
	{
		float[] percentages = new float[GetInputCount()];
		int inputIndex = 0;
		foreach (CNodeContact contact in InputContacts)
		{
			CStateInputContact stateInput = contact as CStateInputContact;
			if (stateInput != null && !stateInput.IsHidden)
			{
				percentages[inputIndex] = stateInput.GetProgressPercentage();
				inputIndex++;
			}
		}
		return percentages;
	}

	public void TriggerHelpExec()
	{
		CExecContact helpContact = GetOutput("OnStateHelp") as CExecContact;
		if (helpContact != null)
		{
			helpContact.Execute();
		}
	}

	public bool TriggerQuestAbort()
	{
		CExecContact abortContact = GetOutput("OnQuestAbort") as CExecContact;
		// Abort executes and returns true only when OnQuestAbort is connected to something.
		// Otherwise nothing runs and the caller gets false.
		if (abortContact != null && abortContact.Connections.Count > 0)
		{
			abortContact.Execute();
			return true;
		}
		return false;
	}

	public override void Serialize(XmlNode myNode, Dictionary<CNodeContact, XmlElement> serializedContacts)
	{
		base.Serialize(myNode, serializedContacts);
		XmlNode descIdAttr = new XmlAttribute(myNode);
		descIdAttr.Name = "descLocaId";
		descIdAttr.InnerText = questDescriptionLocaId.ToString();
		myNode.AddAttribute(descIdAttr);
		if (questDescriptionFinishedLocaId != -1)
		{
			descIdAttr = new XmlAttribute(myNode);
			descIdAttr.Name = "descFinLocaId";
			descIdAttr.InnerText = questDescriptionFinishedLocaId.ToString();
			myNode.AddAttribute(descIdAttr);
		}
		XmlNode titleIdAttr = new XmlAttribute(myNode);
		titleIdAttr.Name = "titleLocaId";
		titleIdAttr.InnerText = questTitleLocaId.ToString();
		myNode.AddAttribute(titleIdAttr);

		XmlNode questGiverAttr = new XmlAttribute(myNode);
		questGiverAttr.Name = "questGiver";
		questGiverAttr.InnerText = ((int)QuestGiver).ToString();
		myNode.AddAttribute(questGiverAttr);
	}

	public override void DeSerialize(XmlNode myNode)
	{
		base.DeSerialize(myNode);
		int descId;
		// Localization IDs are applied only when their attributes parse, so missing ones keep the
		// field defaults: 0, or -1 for the finished description.
		if (XmlHelper.ParseInt(myNode, "descLocaId", out descId))
		{
			questDescriptionLocaId = descId;
		}
		int descFinId;
		if (XmlHelper.ParseInt(myNode, "descFinLocaId", out descFinId))
		{
			questDescriptionFinishedLocaId = descFinId;
		}
		int titleId;
		if (XmlHelper.ParseInt(myNode, "titleLocaId", out titleId))
		{
			questTitleLocaId = titleId;
		}

		int questGiverId;
		// QuestGiver is stored as its integer value. A missing or unparsable attribute resets it
		// to NONE rather than keeping the current value.
		if (XmlHelper.ParseInt(myNode, "questGiver", out questGiverId))
		{
			QuestGiver = (EQuestGiver)questGiverId;
		}
		else
		{
			QuestGiver = EQuestGiver.NONE;
		}
	}
}

/*
 * Starts another quest, named by QuestName, the first time the node runs, then fires On Quest
 * Triggered. The start can be delayed, and player movement input can be locked during the delay.
 * The triggered flag is kept in savegames under the key "t", so a node that already fired does not
 * start its quest again after loading.
 */
using System.Collections.Generic;
using UnityEngine;

using DRALAVIA;
using Dralavia.VSL;
using Dralavia.Xml;

using Game;

[VSLNode("Trigger Quest Node", "Quest/")]
[NodeOutputContact("On Quest Triggered", typeof(CExecContact))]
[NodeInputContact("Delay", typeof(CFloatContact))]
public class CQuestTriggerQuestNode : CVSLNode
{
	public string QuestName { get; set; }

	private bool m_Triggered = false;

	public override void OnCreation()
	{
		base.OnCreation();
	}

	public override void Initialize(int id, string name)
	{
		base.Initialize(id, name);
	}

	public override void Update()
	{
		base.Update();
		if (!m_Triggered)
		{
			m_Triggered = true;

			// Without a Delay input the quest starts at once. Without a Block Input input,
			// movement is locked for any positive delay.
			float delay = 0.0f;
			bool blockInputDuringDelay = true;

			CExecContact actionContact = GetOutput("On Quest Triggered") as CExecContact;
			CFloatContact delayContact = GetInput("Delay") as CFloatContact;
			if (delayContact != null)
			{
				delay = delayContact.Value;
			}
			CBoolContact blockInput = GetInput("Block Input") as CBoolContact;
			if (blockInput != null)
			{
				blockInputDuringDelay = blockInput.Value;
			}
			// For example, with Delay 2.5 and blocking on, movement input is disabled with reason
			// WAIT_NEXT_QUEST. When the 2.5 timer expires, the callback creates the quest and
			// enables movement again.
			if (delay > 0.0f)
			{
				if (blockInputDuringDelay)
				{
					CAdvInputManager.Instance.SetMoveInputEnabled(false, EAdvInputLockReason.WAIT_NEXT_QUEST);
				}
				CTimerManager.Instance.AddTimer("", delay, (CTimerManager.STimer t) =>
				{
					CQuestManager.Instance.CreateAndAddQuest(this.QuestName, true);
					if (blockInputDuringDelay)
					{
						CAdvInputManager.Instance.SetMoveInputEnabled(true, EAdvInputLockReason.WAIT_NEXT_QUEST);
					}
				});
			}
			else
			{
				CQuestManager.Instance.CreateAndAddQuest(this.QuestName, true);
			}
			// On Quest Triggered executes right away, before a delayed quest has been created.
			actionContact.Execute();
		}
	}

	public override void Serialize(XmlNode myNode, Dictionary<CNodeContact, XmlElement> serializedContacts)
	{
		base.Serialize(myNode, serializedContacts);

		XmlAttribute att = new XmlAttribute(myNode);
		att.Name = "QuestName";
		att.InnerText = this.QuestName;
		myNode.AddAttribute(att);
	}

	public override void DeSerialize(XmlNode myNode)
	{
		base.DeSerialize(myNode);

		string questName;
		XmlHelper.ParseString(myNode, "QuestName", out questName);
		this.QuestName = questName;
	}

	public override void SerializeToSavegame(IVSLSerializable serialized)
	{

		// A missing savegame container only logs an error when saving, but throws
		// GameConfigException when loading.
		if (serialized != null)
		{
			serialized.Set("t", m_Triggered);
		}
		else
		{
			CDralaviaDebug.LogError("serialized needs to be of type CSerializedQuestNode for a CQuestCollectRewardNode!");
		}
	}

	public override void DeSerializeFromSaveGame(IVSLSerializable serialized)
	{
		if (serialized != null)
		{
			m_Triggered = serialized.GetBool("t");
		}
		else
		{
			throw new GameConfigException("serialized needs to be of type CSerializedQuestNode for a CQuestCollectRewardNode!");
		}
	}

	public override bool HasSavegameSerialization
	{
		get
		{
			return true;
		}
	}
}

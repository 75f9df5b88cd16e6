/*
 * Quest start trigger node. Once the visual script starts, it asks its container for an update. It
 * can read a quest activator name from its QuestActivator string input, which gives an empty
 * string when that field is unset.
 */
using UnityEngine;

using Dralavia.VSL;
using Game.VSL;

[VSLNode("Start", "Quest/", IsTriggerNode = true)]
[NodeOutputContact("Started", typeof(CBoolContact))]
public class CQuestStartNode : CVSLNode
{
	[NodeInputContactField("QuestActivator")]
	private CStringContact m_InputQuestActivator;

	public override void OnVSLStarted(bool _isNew)
	{
		base.OnVSLStarted(_isNew);
		ParentContainer.NotifyNodeNeedsUpdate(this);
	}

	private string GetQuestActivatorName()
	{
		string questActivator = string.Empty;
		if (m_InputQuestActivator != null)
		{
			questActivator = m_InputQuestActivator.Value;
		}
		return questActivator;
	}
}

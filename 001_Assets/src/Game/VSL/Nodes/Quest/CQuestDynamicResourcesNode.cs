/*
 * Resource node derived from CQuestAdjustResourcesNode. Every read of ResourceTable rebuilds the
 * table from the rows of its connected CQuestRewardContact inputs and skips other contact types.
 */
using UnityEngine;

public class CQuestDynamicResourcesNode : CQuestAdjustResourcesNode
{
	public override CResourceTable ResourceTable
	{
		get
		{
			UpdateResourceTable();
			return base.ResourceTable;
		}
	}

	protected void UpdateResourceTable()
	{
		m_ResourceTable = new CResourceTable();
		foreach (CNodeContact c in InputContacts)
		{
			CQuestRewardContact questRewardContact = c as CQuestRewardContact;
			if (questRewardContact != null)
			{
				m_ResourceTable.AddRow(questRewardContact.GetTableRow());
			}
		}
	}
}

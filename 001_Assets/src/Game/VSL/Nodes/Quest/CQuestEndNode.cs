/*
 * Terminal quest node with no output execution contact. When run, it switches back to in-game
 * music, copies the Successful input into IsSuccessfull and marks the quest as done.
 */
using UnityEngine;

using Dralavia;
using Dralavia.VSL;
using Dralavia.Xml;

using Game.VSL;
using Game.Sound;

using Game;

[VSLNode("End", "Quest/", CreateOutputExecutionNode = false)]
public class CQuestEndNode : CVSLNode
{
	public bool IsDone { get; private set; }
	public bool IsSuccessfull { get; private set; }

	[NodeInputContactField("Successful")]
	private CBoolContact m_InputSucessful;

	public override void Update()
	{
		base.Update();
		CSoundManager.PlayIngameMusic();
		IsSuccessfull = ((CGenericNodeContactValue<bool>)m_InputSucessful).Value;
		IsDone = true;
	}
}

/*
 * Sends m_messageId to the CPluginOpponentMessageListener on the target entity, which then plays
 * the effects mapped to that id.
 */
using Data.Arena;
using Game.Arena;
using UnityEngine;



namespace Game.Arena
{

	public class CActionEffectMessageToOpponent : CActionEffect
	{
		public string m_messageId;

		protected override void OnPlay()
		{
			// Completion is reported before the target check, so the action goes on even when no
			// target is set.
			NotifyComplete();

			if (TargetData.TargetEntityInstance == null)
			{
				"CActionEffectMessageToOpponent no target found".LogError();
				return;
			}

			CPluginOpponentMessageListener opponentListener = TargetData.TargetEntityInstance.GetComponentInRootOrChildren<CPluginOpponentMessageListener>();
			if (opponentListener)
			{
				opponentListener.NotifyMessage(m_messageId, new STargetDesc());
			}
		}
	}

}

/*
 * Receives messages sent by an opponent's effects and plays every effect mapped to the message id,
 * passing the sender description as each effect's target. Only one instance is allowed per object,
 * so a component lookup returns this single listener.
 */
using Data.Arena;
using UnityEngine;
using UnityEngine.Serialization;

namespace Game.Arena
{
	[DisallowMultipleComponent]
	public class CPluginOpponentMessageListener : CEntityPlugin
	{

		[System.Serializable]
		public class EffectDefinition
		{
			[Tooltip("The message the opponent sent to listen to")]
			public string MessageId;
			[Tooltip("The effect that's triggered as soon as the message with the given id appears")]
			public CActionEffect EffectLogic;
		}

		public EffectDefinition[] m_messageEffects;

		protected virtual void OnMessageReceived(string _messageId, STargetDesc _sender)
		{
			for (int i = 0; i < m_messageEffects.Length; i++)
			{
				{
					EffectDefinition definition = m_messageEffects[i];
                    
					// Ids match exactly and case-sensitively through string.Equals.
					if (definition.MessageId.Equals(_messageId) && definition.EffectLogic)
					{
						definition.EffectLogic.TargetData = _sender;
						definition.EffectLogic.Play();
					}
				}
			}
		}

		public void NotifyMessage(string _messageId, STargetDesc _sender)
		{
			OnMessageReceived(_messageId, _sender);
		}
	}

}

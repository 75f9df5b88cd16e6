/*
 * Plays each effect mapped to a game action once that action has been processed for this entity.
 * Matching uses Equals on the action value, and no TargetData is set before playing.
 */
using Game.Sound;
using UnityEngine;
using UnityEngine.Serialization;

namespace Game.Arena
{

	public class CPluginGameActionListener : CEntityPlugin
	{

		[System.Serializable]
		public class EffectDefinition
		{
			[Tooltip("The game action that happened")]
			public ERequestedGameAction GameAction;
			[Tooltip("The effect that's triggered as soon as the game action was processed")]
			public CActionEffect EffectLogic;
		}

		public EffectDefinition[] m_gameActionEffects;

		public virtual void OnGameActionProcessed(ERequestedGameAction _gameAction)
		{
			for (int i = 0; i < m_gameActionEffects.Length; i++)
			{
				{
					EffectDefinition definition = m_gameActionEffects[i];

					if (definition.GameAction.Equals(_gameAction) && definition.EffectLogic)
					{
						definition.EffectLogic.Play();
					}
				}
			}
		}
	}

}

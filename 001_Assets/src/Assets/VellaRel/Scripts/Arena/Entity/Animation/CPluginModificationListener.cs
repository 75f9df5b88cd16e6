/*
 * Plays or removes the effects mapped to a modification flag when the entity gains or loses it.
 * Matching uses Equals on the whole value, so a combined flag value only matches definitions with
 * exactly that combination. Every matching definition is triggered, and no TargetData is set.
 */
using Game.Sound;
using UnityEngine;
using UnityEngine.Serialization;

namespace Game.Arena
{

	public class CPluginModificationListener : CEntityPlugin
	{

		[System.Serializable]
		public class EffectDefinition
		{
			[Tooltip("The modification that is applied to the unit")]
			public EModificationFlags Modification;
			[Tooltip("The effect that's triggered as soon as the modification appears")]
			public CActionEffect EffectLogic;
		}

		public EffectDefinition[] m_modificationEffects;
		
		public virtual void OnModificationApplied(EModificationFlags _modification)
		{
			for (int i = 0; i < m_modificationEffects.Length; i++)
			{
				{
					EffectDefinition definition = m_modificationEffects[i];

					if (definition.Modification.Equals(_modification) && definition.EffectLogic)
					{
						definition.EffectLogic.Play();
					}
				}
			}
		}

		public virtual void OnModificationRemoved(EModificationFlags _modification)
		{
			for (int i = 0; i < m_modificationEffects.Length; i++)
			{
				{
					EffectDefinition definition = m_modificationEffects[i];

					if (definition.Modification.Equals(_modification) && definition.EffectLogic)
					{
						// Removal mirrors OnModificationApplied, so each effect played for a flag
						// is removed with that flag.
						definition.EffectLogic.Remove();
					}
				}
			}
		}
	}

}

/*
 * Spawns each configured particle prefab at its FXParent, at the target entity or at this object,
 * and plays its sound. It tracks the instances so Remove can play a removal sound and destroy them
 * one second later. With m_preventMultiple set, a new play does nothing while instances from an
 * earlier play are still tracked.
 */
using System.Collections.Generic;
using Game.Sound;
using UnityEngine;


namespace Game.Arena
{

	public class CActionEffectSpawnFX : CActionEffect
	{
		[System.Serializable]
		public struct FxDefinition
		{
			public GameObject FXPrefab;
			public Transform FXParent;
			public bool FXParentAsSpawnPos;
			public bool SpawnAtTarget;
			public string SoundId;
			public bool FreezeRotation;
		}

		public string OnRemoveSoundId;

		public FxDefinition[] m_fxDefinitions;

		[Tooltip("for looping fx only: check to prevent that this effect is triggered again before it will be removed")]
		public bool m_preventMultiple;

		private List<GameObject> m_particleInstances = new List<GameObject>();



		protected override void OnPlay()
		{
			if (m_preventMultiple && m_particleInstances.Count > 0)
				return;

			// From here on only this play's instances are tracked, so a later Remove acts on them
			// alone.
			m_particleInstances.Clear();

			foreach (FxDefinition definition in m_fxDefinitions)
			{
				float heightOffset = 0;

				Transform spawnTransform = definition.FXParent;

				// Spawning at the target overrides FXParent and lifts the effect by half the
				// target's maximum height. Otherwise a missing FXParent falls back to this object.
				if (definition.SpawnAtTarget)
				{
					heightOffset = TargetData.TargetEntityInstance.GetMaxHeight() / 2;
					spawnTransform = TargetData.TargetEntityInstance.transform;
				}

				if (!spawnTransform)
					spawnTransform = transform;

				if (definition.FXPrefab)
				{
					// With FXParentAsSpawnPos no parent is passed and the particle is then moved
					// to the spawn position. Otherwise spawnTransform is passed as the parent and
					// the particle's local rotation is reset.
					GameObject particle = CAdvHelper.PlayParticle(definition.FXPrefab,
						(definition.FXParentAsSpawnPos) ? null : spawnTransform,
						spawnTransform.position,
						Quaternion.identity
					);

					if (definition.FXParentAsSpawnPos)
						particle.transform.position = spawnTransform.transform.position;
					else
						particle.transform.localRotation = Quaternion.identity;

					if (heightOffset > 0)
					{
						Vector3 pos = particle.transform.position;
						pos.y += heightOffset;
						particle.transform.position = pos;
					}

					if (definition.FreezeRotation)
						particle.GetOrAddComponent<RotationFreeze>();

					m_particleInstances.Add(particle);

					if (definition.SoundId.NotNullOrEmpty())
						CSoundManager.PlaySfx(definition.SoundId);
				}
			}

			NotifyComplete();
		}

		public override void Remove()
		{
			base.Remove();

			if (OnRemoveSoundId.NotNullOrEmpty())
				CSoundManager.PlaySfx(OnRemoveSoundId);

			foreach (GameObject instance in m_particleInstances)
			{
				if (instance)
				{
					// Destruction waits one second. The instance is checked again at that time
					// because it may already have been destroyed.
					CTimerManager.Instance.AddTimer(string.Empty, 1.0f, (CTimerManager.STimer _t) =>
					{
						if (instance)
							instance.Destroy();
					});
				}
			}

			m_particleInstances.Clear();
		}

	}

}

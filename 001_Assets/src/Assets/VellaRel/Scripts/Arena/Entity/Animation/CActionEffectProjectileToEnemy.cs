/*
 * Launches a projectile from ProjectileStart toward the middle of the target entity's height. On
 * arrival it plays the hit effect and the impact sound and destroys the projectile, and only then
 * reports completion.
 */
using DG.Tweening;
using Game.Sound;
using UnityEngine;
using UnityEngine.Serialization;

namespace Game.Arena
{
	public class CActionEffectProjectileToEnemy : CActionEffect
	{

		[FormerlySerializedAs("AttackFX_01")] public GameObject ProjectilePrefab;
		[FormerlySerializedAs("AttackPos_01")] public Transform ProjectileStart;
		[FormerlySerializedAs("EnemyHitFX_01")] public GameObject EnemyHitFX_01;
		public string StartSoundId;
		public string ImpactSoundId;
	  public float m_projectileSpeed = 5;

	  public Vector3 targetOffset;

		protected override void OnPlay()
		{
			if (StartSoundId.NotNullOrEmpty())
				CSoundManager.PlaySfx(StartSoundId);
		  // Aims at half the target's maximum height above its pivot, so a height of 2 gives an
		  // upward offset of 1.
		  targetOffset = new Vector3(0, TargetData.TargetEntityInstance.GetMaxHeight() / 2, 0);
			Transform particle = GameObjectExtensions.Instantiate(ProjectilePrefab, null).transform;
			particle.transform.position = ProjectileStart.position;

			Transform target = TargetData.TargetEntityInstance.transform;

			// SetSpeedBased makes m_projectileSpeed a speed in units per second rather than a
			// duration, so a farther target takes longer to reach. The end point is fixed at
			// launch.
			particle.transform.DOMove(target.position + targetOffset, (m_projectileSpeed), false).SetEase(Ease.Linear).SetSpeedBased().OnComplete(() =>
			{
				if (EnemyHitFX_01)
					CAdvHelper.PlayParticle(EnemyHitFX_01, target, target.position + targetOffset, Quaternion.identity);

				if (ImpactSoundId.NotNullOrEmpty())
					CSoundManager.PlaySfx(ImpactSoundId);

				particle.Destroy();

				NotifyComplete();
			});
		}
	}

}

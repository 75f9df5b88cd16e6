/*
 * Plays sounds only: on play it reports completion at once and plays the optional SoundId plus a
 * fixed turn-stone sound, and on removal it plays only the optional OnRemoveSoundId. The Renderer,
 * duration and ease fields are not read.
 */
using DG.Tweening;
using Game.Sound;
using UnityEngine;


namespace Game.Arena
{
	public class CActionEffectFreeze : CActionEffect, IRendererInjection
	{

		public Renderer Renderer { get; set; }

		public float m_durationSec = 1.0f;
		public Ease m_ease = Ease.Linear;

		public string SoundId;
		public string OnRemoveSoundId;

		protected override void OnPlay()
		{
			NotifyComplete();

			if (SoundId.NotNullOrEmpty())
				CSoundManager.PlaySfx(SoundId);

			CSoundManager.PlaySfx("sfx_cre_universal_turnstone");
		}

		public override void Remove()
		{
			base.Remove();

			if (OnRemoveSoundId.NotNullOrEmpty())
				CSoundManager.PlaySfx(OnRemoveSoundId);
		}
	}
}

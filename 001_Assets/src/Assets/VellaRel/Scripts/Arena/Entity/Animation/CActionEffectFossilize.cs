/*
 * Turns a renderer to stone by tweening the "_StoneBlend" float of each of its materials to 1 on
 * play and back to 0 on removal, over m_durationSec with m_ease. Sounds play at both ends.
 * Completion is reported as soon as the tweens start, so the calling action does not wait for
 * them.
 */
using UnityEngine;
using Game.Sound;
using DG.Tweening;



namespace Game.Arena
{

	public class CActionEffectFossilize : CActionEffect, IRendererInjection
	{

		public Renderer Renderer { get; set; }

		public float m_durationSec = 1.0f;
		public Ease m_ease = Ease.Linear;

		public string SoundId;
		public string OnRemoveSoundId;

		protected override void OnPlay()
		{
			foreach(Material material in Renderer.materials)
			{
				material.DOFloat(1.0f, "_StoneBlend", m_durationSec).SetEase(m_ease);              
			}
		    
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

			foreach (Material material in Renderer.materials)
			{
				material.DOFloat(0.0f, "_StoneBlend", m_durationSec).SetEase(m_ease);
			}

			CSoundManager.PlaySfx("sfx_cre_universal_unstone");
		}
	}


}

/*
 * Effect that plays a legacy Animation, either its default clip or the named one. OnValidate turns
 * off auto-play and forces the named clip to legacy.
 */
namespace Game.Arena
{
	public class CActionEffectAnimation : CActionEffect
	{
		public UnityEngine.Animation m_animation;
		public string m_animationName;

		private void OnValidate()
		{
			if (m_animation)
			{
				m_animation.playAutomatically = false;
				if (m_animationName.NotNullOrEmpty())
				{
					UnityEngine.AnimationClip clip = m_animation.GetClip(m_animationName);
					if ((clip != null) && (clip.legacy == false))
					{
						"AnimationClips need to be marked as legacy! (Select clip, right click on inspector tab, choose debug and activate legacy toggle)".LogDebug();
						clip.legacy = true;
					}
				}
			}
		}

		protected override void OnPlay()
		{
			// Completion is reported at once, before the clip starts, not when it ends.
			this.NotifyComplete();

			if (m_animationName.NullOrEmpty())
			{
				m_animation.Play();
			}
			else
			{
				m_animation.Play(m_animationName);
			}
		}
	}
}

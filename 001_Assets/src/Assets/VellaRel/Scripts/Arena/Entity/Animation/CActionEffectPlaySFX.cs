/*
 * Picks a sound id and plays it once, looped, or again and again on a timer with random gaps. A
 * faction mapping takes priority when it is set and returns a non-empty id; otherwise m_audioId is
 * used. The chosen id is kept so Remove can stop a looped sound, cancel the timer and play the
 * optional removal sound.
 */
using UnityEngine;
using Game.Sound;


namespace Game.Arena
{

	public class CActionEffectPlaySFX : CActionEffect
	{
		[Tooltip("can be a single audio prefab or a random container")]
		public string m_audioId;
		[Tooltip("optional: faction based sounds")]
		public Game.Tools.AssetMappings.CAssetMappingFactionToString m_factionSounds;
		[Tooltip("sound will loop until the effect is removed")]
		public bool m_loop;
		[Tooltip("played when the effect will be removed")]
		public string m_onRemoveAudioId;

		/// <summary>
		/// A minimum above zero turns on repetition; the default of -1 leaves it off, so the sound
		/// plays once or loops instead.
		/// </summary>
		[Tooltip("if set it will trigger the sound over and over again by the given interval until removed")]
		public float m_playIntervalMin = -1.0f;
		public float m_playIntervalMax = -1.0f;

		private CTimerManager.STimer m_timer;
		private string m_playedSoundId;



		protected override void OnPlay()
		{
			string soundId = null;

			if(m_factionSounds)
			{
				CTypes.EFaction currentFaction = CTypes.EFaction.NONE;

				if(m_factionSounds.m_useUnitFaction)
				{
					ConcreteEntityUnit grave = TargetData.TargetEntityInstance as ConcreteEntityUnit;

					currentFaction = grave.Faction;
				}
				else
				{
					currentFaction = CArenaBuilder.Instance.FactionTheme;
				}

				soundId = m_factionSounds.GetValue(currentFaction);
			}

			if(soundId.NullOrEmpty())
			{	
				soundId = m_audioId;
			}

			// Stored even when empty, so Remove acts on the id chosen by the latest play.
			m_playedSoundId = soundId;

			if (soundId.NotNullOrEmpty())
			{
				if (m_playIntervalMin > 0f)
				{
					// While a timer is running, a further play adds no second timer and plays
					// nothing.
					if (m_timer == null)
					{
						CSoundManager.PlaySfx(soundId);

						// The first sound plays at once; the timer then fires after a random gap
						// and re-arms itself with a new one. With min 2 and max 5, each gap falls
						// between 2 and 5 seconds.
						m_timer = CTimerManager.Instance.AddTimer(string.Empty, NextInterval(), (CTimerManager.STimer _t) =>
						{
							CSoundManager.PlaySfx(soundId);
							_t.RepeatAfterSeconds(NextInterval());
						});
					}
				}
				else
				{
					CSoundManager.PlaySfx(soundId, m_loop);
				}
			}

			NotifyComplete();
		}

		private float NextInterval()
		{
			return Random.Range(m_playIntervalMin, m_playIntervalMax);
		}

		/// <summary>
		/// Keeps the range ordered in the editor, so Random.Range never gets a max below its min.
		/// </summary>
		private void OnValidate()
		{
			if(m_playIntervalMin > m_playIntervalMax)
			{
				m_playIntervalMax = m_playIntervalMin;
			}
		}

		public override void Remove()
		{
			base.Remove();

			if (m_timer != null)
			{
				CTimerManager.Instance.RemoveTimer(m_timer);
				m_timer = null;
			}

			if (m_loop)
				CSoundManager.StopSfx(m_playedSoundId);

			if (m_onRemoveAudioId.NotNullOrEmpty())
				CSoundManager.PlaySfx(m_onRemoveAudioId);
		}
	}

}

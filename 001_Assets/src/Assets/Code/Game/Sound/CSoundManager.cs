/*
 * Wraps CAudioManager.Instance in static helpers for one-shot effects, looped ambience, localized
 * speech, background music and car sounds; the manager instance itself only loads the 3D distance
 * curves when it is added. Most helpers return quietly, or return null, false, "" or -1, when the
 * sound name is null or empty or no audio manager exists. Shared static fields record the current
 * music track, the set of looping ambiences, the last workshop horn, and the engine state from the
 * previous PlayEngineSound call. Each call to that engine method compares the new speed and turbo
 * flag with that state to decide which start, stop and turbo sounds to play.
 */
using Game.Input;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Game.Sound
{
	public class CSoundManager : CDralaviaManagerBase
	{
		/// <summary>
		/// Values double as indices into m_3dSoundDistanceCurves, and DISTANCERACER must stay last
		/// because it sizes that array.
		/// </summary>
		public enum EEffectDistance
		{
			DISTANCESMALL = 0,
			DISTANCEMEDIUM,
			DISTANCELARGE,
			DISTANCERACER
		}

		/// <summary>
		/// Name of the looped track set by ChangeMusicTo or PlayStratscreenMusic; null means no
		/// music.
		/// </summary>
		private static string m_sCurrentMusic = null;
		/// <summary>
		/// Ambience loops started by PlayAtmo; the list keeps a second PlayAtmo call from stacking
		/// the same loop, and StopAllAtmos uses it to stop them all.
		/// </summary>
		private static List<string> m_sCurrentAtmos = new List<string>();
		/// <summary>
		/// Four slots (DISTANCERACER + 1), one per EEffectDistance value.
		/// </summary>
		private CAnimationCurveAsset[] m_3dSoundDistanceCurves = new CAnimationCurveAsset[(int)EEffectDistance.DISTANCERACER + 1];

		public CSoundManager()
		{

		}

		protected override void OnAddManager()
		{
			base.OnAddManager();

			// Until this runs, every slot is null, so Get3dSoundDistanceCurve returns null.
			Load3dSoundDistanceCurves();
		}

		protected override void OnRemoveManager()
		{
			base.OnRemoveManager();
		}

		void Load3dSoundDistanceCurves()
		{
			// Resources.Load returns null for a missing asset, so a missing curve leaves its slot
			// empty instead of failing here.
			m_3dSoundDistanceCurves[(int)EEffectDistance.DISTANCESMALL] = Resources.Load<CAnimationCurveAsset>("curve_3dsound_distance_small");
			m_3dSoundDistanceCurves[(int)EEffectDistance.DISTANCEMEDIUM] = Resources.Load<CAnimationCurveAsset>("curve_3dsound_distance_medium");
			m_3dSoundDistanceCurves[(int)EEffectDistance.DISTANCELARGE] = Resources.Load<CAnimationCurveAsset>("curve_3dsound_distance_large");
			m_3dSoundDistanceCurves[(int)EEffectDistance.DISTANCERACER] = Resources.Load<CAnimationCurveAsset>("curve_3dsound_distance_racer");
		}

		public AnimationCurve Get3dSoundDistanceCurve(EEffectDistance _distance)
		{
			// Casting the enum to an index means a value outside 0 to 3 throws
			// IndexOutOfRangeException.
			return m_3dSoundDistanceCurves[(int)_distance];
		}

		protected override void OnUpdateManager(float aTimeElapsed)
		{
			base.OnUpdateManager(aTimeElapsed);
		}

		/// <summary>
		/// Appends a language suffix: "sph_7" becomes "sph_7_ger" when the language is "ger", and
		/// "sph_7_eng" for any other language. Null and empty names are passed through unchanged.
		/// </summary>
		public static string SpeachLocaConvert(string _origFile)
		{
			if (_origFile == null)
				return null;
			if (_origFile.Length == 0)
				return _origFile;
			if (CDralaviaLocaManager.GetInstance().Language == "ger")
				return _origFile + "_ger";
			else
				return _origFile + "_eng";
		}

		static CCategorizedAudio FetchAudio(string _name)
		{
			if (CAudioManager.Instance == null)
				return null;
			return CAudioManager.Instance.FetchAudio( _name );
		}

		static CCategorizedAudio m_LastSpeechSfx = null;
		/// <summary>
		/// With _bPlay false, the loop is stopped and forgotten; with _bPlay true, it is started
		/// looped only if it is not already tracked.
		/// </summary>
		public static void PlayAtmo(string _atmo, bool _bPlay)
		{
            if (string.IsNullOrEmpty(_atmo))
				return;

			if (!_bPlay)
			{
				StopSfx(_atmo);
				m_sCurrentAtmos.Remove(_atmo);
				return;
			}

			if (m_sCurrentAtmos.Contains(_atmo))
				return;
			PlaySfx(_atmo, true);
			m_sCurrentAtmos.Add(_atmo);
		}

		/// <summary>
		/// Stops each tracked ambience loop and then empties the list, so later PlayAtmo calls
		/// start those loops fresh.
		/// </summary>
		public static void StopAllAtmos()
		{
			foreach(var curr in m_sCurrentAtmos)
			{
				StopSfx(curr);
			}
			m_sCurrentAtmos.Clear();
		}

        public static bool IsSfxPlaying(string _sound)
        {
			if ((string.IsNullOrEmpty(_sound)))
				return false;
			if (CAudioManager.Instance == null)
				return false;
			return CAudioManager.Instance.IsPlaying(_sound);
        }

		/// <summary>
		/// Returns true at the first entry that is playing. The array must not be null when an
		/// audio manager exists, because foreach over null throws.
		/// </summary>
		public static bool IsSfxPlaying(string[] _sounds)
		{		
			if ((CAudioManager.Instance == null))
				return false;
			foreach(string curr in _sounds)
			{
				if (IsSfxPlaying(curr))
					return true;
			}
			return false;
		}
		
		public static bool IsSpeachPlaying(string _sound)
		{
			return IsSfxPlaying(SpeachLocaConvert(_sound));			
		}

		public static void StopSfx(string _sound)
		{
            if (string.IsNullOrEmpty(_sound))
				return;
			if (CAudioManager.Instance == null)
				return;	
			CAudioManager.Instance.Stop(_sound, false, false);
		}

		public static void StopSpeach(string _sound)
		{
			StopSfx(SpeachLocaConvert(_sound));
		}
		
		public static void StopSfx(string[] _sounds)
		{
			foreach(string curr in _sounds)
			{
				StopSfx(curr);
			}
		}
		
		public static void StopSpeach(string[] _sounds)
		{
			foreach(string curr in _sounds)
			{
				StopSpeach(curr);
			}
		}

		public static CCategorizedAudio PlaySfx(string _sound, bool _looped = false)
		{
            if (string.IsNullOrEmpty(_sound))
				return null;
			if (CAudioManager.Instance == null)
				return null;	
			// The flag selects PlayType.Loop or PlayType.Once, and the handle from TryPlay is
			// passed back to the caller.
			return CAudioManager.Instance.TryPlay(_sound, (_looped) ? PlayType.Loop : PlayType.Once);
		}

		public static CCategorizedAudio PlaySpeach(string _sound, bool _looped = false)
		{
			return PlaySfx(SpeachLocaConvert(_sound), _looped);
		}

		/// <summary>
		/// Builds the speech name and then localizes it. With speaker NONE and id 42, it plays
		/// "sph_42_" + DEFAULT_SPEAKER_ID plus "_ger" or "_eng". Otherwise the speaker part is the
		/// lower-cased enum name, "_", and the variant from static data.
		/// </summary>
		public static CCategorizedAudio PlaySpeach(int _locaId, CTypes.EUnitType _speaker)
		{
			string speaker = Constants.DEFAULT_SPEAKER_ID;
			if (_speaker != CTypes.EUnitType.NONE)
			{
				string speakerVariant = CStaticDataManager.Instance.GetSpeakerVariant(_speaker);
                speaker = _speaker.ToString().ToLowerInvariant() + "_" + speakerVariant;
			}
			string soundName = "sph_" + _locaId + "_" + speaker;
			return PlaySpeach(soundName, false);
		}

		public static void PlayRandomSfx(string[] _sounds, bool _looped = false)
		{
			if (_sounds == null)
				return;
			if (_sounds.Length == 0)
				return;
            // The int overload of Random.Range excludes its maximum, so the index is 0 to
            // Length-1. An empty entry that is picked plays nothing.
            int nextIdx = UnityEngine.Random.Range(0, _sounds.Length);
			if (string.IsNullOrEmpty(_sounds[nextIdx]))
				return;
			PlaySfx(_sounds[nextIdx], _looped);
		}

		/// <summary>
		/// Creates an object the audio manager does not track, attaches it under _parent and resets
		/// its local position, rotation and scale, so the sound sits at the parent's origin.
		/// </summary>
		public static CCategorizedAudio Init3dSfx(string _sound, Transform _parent)
		{
			if (CAudioManager.Instance == null)
				return null;
			GameObject sfxObj = CAudioManager.Instance.CreateGameObjectUnmanaged(_sound);
			if (sfxObj == null)
				return null;

			CCategorizedAudio categoriezed = sfxObj.GetComponent<CCategorizedAudio>();
			sfxObj.transform.parent = _parent;
			sfxObj.transform.localPosition = Vector3.zero;
			sfxObj.transform.localScale = Vector3.one;
			sfxObj.transform.localEulerAngles = Vector3.zero;
			return categoriezed;
		}

		/// <summary>
		/// Returns the chosen base name, or "" when nothing was played.
		/// </summary>
		public static string PlayRandomSpeach(string[] _sounds)
		{
			if (_sounds == null)
				return "";
			if (_sounds.Length == 0)
				return "";
			int nextIdx = UnityEngine.Random.Range(0, _sounds.Length);
			if (string.IsNullOrEmpty(_sounds[nextIdx]))
				return "";
			PlaySpeach(_sounds[nextIdx]);

			return _sounds[nextIdx];
		}

		/// <summary>
		/// Returns the chosen index, or -1 when nothing was played.
		/// </summary>
		public static int PlayRandomSpeachInt(string[] _sounds)
		{
			if (_sounds == null)
				return -1;
			if (_sounds.Length == 0)
				return -1;
			int nextIdx = UnityEngine.Random.Range(0, _sounds.Length);
			if (string.IsNullOrEmpty(_sounds[nextIdx]))
				return -1;
			PlaySpeach(_sounds[nextIdx]);

			return nextIdx;
		}

		/// <summary>
		/// _idx is a cursor that the caller keeps between calls. An index out of range wraps to 0,
		/// and empty entries are skipped but still advance it. Example with 3 sounds: idx 2 plays
		/// [2] and becomes 3, and the next call wraps to 0, plays [0] and becomes 1.
		/// </summary>
		public static void PlaySequencedAudio(string[] _sounds, ref int _idx)
		{
            if (_sounds == null)
                return;
			if (_sounds.Length == 0)
				return;
			if (_idx < 0)
				_idx = 0;
			if (_idx >= _sounds.Length)
				_idx = 0;
			if (!string.IsNullOrEmpty(_sounds[_idx]))
				PlaySfx(_sounds[_idx]);
			_idx++;
		}

		public static void StopMusic()
		{
			ChangeMusicTo(null);
		}

		public static bool PauseMusic()
		{
			if (string.IsNullOrEmpty(m_sCurrentMusic))
				return false;
			// Neither method checks CAudioManager.Instance, so they rely on music having been
			// started through it.
			return CAudioManager.Instance.Pause(m_sCurrentMusic);
		}

		public static bool ResumeMusic()
		{
			if (string.IsNullOrEmpty(m_sCurrentMusic))
				return false;
			return CAudioManager.Instance.UnPause(m_sCurrentMusic);
		}



		/// <summary>
		/// Asking for the track already playing returns early without a restart. Otherwise the
		/// playing track fades out over 0.25 s and the new one loops with a 0.75 s fade-in.
		/// Example: current "a", file "b" fades "a" out, starts "b" and records "b". A null or
		/// empty file only fades out the current track and clears the name.
		/// </summary>
		private static void ChangeMusicTo(string file)
		{
			if (CAudioManager.Instance == null)
				return;
			
			bool change = false;

			if (string.IsNullOrEmpty(file))
				change = true;

			if (m_sCurrentMusic != null)
			{
				// Equals(null) is false, so a null file with music running counts as a change.
				if (!m_sCurrentMusic.Equals(file))
					change = true;
				else
					return;
			}
			if (change)
			{
				if ((m_sCurrentMusic != null) && CAudioManager.Instance.IsPlaying(m_sCurrentMusic))
				{
					CAudioManager.Instance.Fade(m_sCurrentMusic, 0.25f, FadeType.OUT);
				}
				m_sCurrentMusic = null;
			}

            if ((file != null) && file.Length > 0)
            {
                CAudioManager.Instance.PlayAndFadeIn(file, PlayType.Loop, 0.75f);
                m_sCurrentMusic = file;
            }
            else
                m_sCurrentMusic = null;
		}

		public static void PlayTurboReady()
		{
			PlaySfx(m_TurboReady, false);
		}

		public static void PlayMissionEnd(bool _bWin)
		{
			if(_bWin)
				PlaySfx(m_MissionWin, false);
			else
				PlaySfx(m_MissionLoose, false);
		}

		public static void PlayCounterStart()
		{
			PlaySfx(m_CounterStart, false);
		}

		/// <summary>
		/// A playing loop that is told to stop also plays the timer-up sound. The loop starts only
		/// if it is not already playing, and any other combination does nothing.
		/// </summary>
		public static void PlayTimerLoop( bool _bPlay )
		{
			bool bIsPlaying = IsSfxPlaying(m_TimerLoop);
			if ( bIsPlaying && _bPlay == false )
			{
				StopSfx(m_TimerLoop);
				PlaySfx(m_TimerUp, false);
			}
			else if ( bIsPlaying == false && _bPlay )
			{
				PlaySfx(m_TimerLoop, true);
			}
		}

        public static void PlayCollect( bool _bAll = false )
        {
            if( _bAll )
				PlaySfx(m_CollectAll, false);
            else 
                PlaySfx(m_Collect, false);
        }

		/// <summary>
		/// Works only when no music is set. Otherwise it warns and returns; it sets the name
		/// directly, because there is nothing to fade out.
		/// </summary>
		public static void PlayStratscreenMusic()
		{
			if (!string.IsNullOrEmpty(m_sCurrentMusic))
			{
				Debug.LogWarning("PlayStratscreenMusic call only allowed in start game Condition !");
				return;
			}
			m_sCurrentMusic = "msc_me_titleloop";
			CAudioManager.Instance.PlayAndFadeIn(m_sCurrentMusic, PlayType.Loop, 0.75f);
		}

		public static void PlaySaveScreenMusic()
		{
			ChangeMusicTo("msc_me_savegameloop");
		}

		public static void PlayMenuMusic()
		{
			ChangeMusicTo("msc_me_main");
		}

		public static void PlayCreditsMusic()
		{
			ChangeMusicTo("msc_me_credits");
		}

		public static void PlayIngameMusic()
		{
			ChangeMusicTo("msc_lvl_lava_track_1");
		}

        public static void PlayWorldmapMusic()
		{
			ChangeMusicTo("msc_me_worldmap");
		}

		public static void PlayMissionMusic()
		{
            ChangeMusicTo("msc_prototype_mission");
		}

		/// <summary>
		/// Same toggle rule as PlayTimerLoop, but nothing plays on stop.
		/// </summary>
		public static void PlayPrototypeAtmo( bool _bPlay )
		{
			bool bIsPlaying = IsSfxPlaying("sfx_worldmap_atmo_main_field");
			if ( bIsPlaying && _bPlay == false )
			{
				StopSfx("sfx_worldmap_atmo_main_field");
			}
			else if ( bIsPlaying == false && _bPlay )
			{
				PlaySfx("sfx_worldmap_atmo_main_field", true);
			}
		}

		/// <summary>
		/// With the flag set, the click is skipped while the previous one is still sounding, which
		/// avoids overlapping clicks.
		/// </summary>
		public static void PlayButtonSound(bool _onlyIfNotPlaying = false)
		{
            if (_onlyIfNotPlaying && IsSfxPlaying("sfx_me_button"))
				return;
            PlaySfx("sfx_me_button");
		}

		public static void PlayButtonBack()
		{
            PlaySfx("sfx_me_button_back");
		}

		public static void PlayButtonConfirm()
		{
			PlaySfx("sfx_me_confirm_and_save");
		}

		public static void PlayButtonTitlescreen()
		{
			PlaySfx("sfx_me_button_titlescreen");
		}

		public static void PlayButtonCancel()
		{
			PlaySfx("sfx_me_cancel_and_delete");
		}

		public static void PlayHover(bool _onlyIfNotPlaying = false)
		{
			if (_onlyIfNotPlaying && IsSfxPlaying("sfx_me_button_hover"))
				return;
			PlaySfx("sfx_me_button_hover");
		}

		public static void PlayPopupSound()
		{
			PlaySfx("sfx_me_popup");
		}

		public static void PlayPopupDialog(bool bForward = false)
		{
			if(bForward)
				PlaySfx("sfx_me_popup_dialogtext_fwrd");
			else
				PlaySfx("sfx_me_popup_dialogtext");
		}

		public static void PlayPauseOpen()
		{
			PlaySfx("sfx_me_button_pause_ingame");
		}

		public static void PlayPauseContinueGame()
		{
			PlaySfx("sfx_me_confirm_and_save");
		}

		public static void PlayPauseExitToMenu()
		{
			PlaySfx("sfx_me_cancel_and_delete");
		}

		/// <summary>
		/// Current horn name; AdjustHornSound replaces it and ignores empty names.
		/// </summary>
		static string m_CarHorn = "sfx_car_horn_01_standard";

        /// <summary>
        /// Gate for all car sounds. While it is false, PlayEngineSound resets the engine sounds,
        /// PlayDriftLoop stops the drift loop, and the other car helpers play nothing.
        /// </summary>
        public static bool AllowCarSounds = false;

		public static void AdjustHornSound(string _newSound)
		{
			if(string.IsNullOrEmpty(_newSound))
				return;
			m_CarHorn = _newSound;
		}

		public static void PlayHornSound()
		{
			if(!IsSfxPlaying(m_CarHorn) && AllowCarSounds)
				PlaySfx(m_CarHorn, false);
		}

		/// <summary>
		/// A different requested horn first stops the previous workshop horn. The new one is
		/// started, and remembered, only if it is not already playing.
		/// </summary>
		public static void PlayWorkshopHornSound(string _name)
		{
			if(IsSfxPlaying(m_LastPlayedWorkshop) && _name != m_LastPlayedWorkshop)
			{
				StopSfx(m_LastPlayedWorkshop);
				m_LastPlayedWorkshop = null;
			}
			if(!IsSfxPlaying(_name))
			{
				PlaySfx(_name, false);
				m_LastPlayedWorkshop = _name;
			}
		}

		static string m_JumpSound = "sfx_car_jump";
		public static void PlayJumpSound()
		{
			if(!AllowCarSounds)
				return;
			PlaySfx(m_JumpSound, false);
		}

		static string m_LandingSounds = "RandomAudio_HitGround";
		public static void PlayLandingSound()
		{
			if(!AllowCarSounds)
				return;
			PlaySfx(m_LandingSounds, false);
		}

		static string m_CarImpactHard = "RandomAudio_CarCollisionHard";
		static string m_CarImpactSoft = "RandomAudio_CarCollisionSoft";
		public static void PlayImpactSound(bool _bHard)
		{
			if(!AllowCarSounds)
				return;
			if(_bHard)
				PlaySfx(m_CarImpactHard, false);
			else
				PlaySfx(m_CarImpactSoft, false);
		}

        static string m_DriftEnterLeave = "sfx_car_drift_hop";
		public static void PlayEnterLeaveDrift()
		{
			if(!AllowCarSounds)
				return;
			PlaySfx(m_DriftEnterLeave, false);
		}

        static string m_DriftLoop = "sfx_car_drift_loop_main";
		/// <summary>
		/// A playing loop stops when it is no longer requested or car sounds are off; a loop that
		/// is not playing starts only when requested and allowed.
		/// </summary>
		public static void PlayDriftLoop(bool _bPlay)
		{
			bool bIsPlaying = IsSfxPlaying(m_DriftLoop);
			if(bIsPlaying)
			{
				if(!_bPlay || !AllowCarSounds)
				{
					StopSfx(m_DriftLoop);
					return;
				}
			}
			if(!bIsPlaying && _bPlay && AllowCarSounds)
				PlaySfx(m_DriftLoop, true);
		}

        /// <summary>
        /// Speed from the previous PlayEngineSound call; speeds below 5 are stored as 0, so 0 means
        /// the car was standing.
        /// </summary>
        static float m_fLastSpeed = 0f;
		static bool m_bLastTurbo = false;
		static string m_EngineStartNormal = "sfx_car_engine_start_normal";
		static string m_EngineStartTurbo = "sfx_car_engine_start_turbo";
		static string m_EngineStop = "sfx_car_engine_stop";
		static string m_EngineTurbo = "sfx_car_engine_turbo";
		/// <summary>
		/// Engine idle loop fetched lazily on the first PlayEngineSound call; ResetEngineSound
		/// clears it, so the next call fetches and restarts the loop.
		/// </summary>
		static CCategorizedAudio m_EngineLoopCat = null;
		static string m_EngineLoop = "sfx_car_engine_idle";

		public static void ResetEngineSound()
		{
			m_EngineLoopCat = null;
			m_fLastSpeed = 0f;
			m_bLastTurbo = false;
			StopSfx(m_EngineStop);
			StopSfx(m_EngineStartTurbo);
			StopSfx(m_EngineStartNormal);
			StopSfx(m_EngineLoop);
			StopSfx(m_EngineTurbo);
		}

		public static void PlayEngineSound(float _speed, bool _inTurbo)
		{
			if(!AllowCarSounds)
			{
				ResetEngineSound();
				return;
			}

			float speed = _speed;
            float absSpeed = Mathf.Abs(speed);
            // Speeds below 5 in either direction count as standing, so small jitter does not
            // trigger start or stop sounds.
            if (absSpeed < 5f)
            {
                speed = 0f;
                absSpeed = 0f;
            }
			if(m_EngineLoopCat == null)
			{
                m_EngineLoopCat = FetchAudio(m_EngineLoop);
                if (m_EngineLoopCat)
                {
                    PlaySfx(m_EngineLoop, true);
                    m_EngineLoopCat.AudioSource.pitch = 1f;
                }
			}

			// A start happens only when the car rises from a standstill to above 5. A drop below 5
			// from a nonzero speed plays the stop sound, cancels both start sounds, resets the
			// pitch to 1 and returns early.
			bool bStartSound = (m_fLastSpeed == 0f && absSpeed > 5f);
			if(m_fLastSpeed != 0f && absSpeed < 5f)
			{
				PlaySfx(m_EngineStop, false);
				StopSfx(m_EngineStartTurbo);
				StopSfx(m_EngineStartNormal);
				if (m_EngineLoopCat)
				    m_EngineLoopCat.AudioSource.pitch = 1f;
				m_fLastSpeed = speed;
				m_bLastTurbo = _inTurbo;
				return;
			}

			if(bStartSound)
			{
				StopSfx(m_EngineStop);
				if(_inTurbo)
				{
					PlaySfx(m_EngineStartTurbo, false);
					PlaySfx(m_EngineTurbo, false);
				}
				else
					PlaySfx(m_EngineStartNormal, false);
				// Idle pitch rises with speed as 1 + speed/40. For example, a speed of 20 gives
				// 1.5 and a speed of 40 gives 2.0.
				if(!IsSfxPlaying(m_EngineLoop) && m_EngineLoopCat)
					m_EngineLoopCat.AudioSource.pitch = 1f + (absSpeed / 40f);
			}
			else
			{
				// The turbo sound plays only when turbo switches from off to on, not on every
				// frame it stays on.
				if(!m_bLastTurbo && _inTurbo)
					PlaySfx(m_EngineTurbo, false);
				if(m_EngineLoopCat && absSpeed > 0f)
					m_EngineLoopCat.AudioSource.pitch = 1f + (absSpeed / 40f);
			}

			m_fLastSpeed = speed;
			m_bLastTurbo = _inTurbo;
		}
        
		/// <summary>
		/// Fixed names used by the HUD helpers above.
		/// </summary>
		static string m_TurboReady = "sfx_inghud_turbo_ready";
		static string m_MissionLoose = "sfx_inghud_mission_loose";
		static string m_MissionWin = "sfx_inghud_mission_win";
		static string m_CounterStart = "sfx_inghud_mission_counterstart";
		static string m_TimerLoop = "sfx_inghud_mission_timerloop";
		static string m_TimerUp = "sfx_inghud_mission_timerup";
        static string m_Collect = "sfx_inghud_mission_collect_destroy";
        static string m_CollectAll = "sfx_inghud_mission_collect_destroy_all";

		/// <summary>
		/// Name of the last workshop horn started by PlayWorkshopHornSound; null after it was
		/// stopped or before any was played.
		/// </summary>
		static string m_LastPlayedWorkshop = null;
	}
}

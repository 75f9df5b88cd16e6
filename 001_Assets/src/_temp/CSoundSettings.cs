/*
 * Saved volume levels for music, effects and speech, pulled from and pushed to the matching audio
 * manager categories. Values set through the properties are either 0 or between 0.05 and 1.
 */
using UnityEngine;

using SimpleJSON;

using Game.Save;
using Game.Menu;

namespace Game.Save.Data { 
    [AttributeSave(ESaveOption.OPTIONAL | ESaveOption.IGNOREHASH)]
    public class CSoundSettings : CBlockData {

		// ==================================
		// ==================================
		[SerializeField]
		private float MusicVolume = 0;
		[SerializeField]
		private float EffectsVolume = 0;
		[SerializeField]
		private float SpeechVolume = 0;

		public float Music {
			get { return MusicVolume; }
			// Values below 0.05, negatives included, snap to 0; the rest are clamped to 1. So 0.03
			// becomes 0, 0.5 stays 0.5 and 1.4 becomes 1.
			set { MusicVolume = ( value < 0.05f ) ? 0.0f : Mathf.Clamp( value, 0, 1 ); }
		}
		public float Effect {
			get { return EffectsVolume; }
			set { EffectsVolume = ( value < 0.05f ) ? 0.0f : Mathf.Clamp( value, 0, 1 ); }
		}
		public float Speech {
			get { return SpeechVolume; }
			set { SpeechVolume = ( value < 0.05f ) ? 0.0f : Mathf.Clamp( value, 0, 1 ); }
		}

		// ==================================
		// ==================================
		public CSoundSettings() : base( "SoundSettings", "1.0" ) {
			Reset();
		}

		public override void OnReset() {
			Music = 1;
			Effect = 1;
			Speech = 1;
		}

		// ==================================
		// ==================================
		public void CopyFrom( CSoundSettings _other ) {
			if( _other == null ) {
				return;
			} else {
				Music = _other.Music;
				Effect = _other.Effect;
				Speech = _other.Speech;
			}
		}

		// ==================================
		// ==================================
		public bool Equals( CSoundSettings _other ) {
			// Compares exact floats. The setters leave already normalized values unchanged, so a
			// copy made by CopyFrom compares equal.
			if( _other == null ) {
				return false;
			}

			if( Music != _other.Music ) {
				return false;
			}

			if( Effect != _other.Effect ) {
				return false;
			}

			if( Speech != _other.Speech ) {
				return false;
			}

			return true;
		}

		// ==================================
		// ==================================
		public void FetchFromCore() {
			// Volumes read from the audio manager pass through the setters, so a reading under
			// 0.05 is saved as 0.
			Music = CAudioManager.Instance.GetCategoryVolume( AudioCategory.Music );
			Effect = CAudioManager.Instance.GetCategoryVolume( AudioCategory.SoundEffects );
			Speech = CAudioManager.Instance.GetCategoryVolume( AudioCategory.Speech );
		}

		public void ApplyToCore() {
			CAudioManager.Instance.SetCategoryVolume( AudioCategory.Music, Music );
			CAudioManager.Instance.SetCategoryVolume( AudioCategory.SoundEffects, Effect );
			CAudioManager.Instance.SetCategoryVolume( AudioCategory.Speech, Speech );
		}
	}
}

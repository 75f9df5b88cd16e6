/*
 * Per-slot settings and summary values: chosen language, money, unlocked adventure skills, and
 * toggles for rumble, subtitles and creature shouts, all restored to defaults by OnReset.
 */
using UnityEngine;


using Game.Save;
using Game.Menu;


namespace Game.Save.Data { 
    [AttributeSave(ESaveOption.OPTIONAL | ESaveOption.IGNOREHASH)]
    public class CSlotOverview : CBlockData {

		// ==================================
		// ==================================
		[SerializeField]
		private int LanguageId = -1;
		public int Money = 0;
		/// <summary>
		/// LanguageId is -1 after reset; any negative value means no language has been chosen for
		/// this slot.
		/// </summary>
		public bool IsLanguageSet
		{
			get { return (LanguageId >= 0); }
		}
		public void SetLanguage( CLanguageManager.EAVIABLELANGUAGES _language ) {
			LanguageId = (int)_language;
		}

		/// <summary>
		/// While unset, returns the language manager's current language, so callers always get a
		/// usable value.
		/// </summary>
		public CLanguageManager.EAVIABLELANGUAGES GetLanguage() {
			if( !IsLanguageSet ) {
				return CLanguageManager.CurLanguage;
			}
			return (CLanguageManager.EAVIABLELANGUAGES)LanguageId;
		}

		public int UnlockedAdvSkills = 0;
		[SerializeField]
		bool RumbleEnabled = true;
		[SerializeField]
		bool SubtitleEnabled = true;
		[SerializeField]
		bool CreatureShoutsEnabled = true;

		// ==================================
		// ==================================
		public CSlotOverview() : base( "SlotOverview", "1.0" ) {
			Reset();
		}

		/// <summary>
		/// Defaults are language unset, money and skills at 0, and all three toggles on.
		/// </summary>
		public override void OnReset() {
			LanguageId = -1;
			Money = 0;
			UnlockedAdvSkills = 0;

			RumbleEnabled = true;
			SubtitleEnabled = true;
			CreatureShoutsEnabled = true;
		}

		// ==================================
		// ==================================
		public bool IsRumbleEnabled { get { return RumbleEnabled; } }
		public void ToggleRumbleEnabled() { RumbleEnabled = !RumbleEnabled; }

		public bool IsSubtitleEnabled { get { return SubtitleEnabled; } }
		public void ToggleSubtitleEnabled() { SubtitleEnabled = !SubtitleEnabled; }

		public bool IsCreatureShoutsEnabled { get { return CreatureShoutsEnabled; } }
		public void ToggleCreatureShoutsEnabled() { CreatureShoutsEnabled = !CreatureShoutsEnabled; }
	}
}

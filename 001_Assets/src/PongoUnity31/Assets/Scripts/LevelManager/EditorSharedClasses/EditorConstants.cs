/*
 * Defines string constants for preferences and remote storage, a default language name, a
 * three-value RemotePackageMode enum, and FixedPlayerSettings, a small per-player record that
 * round-trips through Unity's JsonUtility. The keys are plain public static strings rather than
 * const or readonly, so any code can read or reassign them at runtime. Lookups that use them match
 * on the text, so changing a value means anything stored under the old text is no longer found.
 * GetCurrentRemotePackageMode returns Remote on every call and reads no stored state.
 */
using System;
using UnityEngine;

namespace Assets.LevelManager.EditorSharedClasses
{
    public class EditorConstants
    {
        public enum RemotePackageMode
        {
            Local,
            RemoteLocal,
            Remote
        }

        /*
         * Editor Constants 
         */
        public static string EDITOR_PREF_sourceToLoad = "sourceToLoad";
        public static string EDITOR_PREF_packageToLoad = "packageToLoad";
        public static string EDITOR_PREF_packageToLoadId = "packageToLoadId";
        public static string EDITOR_PREF_levelToLoad = "levelToLoad";
        public static string EDITOR_PREF_settingsExpanded = "settingsExpanded";
        public static string EDITOR_PREF_gridExpanded = "gridExpanded";
        public static string EDITOR_PREF_eventsExpanded = "eventsExpanded";
        public static string EDITOR_PREF_lastSelectedLayer = "lastSelectedLayer";
        public static string EDITOR_PREF_remotePackageMode = "remotePackageMode";
        public static string EDITOR_PREF_lastselectedLangSource = "lastSelectedLangSource";
        public static string EDITOR_PREF_lastselectedLocalLangPackageId = "lastSelectedLocalLangPackageId";
        public static string EDITOR_PREF_lastselectedRemoteLangPackageId = "lastSelectedRemoteLangPackageId";
        public static string EDITOR_PREF_lastselectedLangIdx = "lastSelectedLangIdx";
        public static string EDITOR_PREF_simulatedLanguage = "simulatedLanguage";

        public static RemotePackageMode GetCurrentRemotePackageMode()
        {
            return RemotePackageMode.Remote;
        }

        public static void SetCurrentRemotePackageMode(RemotePackageMode _mode)
        {
        }

        public static string DEFAULT_LANGUAGE = "English";

        /*
         * Playfab Constants 
         */
        public static string PLAYFAB_PLAYER_SETTINGS_KEY = "playerSettings";
    }

    /// <summary>
    /// JsonUtility writes public fields and [SerializeField] members, so all three fields here take
    /// part in ToJson and FromJson. On a freshly constructed instance, m_playerRole is Player and
    /// m_messageToPlayer is empty.
    /// </summary>
    [Serializable]
    public class FixedPlayerSettings
    {
        public PlayerRole m_playerRole = PlayerRole.Player;
        public string m_messageToPlayer = string.Empty;
        public PlayerOption Option;

        public string ToJson()
        {
            return JsonUtility.ToJson(this);
        }

        public static FixedPlayerSettings FromJson(string _json)
        {
            return JsonUtility.FromJson<FixedPlayerSettings>(_json);
        }
    }
}

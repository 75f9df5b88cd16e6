/*
 * Serves spoken creature shouts so that none repeats until every matching one has played.
 * Initialize builds a shuffled list of shouts for each shout type from the static config, filtered
 * to the player's faction. PlayShout takes the first entry that fits the faction it refers to,
 * plays its speech and subtitle, and moves it from the available list to the expired list. When no
 * available entry fits, the expired entries are shuffled, appended and searched once more. Clear
 * creates the empty dictionaries that Initialize fills, so Clear must run first; it also runs
 * whenever a save slot is selected.
 */
using System;
using System.Collections.Generic;
using Game.Data;
using UnityEngine;


namespace Game
{
    public class CCreatureShoutsManager : CDralaviaManagerBase
    {
        private static CCreatureShoutsManager s_Instance;
        public static CCreatureShoutsManager Instance { get { return s_Instance; } }

        /// <summary>
        /// Faction the lists were last built for; Clear resets it to NONE so the next Initialize
        /// rebuilds.
        /// </summary>
        private CTypes.EFaction m_PlayerFaction = CTypes.EFaction.NONE;
        /// <summary>
        /// Per shout type, shouts that can still be picked, in shuffled order; an entry leaves this
        /// list when it is played.
        /// </summary>
        Dictionary<ECreatureShoutType, List<CCreatureShoutData>> m_AvailableShouts; // Mutable! There's backups from config not tampered with
        /// <summary>
        /// Per shout type, shouts played since the last refill; ShuffleExpiredShoutsBackIn moves
        /// them back.
        /// </summary>
        Dictionary<ECreatureShoutType, List<CCreatureShoutData>> m_ExpiredShouts; // Mutable! There's backups from config not tampered with

        protected override void OnAddManager()
        {
            CCreatureShoutsManager.s_Instance = this;
            base.OnAddManager();

            // A new slot may hold a different player, so the lists are dropped then (see
            // OnSaveDataSlotSelected).
            CSaveDataManager.Instance.OnSlotSelected += OnSaveDataSlotSelected;
        }

        protected override void OnRemoveManager()
        {
            base.OnRemoveManager();

            CCreatureShoutsManager.s_Instance = null;
        }

        public void Clear()
        {
            m_PlayerFaction = CTypes.EFaction.NONE;
            m_AvailableShouts = new Dictionary<ECreatureShoutType, List<CCreatureShoutData>>();
            m_ExpiredShouts = new Dictionary<ECreatureShoutType, List<CCreatureShoutData>>();
        }

        public void Initialize()
        {
            var newFaction = CZaltetixPlayerDataManager.Instance.PlayerFaction;
            CDralaviaDebug.Assert(newFaction != CTypes.EFaction.NONE, "A PlayerFaction must have been set!");

            // Returning here keeps the available/expired split, so calling Initialize again with
            // the same faction does not replay shouts already heard.
            if (m_PlayerFaction == newFaction) {
                CDralaviaDebug.Log("CCreatureShoutsManager: Already initialized for PlayerFaction. Continueing to use last state.");
                return;
            }

            m_PlayerFaction = newFaction;

            var config = CStaticDataManager.Instance.CreatureShoutsConfig;

            for(int i = 0; i < (int)ECreatureShoutType.MAX; ++i) {
                var shoutType = (ECreatureShoutType)i;

                var availablesList = new List<CCreatureShoutData>();
                var filterParams = new CCreatureShoutsConfig.CFilterParams();
                filterParams.Type = shoutType;
                // One bit per faction: a faction whose enum value is 3 gives the mask 0b1000 (8).
                filterParams.MyFactionMask = 1 << (int)m_PlayerFaction;
                filterParams.RefersFactionMask = CTypes.MaskAllFactions; // all available

                // Each config entry adds one shout per loca id, and all of them carry that entry's
                // RefersFaction.
                foreach(var shoutData in config.FilterShoutLists(filterParams)) {
                    foreach(var shout in shoutData.LocaIds) {
                        var shoutCreatureData = new CCreatureShoutData();
                        shoutCreatureData.LocaId = shout;
                        shoutCreatureData.RefersFaction = shoutData.RefersFaction;
                        availablesList.Add(shoutCreatureData);
                    }
                }
                CMiscUtils.Shuffle(availablesList);

                m_AvailableShouts[shoutType] = availablesList;
                // Every type from 0 up to MAX gets a key in both dictionaries, which
                // FetchFirstMatchingShout indexes without checking.
                m_ExpiredShouts[shoutType] = new List<CCreatureShoutData>();
            }

            DebugPrintShoutLists();
        }

        /// <summary>
        /// Returns WasPlayed false and LocaId -1 when shouts are disabled for the current slot or
        /// no matching shout is found.
        /// </summary>
        public SCreatureShoutResult PlayShout(ECreatureShoutType _shoutType, CTypes.EUnitType _unit, CTypes.EFaction _refersFaction)
        {
            SCreatureShoutResult result = new SCreatureShoutResult();
            result.WasPlayed = false;
            result.LocaId = -1;

            if (!CSaveDataManager.Instance.GetCurrentSlot().GetOverview().IsCreatureShoutsEnabled) {
                return result;
            }

            // A shout about the player's own faction is treated as neutral, so only entries with
            // RefersFaction NONE can match it.
            if (_refersFaction == m_PlayerFaction) {
                _refersFaction = CTypes.EFaction.NONE;
            }

            var shout = FetchFirstMatchingShout(_shoutType, _refersFaction);
            if (shout != null) {
                var audioSource = Game.Sound.CSoundManager.PlaySpeach(shout.LocaId, _unit);

                // Subtitle Display
                if (CIngameHUD.CurrentInstance != null) {
                    var hudParams = new CHudSubtitleParams();
                    hudParams.LocaId = shout.LocaId;
                    // Without an audio source the subtitle keeps the default duration from
                    // CHudSubtitleParams.
                    if (audioSource != null) {
                        hudParams.fDuration = audioSource.AudioSource.clip.length;
                    }

                    CIngameHUD.CurrentInstance.DisplaySubtitle(hudParams);
                }

                result.WasPlayed = true;
                result.LocaId = shout.LocaId;
            }

            return result;
        }


        /// <summary>
        /// Walks the available list in its shuffled order and takes the first entry that is neutral
        /// or refers to the given faction. Example: with entries [refers A, neutral, refers B] and
        /// a request for B, the neutral entry at index 1 is picked.
        /// </summary>
        private CCreatureShoutData FetchFirstMatchingShout(ECreatureShoutType _shoutType, CTypes.EFaction _refersFaction, bool _shuffleAndRetryWhenFailed = true)
        {
            var availableList = m_AvailableShouts[_shoutType];
            CCreatureShoutData matching = null;
            for(int i = 0; i < availableList.Count; ++i) {
                var data = availableList[i];
                if (data.RefersFaction == CTypes.EFaction.NONE || data.RefersFaction == _refersFaction) {
                    matching = data;
                    break;
                }
            }

            if (matching != null) {
                // remove from available and move to expired
                availableList.Remove(matching);
                m_ExpiredShouts[_shoutType].Add(matching);
            } else if (_shuffleAndRetryWhenFailed) {
                CDralaviaDebug.Log("No more matching shouts available. Reshuffling and refilling list for " + _shoutType);
                ShuffleExpiredShoutsBackIn(_shoutType);
                
                return FetchFirstMatchingShout(_shoutType, _refersFaction, false);
            }

            if (matching == null) {
                CDralaviaDebug.LogError("A shout should have been found by here! Check XML configuration! Type: " + _shoutType + " Refers to: " + _refersFaction);
            }

            return matching;
        }


        /// <summary>
        /// Expired entries go to the end of the available list, behind any unplayed entries that
        /// did not match the last request.
        /// </summary>
        private void ShuffleExpiredShoutsBackIn(ECreatureShoutType _shoutType)
        {
            CMiscUtils.Shuffle(m_ExpiredShouts[_shoutType]);
            m_AvailableShouts[_shoutType].AddRange(m_ExpiredShouts[_shoutType]);
            m_ExpiredShouts[_shoutType].Clear();
        }

        private void DebugPrintShoutLists()
        {
        }

        private void OnSaveDataSlotSelected()
        {
            CDralaviaDebug.Log("CCreatureShoutsManager: Clearing because SaveData Slot changed.");

            Clear();
        }
    }
}

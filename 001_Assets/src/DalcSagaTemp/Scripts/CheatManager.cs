/*
 * MonoBehaviour singleton that answers cheat queries from the CheatDefinition asset and holds
 * triggered cheat actions. Flags are tested bitwise against the asset's m_activeCheats. An action
 * triggers either when its shortcut key is pressed this frame or when a request queued with
 * SetCheatAction is consumed once by RequestAndClear. InvokeCheatAction runs an action's object
 * directly, and Instance is only set in Awake, so callers before that see null.
 */
using System;
using System.Collections.Generic;
using Game;
using UnityEngine;

namespace Game
{
    public class CheatManager : MonoBehaviour
    {
        public static CheatManager Instance
        {
            get; 
            private set;
        }

        /// <summary>
        /// Maps each action to its cheat object; only SET_MINIS has a shortcut, and the others keep
        /// the default KeyCode.None.
        /// </summary>
        public Dictionary<CHEAT_ACTION, CheatActionMeta> m_cheatActionMetas =  new Dictionary<CHEAT_ACTION, CheatActionMeta>()
        {
            [CHEAT_ACTION.SET_MINIS] = new CheatActionFillMinis(){ m_shortCut = KeyCode.Alpha1},
            [CHEAT_ACTION.SET_CREATURE_LEVEL] = new CheatActionSetCreatureLevel(),
            [CHEAT_ACTION.WIN_ARENA] = new CheatActionWinArena(),
            [CHEAT_ACTION.WORLDMAP_TEST_NEXT_LOCATION] = new CheatActionWorldmapTestNextLocation(),
            [CHEAT_ACTION.SHOW_CREATURE_UNLOCK] = new CheatActionShowCreatureUnlock(),
            [CHEAT_ACTION.WORLDMAP_TEST_OUTRO] = new CheatActionWorldmapTestOutro(),
            [CHEAT_ACTION.DELETE_SAVEGAME] = new CheatActionDeleteSavegame(),
        };

        public CheatDefinition m_activeCheats;
        
        private HashSet<CHEAT_ACTION> m_activeActions = new HashSet<CHEAT_ACTION>();

        public bool InvokeIfActive(CHEATS _singleFlag, Action _callback, int _updateDelay = 2)
        {
            if (IsCheatActive(_singleFlag))
            {
                // The callback runs after _updateDelay updates, 2 by default, through the timer
                // manager.
                CTimerManager.Instance.AddWaitForUpdates("", _updateDelay, new Action<CTimerManager.STimer>(t =>
                {
                    _callback();
                }));
                return true;
            }
            return false;
        }
        
        public bool IsCheatActive(CHEATS _singleFlag)
        {
            return (m_activeCheats.m_activeCheats & _singleFlag) != 0;
        }

        public bool IsAnyCheatActive()
        {
            return m_activeCheats.m_activeCheats != 0;
        }

        /// <summary>
        /// A shortcut pressed this frame returns true and leaves the queue untouched; otherwise a
        /// queued request is returned and removed, so it fires once.
        /// </summary>
        public bool RequestAndClear(CHEAT_ACTION _cheatAction)
        {
            if (m_cheatActionMetas.TryGetValue(_cheatAction, out var ca)
                && UnityEngine.Input.GetKeyDown(ca.m_shortCut) )
            {
                return true;
            }

            bool returnValue = m_activeActions.Contains(_cheatAction);
            m_activeActions.Remove(_cheatAction);
            return returnValue;
        }

        public void SetCheatAction(CHEAT_ACTION _cheatAction)
        {
            m_activeActions.Add(_cheatAction);
        }

        /// <summary>
        /// Throws KeyNotFoundException for an action that is not in the map.
        /// </summary>
        public void InvokeCheatAction(CHEAT_ACTION _cheatAction)
        {
            m_cheatActionMetas[_cheatAction].Invoke();
        }

        private void Awake()
        {
            Instance = this;
        }
    }
}

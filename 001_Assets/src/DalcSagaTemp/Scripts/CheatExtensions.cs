/*
 * Extension helpers that let cheat flags and actions query the CheatManager singleton, returning
 * false when no manager exists.
 */
using System;
using UnityEngine;

namespace Game
{
    public static class CheatExtensions
    {
        public static bool IsActive(this CHEATS _singleFlag)
        {
            return CheatManager.Instance != null && CheatManager.Instance.IsCheatActive(_singleFlag);
        }

        /// <summary>
        /// This is not the negation of IsActive: with no manager, both return false.
        /// </summary>
        public static bool IsInActive(this CHEATS _singleFlag)
        {
            return CheatManager.Instance != null && !CheatManager.Instance.IsCheatActive(_singleFlag);
        }

        public static bool RequestTriggered(this CHEAT_ACTION _cheatAction)
        {
            return CheatManager.Instance != null && CheatManager.Instance.RequestAndClear(_cheatAction);
        }
        
        /// <summary>
        /// Returns true when the callback is scheduled, not when it has run; it runs after
        /// _updateDelay updates.
        /// </summary>
        public static bool InvokeIfActive(this CHEATS _singleFlag, Action _callback, int _updateDelay = 2)
        {
            return CheatManager.Instance != null && CheatManager.Instance.InvokeIfActive(_singleFlag, _callback, _updateDelay);
        }
    }
}

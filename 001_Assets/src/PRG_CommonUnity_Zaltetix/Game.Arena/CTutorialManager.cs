/*
 * Runs the tutorial flow: it shows dialog sequences that can pause the game, keeps a bit-flag set
 * of locked input layers, and holds per-layer lists of exceptions naming controls or grid cells.
 * CInputLockException describes one exception. When highlighting is on, it finds its target object
 * and loops a scale pulse on it until the exception is removed. Changes to state and locks
 * dispatch INGAME_EVENT notifications. The manager subscribes to CSaveDataManager.OnSlotSelected
 * and resets its locks, exception lists and state whenever a save slot is selected.
 */
using DG.Tweening;
using Game.Arena;
using Game.Data;
using Game.Hud;
using DRALAVIA;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Defines a class for which input to allow
    /// </summary>
    public class CInputLockException
    {
        /// <summary>
        /// Number of updates between retries while the target object cannot be found yet.
        /// </summary>
        const int UPDATE_COUNTS = 5;
        public string m_controlName;
        /// <summary>
        /// Matched by GetLockExceptionByGridCoord on the arena grid layer.
        /// </summary>
        public SGridCoord m_gridCoord;
        public EBehaviourMode m_allowedArenaAction;
        public UnityEngine.GameObject m_highlightTarget; //for UIControls or ArenaGridUnit
        public string m_highlightControlName; //for UIControls
        public bool m_highlight = true;
        /// <summary>
        /// The object found by name, set by FindControl.
        /// </summary>
        GameObject m_controlInstance;

        private CTimerManager.STimer m_timer;
        Tweener m_tweener;
        /// <summary>
        /// Searches for the named gameobject and calls back once it is found
        /// </summary>
        void FindControl(Action<GameObject> _callBack)
        {
            //highlight override
            if(m_highlightTarget != null)
            {
                // An explicit target skips any name search.
                _callBack(m_highlightTarget);
                return;
            }

            //highlightcontrol > controlname
            string controlName = m_highlightControlName.NotNullOrEmpty() ? m_highlightControlName : m_controlName;

            //find gameobject
            m_controlInstance = GameObject.Find(controlName);
            // GameObject.Find only returns active objects. When none matches yet, a timer retries
            // every UPDATE_COUNTS updates.
            if(m_controlInstance)
            {
                _callBack(m_controlInstance);
                return;
            }

            // The timer reschedules itself each time the lookup fails. It keeps polling until the
            // object exists or OnRemoved removes m_timer.
            m_timer = CTimerManager.Instance.AddWaitForUpdates(string.Empty, UPDATE_COUNTS, (_t) =>
            {
                m_controlInstance = GameObject.Find(controlName);
                if(m_controlInstance)
                {
                    _callBack(m_controlInstance);
                }
                else
                {
                    _t.RepeatAfterUpdates(UPDATE_COUNTS);
                }
            });
        }

        public void OnAdded()
        {
            // Without highlighting there is nothing to find or animate.
            if(!m_highlight)
                return;

            FindControl((_go) =>
            {
                if(_go)
                {
                    // Pulses the scale by +0.3 relative to its current value over one second,
                    // looping back and forth forever. A unit-scale object goes 1 → 1.3 → 1.
                    m_tweener = _go.transform.DOScale(0.3f, 1f).SetRelative().SetLoops(-1, LoopType.Yoyo);
                }
            });
        }

        public void OnRemoved()
        {
            // Tied to m_highlight as in OnAdded. The flag must keep the value it had at OnAdded
            // while the exception is registered, or the timer and tween are not released here.
            if(!m_highlight)
                return;

            if(m_timer != null)
                CTimerManager.Instance.RemoveTimer(m_timer);

            if(m_tweener != null)
            {
                // Rewind restores the scale the tween started from before Kill stops it, so the
                // control is not left enlarged.
                m_tweener.Rewind();
                m_tweener.Kill();
            }
        }
    }

    public class CTutorialManager : CDralaviaManagerBase
    {
        /// <summary>
        /// Used to check to which Layer to add the exception and therefore need to be unlocked by tutorial
        /// </summary>
        [Flags]
        public enum ETutorialInputLockLayer
        {
            /// <summary>
            /// Each layer is a single bit, so several can be locked at once in InputLocks. For
            /// example, GUI | ARENA_GRID = 3.
            /// </summary>
            NONE = 0,
            LOCK_GUI = 1,
            LOCK_ARENA_GRID = 1 << 1,
            LOCK_WORLDMAP_LOCATION = 1 << 2,
        }

        [Flags]
        public enum ETutorialState
        {
            NONE = 0,
            TUTORIAL_DIALOG = 1,
        }

        private static CTutorialManager s_Instance;
        public static CTutorialManager Instance { get { return s_Instance; } }

        /// <summary>
        /// Keyed by single layer values only. Clear creates the three lists, so NONE and combined
        /// flags are not keys.
        /// </summary>
        private Dictionary<ETutorialInputLockLayer, List<CInputLockException>> m_lockExceptions = new Dictionary<ETutorialInputLockLayer, List<CInputLockException>>(2);

        private ETutorialState m_tutorialState;
        public ETutorialState TutorialState
        {
            get
            {
                return m_tutorialState;
            }
            private set
            {
                // Dispatches TUTORIAL_STATE_CHANGED only on an actual change; assigning the same
                // state is silent.
                if (m_tutorialState == value)
                    return;

                m_tutorialState = value;

                EventBusExtensions.Dispatch(INGAME_EVENT.TUTORIAL_STATE_CHANGED);
            }
        }

        private ETutorialInputLockLayer m_inputLocks;
        private ETutorialInputLockLayer InputLocks
        {
            get
            {
                return m_inputLocks;
            }
            set
            {
                // Dispatches INPUT_LOCK_CHANGED only when the flag set really changes.
                if (m_inputLocks == value)
                    return;

                m_inputLocks = value;

                EventBusExtensions.Dispatch(INGAME_EVENT.INPUT_LOCK_CHANGED);
            }
        }

        //Shows a tutorial dialog and triggers callback if it finishes
        public void ShowTutorialDialog(string _dialogId, Action _onComplete, bool _pauseGame = true)
        {
            // The state is set before anything else. Both error paths reset it before invoking the
            // callback.
            TutorialState = ETutorialState.TUTORIAL_DIALOG;

            // Stays 1 when not pausing, and it is only restored when _pauseGame is set.
            var _prevTimeScale = 1f;
            if (_pauseGame)
            {
                _prevTimeScale = UnityEngine.Time.timeScale;
                // A time scale of 0 freezes scaled time while the dialog runs.
                UnityEngine.Time.timeScale = 0f;
            }

            if (_dialogId.NullOrEmpty())
            {
                "no dialog id set".LogError();
                TutorialState = ETutorialState.NONE;
                if (_pauseGame) UnityEngine.Time.timeScale = _prevTimeScale;
                // The callback runs even on error, so the caller's continuation still happens.
                _onComplete.InvokeIfNotNull();
                return;
            }
            var _sequence = CStaticDataManager.Instance.GetDialogEntries(_dialogId);
            // An unknown id falls back to a fixed dialog id before giving up.
            if (_sequence == null) //debug
                _sequence = CStaticDataManager.Instance.GetDialogEntries("a_100_1");

            if (_sequence == null || _sequence.Count == 0)
            {
                "no loca sequence found for {0}".ReplaceTag(_dialogId).LogError();
                TutorialState = ETutorialState.NONE;
                if (_pauseGame) UnityEngine.Time.timeScale = _prevTimeScale;
                _onComplete.InvokeIfNotNull();
                return;
            }
            // State and time scale are restored only in OnCompleted, after the HUD finishes the
            // sequence.
            CDialogSequenceParams _params = new CDialogSequenceParams
            {
                Entries = _sequence,
                OnCompleted = () =>
                {
                    //finish tutorial only after sequence ends!!
                    TutorialState = ETutorialState.NONE;

                    if (_pauseGame) UnityEngine.Time.timeScale = _prevTimeScale;

                    _onComplete.InvokeIfNotNull();
                }
            };

            var hud = CIngameHUD.CurrentInstance;
            // CIngameHUD.CurrentInstance must exist here, since it is not checked.
            hud.PlayDialogSequence(_params);
        }

        public CInputLockException GetLockExceptionByControlName(ETutorialInputLockLayer _layer, string _controlName)
        {
            // Linear search: the first exception whose control name is exactly equal wins, and
            // null means none matches.
            foreach (CInputLockException exp in GetLockExceptions(_layer))
            {
                if (exp.m_controlName.Equals(_controlName))
                    return exp;
            }
            return null;
        }

        public CInputLockException GetLockExceptionByGridCoord(SGridCoord _targetCoord)
        {
            // Always searches the arena grid layer.
            foreach (CInputLockException exp in GetLockExceptions(ETutorialInputLockLayer.LOCK_ARENA_GRID ))
            {
                if (exp.m_gridCoord.Equals(_targetCoord))
                    return exp;
            }
            return null;
        }

        public List<CInputLockException> GetLockExceptions(ETutorialInputLockLayer _layer)
        {
            // Indexes the dictionary directly, so a layer without a list throws
            // KeyNotFoundException.
            return m_lockExceptions[_layer];
        }

        public void SetLockException(ETutorialInputLockLayer _layer, CInputLockException _exception)
        {
            m_lockExceptions[_layer].Add(_exception);
            // OnAdded starts highlighting after the exception is listed, and the change is
            // broadcast last.
            _exception.OnAdded();

            EventBusExtensions.Dispatch(INGAME_EVENT.INPUT_LOCK_CHANGED);
        }

        public void RemoveLockException(ETutorialInputLockLayer _layer, CInputLockException _exception)
        {
            m_lockExceptions[_layer].Remove(_exception);
            // OnRemoved runs even if the exception was not in the list.
            _exception.OnRemoved();

            EventBusExtensions.Dispatch(INGAME_EVENT.INPUT_LOCK_CHANGED);
        }

        public void SetInputLock(ETutorialInputLockLayer _layer, bool _locked = true )
        {
            // Sets or clears the layer bits. With GUI (1) and ARENA_GRID (2) locked, InputLocks is
            // 3; unlocking GUI gives 3 & ~1 = 2.
            if (_locked)
                InputLocks = InputLocks | _layer;
            else
                InputLocks = (InputLocks & ~_layer);
        }

        /// <summary>
        /// For a given layer check if tutorial manager has given lock set
        /// </summary>
        public bool IsInputLockSet(ETutorialInputLockLayer _layer)
        {
            return InputLocks.HasFlagDRALAVIA(_layer);
        }

        protected override void OnAddManager()
        {
            s_Instance = this;

            base.OnAddManager();
            // CSaveDataManager must already be added, because its Instance is dereferenced here.
            CSaveDataManager.Instance.OnSlotSelected += OnSaveDataSlotSelected;
            // Clear creates the exception lists. Without it, GetLockExceptions would find no key.
            Clear();
        }

        protected override void OnRemoveManager()
        {
            base.OnRemoveManager();
            s_Instance = null;
        }

        public void Clear()
        {
            InputLocks = ETutorialInputLockLayer.NONE;
            TutorialState = ETutorialState.NONE;

            // Replaces each list with a new empty one. OnRemoved is not called for the exceptions
            // the old lists held.
            m_lockExceptions[ETutorialInputLockLayer.LOCK_GUI] = new List<CInputLockException>();
            m_lockExceptions[ETutorialInputLockLayer.LOCK_ARENA_GRID] = new List<CInputLockException>();
            m_lockExceptions[ETutorialInputLockLayer.LOCK_WORLDMAP_LOCATION] = new List<CInputLockException>();
        }

        private void OnSaveDataSlotSelected()
        {
            CDralaviaDebug.Log("CTutorialManager: Clearing because SaveData Slot changed.");
            Clear();
        }
    }
}

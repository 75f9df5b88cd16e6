/*
 * At the start of a turn, each behaviour mode receives the unit together with TryConsumeAction and
 * GetActionBudget, so all modes spend from the one budget held here. Mode events feed back into
 * this class: OnModeActionDone rechecks whether the current mode is still usable, and pause
 * changes are forwarded to OnPauseChanged. The None mode is the idle state before a turn, after
 * EndPhase and after OnReset.
 */
using System;
using System.Collections.Generic;

namespace Game.Arena {

	/// <summary>
	/// Runs the turn of a player unit: the player picks a behaviour mode (move, attack, special) in the HUD and submits
	/// cursor positions to it; each turn allows one action of every action group (move, attack). After an action the next
	/// usable mode is chosen, the turn ends when none is left or when the player skips.
	/// </summary>
	public class CPlayerUnitBehaviour : CUnitBehaviour {

		/// <summary>
		/// ChangeToNextUsableMode tries the modes in this order and takes the first usable one, so
		/// Move is preferred over Attack and Special.
		/// </summary>
		private static readonly EBehaviourMode[] s_modeOrder = { EBehaviourMode.Move, EBehaviourMode.Attack, EBehaviourMode.Special };
		/// <summary>
		/// One static params object is reused for every dispatch, so each dispatch overwrites
		/// DoneAction for anyone who kept it.
		/// </summary>
		private static CEventBusParamsPlayerAction s_eventParamCache = new CEventBusParamsPlayerAction();

		private Dictionary<EBehaviourMode, CBehaviourMode> m_modes = new Dictionary<EBehaviourMode, CBehaviourMode>();
		private Dictionary<EActionGroupType, int> m_actionBudget = new Dictionary<EActionGroupType, int>();
		private CBehaviourMode m_currentMode;

		public event Action OnModeChanged;
		public event Action OnPauseChanged;

		public CPlayerUnitBehaviour(Action _completeCallback) : base(_completeCallback) {
			m_modes.Add(EBehaviourMode.None, new CBehaviourModeInactive());
			m_modes.Add(EBehaviourMode.Move, new CBehaviourModeMove());
			m_modes.Add(EBehaviourMode.Attack, new CBehaviourModeAttack());
			m_modes.Add(EBehaviourMode.Special, new CBehaviourModeSpecial());

			foreach(var mode in m_modes.Values) {
				// The lambda reads OnPauseChanged only when invoked, so subscribers added later
				// are still reached.
				mode.OnPauseChanged += () => OnPauseChanged.InvokeIfNotNull();
				mode.OnModeActionDone += OnModeActionDone;
			}

			m_currentMode = m_modes[EBehaviourMode.None];
		}

		public EBehaviourMode Mode {
			get { return m_currentMode.Mode; }
		}

		public bool IsPaused {
			get { return m_currentMode.Paused; }
		}

		public CBehaviourMode GetBehaviourMode(EBehaviourMode _mode) {
			return m_modes.GetValueOrNull(_mode);
		}

		public static void NotifyActionDone(EPlayerAction _doneAction) {
			s_eventParamCache.DoneAction = _doneAction;
			EventBusExtensions.Dispatch(INGAME_EVENT.PLAYER_ACTION_DONE, s_eventParamCache);
		}

		protected override void InternalHandleUnit() {
			// The budget is refilled at the start of every turn.
			m_actionBudget[EActionGroupType.MOVE] = 1;
			m_actionBudget[EActionGroupType.ATTACK] = 1;

			foreach(var mode in m_modes.Values) {
				// Every mode, None included, is initialised before a mode is picked.
				mode.Initialize(m_currentUnit, TryConsumeAction, GetActionBudget);
			}

			CIngameHUD.CurrentInstance.ActivateActionSelection(this);
			// When no mode is usable, this ends the phase at once.
			ChangeToNextUsableMode();
		}

		public void ChangeMode(EBehaviourMode _mode) {
			// Choosing the active mode again calls OnRetrigger only; the mode is not deactivated,
			// UI binding is skipped and OnModeChanged does not fire.
			if(m_currentMode.Mode == _mode) {
				m_currentMode.OnRetrigger();
				return;
			}

			m_currentMode.Deactivate();
			m_currentMode = m_modes[_mode];
			m_currentMode.Activate();
			CSimpleSessionAccessProvider.UIController(this).BindToBehaviourMode(m_currentMode);
			OnModeChanged.InvokeIfNotNull();
		}

		public void EndPhase() {
			m_currentMode.Deactivate();
			// The None mode is set without Activate or UI binding.
			m_currentMode = m_modes[EBehaviourMode.None];
			OnModeChanged.InvokeIfNotNull();
			CIngameHUD.CurrentInstance.DeActivateActionSelection();
			CallComplete();
		}

		public void NotifyActionTriggeredByGui() {
			// Switching to Special first makes sure the GUI action goes to the special mode.
			if(Mode != EBehaviourMode.Special) {
				ChangeMode(EBehaviourMode.Special);
			}
			m_currentMode.NotifyActionTriggeredByGui();
		}

		public void FocusSelection() {
			m_currentMode.FocusSelection();
		}

		private void OnModeActionDone() {
			// The mode changes only when the unit died or the current mode can no longer be used;
			// otherwise the player stays in it.
			if(m_currentUnit.IsDead || !m_currentMode.CanBeUsed) {
				ChangeToNextUsableMode();
			}
		}

		private void ChangeToNextUsableMode() {
			if(!m_currentUnit.IsDead) {
				foreach(var mode in s_modeOrder) {
					if(m_modes[mode].CanBeUsed) {
						ChangeMode(mode);
						return;
					}
				}
			}

			// Reached both when the unit is dead and when no mode in s_modeOrder is usable.
			EndPhase();
		}

		private bool TryConsumeAction(EActionGroupType _group) {
			// Example: MOVE starts at 1. The first call returns true and leaves 0, and a second
			// call returns false. A group that was never set counts as 0.
			if(GetActionBudget(_group) <= 0) {
				return false;
			}

			m_actionBudget[_group]--;
			return true;
		}

		private int GetActionBudget(EActionGroupType _group) {
			int budget;
			return m_actionBudget.TryGetValue(_group, out budget) ? budget : 0;
		}

		/// <summary>
		/// Returns to None without firing OnModeChanged or calling CallComplete, then resets every
		/// mode.
		/// </summary>
		protected override void OnReset() {
			m_currentMode.Deactivate();
			m_currentMode = m_modes[EBehaviourMode.None];

			foreach(var mode in m_modes.Values) {
				mode.Reset();
			}
		}
	}
}

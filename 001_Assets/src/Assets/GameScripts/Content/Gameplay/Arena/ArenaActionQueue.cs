/*
 * Base type for sequential arena actions plus a queue that runs them one at a time while player
 * input is locked. An action calls CallComplete when done, which fires its finished event and
 * clears the listeners; the queue responds by running the next action. When the queue is empty it
 * unlocks input and fires its own finished callbacks once, then clears them.
 */
using System;
using System.Collections.Generic;

namespace Game.Arena {
	public abstract class CArenaAction : ISimpleSessionAccess {
		public event Action OnFinished;

		public void Execute() => OnExecute();
		protected abstract void OnExecute();

		protected void CallComplete() {
			OnFinished?.InvokeIfNotNull();
			OnFinished = null;
		}
	}


	public class CArenaActionQueue {
		private List<CArenaAction> m_actionQueue = new List<CArenaAction>();

		public event Action OnFinished;
		
		public void PushAction(CArenaAction _action) => m_actionQueue.Add(_action);

		void OnStepComplete() => Process();

		public void Process(Action _callBack = null) {
			OnFinished += _callBack;
			Process();
		}

		public void Process() {
			CArenaSession.Instance.UIController.SetInputEnabled(false, EArenaInputLockReason.ACTION_QUEUE_ACTIVE);

			if(m_actionQueue.Count == 0) {
				CArenaSession.Instance.UIController.SetInputEnabled(true, EArenaInputLockReason.ACTION_QUEUE_ACTIVE);
				OnFinished?.InvokeIfNotNull();
				OnFinished = null;
				return;
			}

			var action = m_actionQueue.Shift();
			action.OnFinished += OnStepComplete;
			action.Execute();
		}
	}
}

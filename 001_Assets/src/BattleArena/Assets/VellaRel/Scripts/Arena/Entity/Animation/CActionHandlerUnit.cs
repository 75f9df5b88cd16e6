/*
 * Triggers "BaseAttack" or "SpecialAttack" according to the unit's action type. It completes
 * through the configured effect, the configured animation event, or the animator reaching the
 * state named like the trigger.
 */
using UnityEngine;

namespace Game.Arena
{
	public class CActionHandlerUnit : CPluginAnimationEventListener
	{

		[Tooltip("This script will play the corresponding animation based on the action type")]
		public CTypes.EUnitActionType m_actionType;

		[Tooltip("Optional: The action will complete after this effect, otherwise after the entities action animation")]
		public CActionEffect m_completionAfterEffect;

		[Tooltip("Optional: The action will complete after this animation event id, otherwise after the entities action animation")]
		public string m_completionOnActionId = string.Empty;

		protected override void OnAnimationEventReceived(string _event)
		{
			// A handler of type NONE handles animation events even when no action is running;
			// other types handle them only while running.
			if (!m_running && m_actionType != CTypes.EUnitActionType.NONE)
				return;

			base.OnAnimationEventReceived(_event);

			if (m_completionAfterEffect == null && m_completionOnActionId.Equals(_event))
				NotifyActionCompleted();
		}

		protected override void NotifyActionCompleted()
		{
			if (m_completionAfterEffect)
				m_completionAfterEffect.OnCompleted -= NotifyActionCompleted;

			base.NotifyActionCompleted();
		}

		protected override void OnInvoked()
		{
			base.OnInvoked();

			if (m_completionAfterEffect)
				m_completionAfterEffect.OnCompleted += NotifyActionCompleted;

			switch (m_actionType)
			{
				case CTypes.EUnitActionType.BASE:
				{
					SetAnimTrigger("BaseAttack");
					break;
				}
				case CTypes.EUnitActionType.SPECIAL:
				{
					SetAnimTrigger("SpecialAttack");
					break;
				}
			}
		}

		private void SetAnimTrigger(string _trigger)
		{
			if (m_completionAfterEffect || m_completionOnActionId.NotNullOrEmpty())
			{
				m_animator.SetTrigger(_trigger);
			}
			else
			{
				// The trigger name is also used as the target state name, so the animator state
				// must carry the same name as its trigger.
				m_animator.SetTriggerWithCallback(_trigger, _trigger, NotifyActionCompleted);
			}
		}
	}
}

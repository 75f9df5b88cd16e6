/*
 * Plays the robot animation for the configured modifier type when invoked. It reports completion
 * in one of three ways: when m_completionAfterEffect completes, when an animation event equals
 * m_completionOnActionId, or, with neither set, when the animator reaches the matching Robot
 * state. Animation events are ignored unless an action is running.
 */
using Game.Data;
using UnityEngine;

namespace Game.Arena
{
	public class CActionHandlerRobot : CPluginAnimationEventListener
	{
		[Tooltip("This script will play the corresponding animation based on the action type")]
		public EMiniModifierType m_actionType;

		[Tooltip("Optional: The action will complete after this effect, otherwise after the entities action animation")]
		public CActionEffect m_completionAfterEffect;

		[Tooltip("Optional: The action will complete after this animation event id, otherwise after the entities action animation")]
		public string m_completionOnActionId;

		protected override void OnAnimationEventReceived(string _event)
		{
			if (!m_running)
				return;

			base.OnAnimationEventReceived(_event);

			// The action id only completes the action when no completion effect is set; the effect
			// takes precedence.
			if (m_completionAfterEffect == null && m_completionOnActionId.Equals(_event))
				NotifyActionCompleted();
		}

		protected override void NotifyActionCompleted()
		{
			// Unsubscribing here means each invocation starts with exactly one subscription added
			// by OnInvoked.
			if (m_completionAfterEffect)
				m_completionAfterEffect.OnCompleted -= NotifyActionCompleted;

			base.NotifyActionCompleted();
		}

		protected override void OnInvoked()
		{
			base.OnInvoked();

			if (m_completionAfterEffect)
				m_completionAfterEffect.OnCompleted += NotifyActionCompleted;

			// Types without a case set no trigger.
			switch (m_actionType)
			{
				case EMiniModifierType.ATTACK_INSTANT: { SetAnimTrigger("Attack", "RobotAttack"); break; }
				case EMiniModifierType.HEAL_INSTANT: { SetAnimTrigger("Heal", "RobotHeal"); break; }
				case EMiniModifierType.ATTACK_BOOST: { SetAnimTrigger("DamageBuff", "RobotDamageBuff"); break;}
				case EMiniModifierType.ATTACK_REDUCE: { SetAnimTrigger("EnemyDamageDebuff", "RobotEnemyDamageDebuff"); break; }
				case EMiniModifierType.MOVE_BOOST: { SetAnimTrigger("MovementBuff", "RobotMovementBuff"); break; }
				case EMiniModifierType.SHIELD_BOOST: { SetAnimTrigger("Shield", "RobotShield"); break; }
			}
		}

		private void SetAnimTrigger(string _trigger, string _targetState)
		{
			// With an explicit completion source the trigger is set plainly. Otherwise the
			// callback waits for the named target state; for example, "Heal" waits for
			// "RobotHeal".
			if (m_completionAfterEffect || m_completionOnActionId.NotNullOrEmpty())
			{
				m_animator.SetTrigger(_trigger);
			}
			else
			{
				m_animator.SetTriggerWithCallback(_trigger, _targetState, NotifyActionCompleted);
			}
		}
	}
}

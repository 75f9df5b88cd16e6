/*
 * Base class for action handlers. Invoke stores the target and the completion callback and starts
 * the action. Animation events arriving through Action(string) play the effects mapped to that
 * event id with the stored target, and NotifyActionCompleted fires the callback once and ends the
 * run.
 */
using Data.Arena;
using UnityEngine;

namespace Game.Arena
{

	public class CPluginAnimationEventListener : CAnimatorBasedEntityPlugin
	{
		protected STargetDesc TargetData { get; private set; }

		public event System.Action<string> OnActionHandlerMessage;

		private System.Action m_completeCallBack;

		public EffectDefinition[] m_animationActionEffects;

		[System.Serializable]
		public class EffectDefinition
		{
			[Tooltip("The animation event (Action(string)) to listen to")]
			public string AnimationActionId;
			[Tooltip("The effect that's triggered as soon as the event with given action id appears")]
			public CActionEffect EffectLogic;
		}

		protected bool m_running;

		/// <summary>
		/// Every definition with a matching id plays, each receiving the current TargetData first.
		/// </summary>
		protected virtual void OnAnimationEventReceived(string _event)
		{
			if (m_animationActionEffects == null)
				return;

			for (int i = 0; i < m_animationActionEffects.Length; i++)
			{
				{
					EffectDefinition definition = m_animationActionEffects[i];

					if (definition.AnimationActionId == _event && definition.EffectLogic)
					{
						definition.EffectLogic.TargetData = TargetData;
						definition.EffectLogic.Play();
					}
				}
			}
		}

		/// <summary>
		/// Runs on editor reset and picks up an Animator on the same object.
		/// </summary>
		protected override void Reset()
		{
			base.Reset();

			m_animator = GetComponent<Animator>();
		}

		public void Invoke(System.Action _callBack, STargetDesc _targetData)
		{
			TargetData = _targetData;
			m_completeCallBack = _callBack;

			OnInvoked();
		}

		public void Action(string _actionId)
		{
			OnAnimationEventReceived(_actionId);
		}

		protected virtual void OnInvoked()
		{
			m_running = true;
		}

		protected virtual void NotifyActionCompleted()
		{
			m_completeCallBack?.InvokeIfNotNull();
			// Cleared after the call, so a second completion invokes nothing.
			m_completeCallBack = null;
			m_running = false;
		}

		/// <summary>
		/// Lets subclasses raise OnActionHandlerMessage.
		/// </summary>
		protected void Notify(string _message)
		{
			OnActionHandlerMessage?.InvokeIfNotNull(_message);
		}

	}

}

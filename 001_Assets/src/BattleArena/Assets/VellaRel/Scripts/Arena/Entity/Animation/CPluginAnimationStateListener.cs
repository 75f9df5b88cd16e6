/*
 * Listens on the global event bus for animator state enter and exit events and keeps only those
 * from its own animator. On entry it plays the effects mapped to the state name, and on exit it
 * removes the same effects. It stays registered with the bus only while enabled, and effects
 * receive this object's TargetData.
 */
using Data.Arena;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Arena
{

	public class CPluginAnimationStateListener : CAnimatorBasedEntityPlugin, IEventBusListener
	{
		protected STargetDesc TargetData { get; private set; }

		public event System.Action<string> OnActionHandlerMessage;

		private System.Action m_completeCallBack;

		public EffectDefinition[] m_animationStateEnterEffects;

		[System.Serializable]
		public class EffectDefinition
		{
			[Tooltip("The animation state (in Animation Controller) to listen to")]
			public string AnimationStateName;
			[Tooltip("The effect that's triggered as soon as the event with given action id appears")]
			public CActionEffect EffectLogic;
		}



		private CAnimationStateChangeNotifier[] m_notifiers;



		protected override void Awake()
		{
			base.Awake();

			// Without an assigned animator it takes the first Animator found under the parent, so
			// the plugin can sit beside the animated object.
			if (!m_animator)
			{
				m_animator = transform.parent.GetComponentInChildren<Animator>();
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}
		
		/// <summary>
		/// States are matched by name through IsName, and every matching definition plays.
		/// </summary>
		protected virtual void OnAnimationStateEntered(AnimatorStateInfo _animationStateInfo)
		{
			for (int i = 0; i < m_animationStateEnterEffects.Length; i++)
			{
				{
					EffectDefinition definition = m_animationStateEnterEffects[i];

					if (_animationStateInfo.IsName(definition.AnimationStateName) && definition.EffectLogic)
					{
						definition.EffectLogic.TargetData = TargetData;
						definition.EffectLogic.Play();
					}
				}
			}
		}

		/// <summary>
		/// Exit uses the same list as entry, so an effect started when a state is entered is
		/// removed when that state is left.
		/// </summary>
		protected virtual void OnAnimationStateExit(AnimatorStateInfo _animationStateInfo)
		{
			for (int i = 0; i < m_animationStateEnterEffects.Length; i++)
			{
				{
					EffectDefinition definition = m_animationStateEnterEffects[i];

					if (_animationStateInfo.IsName(definition.AnimationStateName) && definition.EffectLogic)
					{
						definition.EffectLogic.TargetData = TargetData;
						definition.EffectLogic.Remove();
					}
				}
			}
		}

		protected override void Reset()
		{
			base.Reset();
			
			m_animator = GetComponent<Animator>();
		}

		/// <summary>
		/// The bus delivers only these two events to this listener.
		/// </summary>
		public INGAME_EVENT GetEventsOfInterest()
		{
			return INGAME_EVENT.ANIMATION_STATE_ENTERED | INGAME_EVENT.ANIMATION_STATE_EXIT;
		}

		public void OnIngameEvent(INGAME_EVENT _event, CEventBusParams _params)
		{
			if(_event.HasFlag(INGAME_EVENT.ANIMATION_STATE_ENTERED))
			{
				CAnimationStateChangeNotifier.CEventBusStateChangeParams stateChangedParam = _params as CAnimationStateChangeNotifier.CEventBusStateChangeParams;
				// Every notifier dispatches on the same bus, so the animator check filters out
				// events from other entities.
				if (stateChangedParam != null && stateChangedParam.Animator == m_animator)
				{
					OnAnimationStateEntered(stateChangedParam.StateInfo);
				}
			}
			else if (_event.HasFlag(INGAME_EVENT.ANIMATION_STATE_EXIT))
			{
				CAnimationStateChangeNotifier.CEventBusStateChangeParams stateChangedParam = _params as CAnimationStateChangeNotifier.CEventBusStateChangeParams;
				if (stateChangedParam != null && stateChangedParam.Animator == m_animator)
				{
					OnAnimationStateExit(stateChangedParam.StateInfo);
				}
			}
		}

		/// <summary>
		/// Registration is tied to enable and disable, so a disabled plugin receives nothing and
		/// does not stay on the bus.
		/// </summary>
		protected override void OnEnable()
		{
			base.OnEnable();
			this.RegisterToEventBus();
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			this.UnregisterFromEventBus();
		}
	}

}

/*
 * Attached to animator states, it raises local C# events on state enter and exit. It then
 * dispatches the same change on the global event bus together with the animator, so listeners
 * elsewhere can filter by animator.
 */
using UnityEngine;

namespace Game.Arena
{

	public class CAnimationStateChangeNotifier : StateMachineBehaviour
	{
		/// <summary>
		/// One params object is reused for every dispatch, so listeners must read it during the
		/// call rather than keep it.
		/// </summary>
		private CEventBusStateChangeParams m_paramCache = new CEventBusStateChangeParams();

		public event System.Action<AnimatorStateInfo> OnStateEnterEvent;
		public event System.Action OnStateExitEvent;

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			OnStateEnterEvent?.InvokeIfNotNull(stateInfo);

			m_paramCache.Animator = animator;
			m_paramCache.StateInfo = stateInfo;

			EventBusExtensions.Dispatch(INGAME_EVENT.ANIMATION_STATE_ENTERED, m_paramCache);
		}

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			OnStateExitEvent?.InvokeIfNotNull();

			m_paramCache.Animator = animator;
			m_paramCache.StateInfo = stateInfo;

			EventBusExtensions.Dispatch(INGAME_EVENT.ANIMATION_STATE_EXIT, m_paramCache);
		}


		public class CEventBusStateChangeParams : CEventBusParams
		{
			public AnimatorStateInfo StateInfo;
			public Animator Animator;
		}
	}

}

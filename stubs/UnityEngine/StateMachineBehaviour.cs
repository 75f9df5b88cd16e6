// Stand-in for UnityEngine.StateMachineBehaviour (Unity engine): script on an Animator state, called on state enter and exit.
namespace UnityEngine
{
	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}
}

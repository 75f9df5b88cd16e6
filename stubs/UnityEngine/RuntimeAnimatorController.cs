// Stand-in for UnityEngine.RuntimeAnimatorController (Unity engine): an Animator's controller asset (no state data).
namespace UnityEngine
{
	public class RuntimeAnimatorController : Object { }
}

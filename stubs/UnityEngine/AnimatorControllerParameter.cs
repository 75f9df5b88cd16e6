// Stand-in for UnityEngine.AnimatorControllerParameter (Unity engine): a named, typed Animator parameter.
namespace UnityEngine
{
	public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

	public class AnimatorControllerParameter
	{
		public string name { get; set; }
		public AnimatorControllerParameterType type { get; set; }
		public float defaultFloat { get; set; }
		public int defaultInt { get; set; }
		public bool defaultBool { get; set; }
	}
}

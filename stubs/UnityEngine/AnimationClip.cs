// Stand-in for UnityEngine.AnimationClip (Unity engine): a clip of a length; no curves.
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length { get; set; }
		public bool legacy { get; set; }
	}
}

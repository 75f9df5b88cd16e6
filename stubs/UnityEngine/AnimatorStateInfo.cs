// Stand-in for UnityEngine.AnimatorStateInfo (Unity engine): a state of an Animator layer.
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal AnimatorStateInfo(int hash, float normalizedTime, float length, float speed) { shortNameHash = fullPathHash = hash; this.normalizedTime = normalizedTime; this.length = length; this.speed = speed; }
		public int fullPathHash { get; }
		public int shortNameHash { get; }
		public float normalizedTime { get; }
		public float length { get; }
		public float speed { get; }
		public bool IsName(string name) => Animator.StringToHash(name) == shortNameHash || Animator.StringToHash("Base Layer." + name) == fullPathHash;
	}
}

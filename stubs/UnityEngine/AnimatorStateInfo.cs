// Stand-in for UnityEngine.AnimatorStateInfo (Unity engine): a state of an Animator layer (or the stand-in's unnamed one, see Animator).
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		readonly bool m_Any;
		internal AnimatorStateInfo(int hash, float normalizedTime, float length, float speed, bool any = false) { shortNameHash = fullPathHash = hash; this.normalizedTime = normalizedTime; this.length = length; this.speed = speed; m_Any = any; }
		public int fullPathHash { get; }
		public int shortNameHash { get; }
		public float normalizedTime { get; }
		public float length { get; }
		public float speed { get; }
		public bool IsName(string name) => m_Any || Animator.StringToHash(name) == shortNameHash || Animator.StringToHash("Base Layer." + name) == fullPathHash;
	}
}

// Stand-in for UnityEngine.Keyframe (Unity engine): one key of an AnimationCurve.
using System;
namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}
}

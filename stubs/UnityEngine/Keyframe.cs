// Stand-in for UnityEngine.Keyframe (Unity engine): one key of an AnimationCurve.
using System;
namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
	}
}

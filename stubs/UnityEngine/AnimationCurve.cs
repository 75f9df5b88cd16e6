// Stand-in for UnityEngine.AnimationCurve (Unity engine): keys evaluated with Hermite tangents as Unity does, clamped outside.
using System;
namespace UnityEngine
{
	/// <summary>
	/// This stub has no wrap modes, so times outside the keys always clamp; Unity clamps only under
	/// its default mode.
	/// </summary>
	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys = new Keyframe[0];
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
		public int length => keys.Length;
		public float Evaluate(float t)
		{
			if (keys.Length == 0) return 0f;
			if (t <= keys[0].time) return keys[0].value;
			Keyframe last = keys[keys.Length - 1];
			if (t >= last.time) return last.value;
			int i = 1;
			while (keys[i].time < t) i++;
			Keyframe a = keys[i - 1], b = keys[i];
			float dt = b.time - a.time;
			if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
			float s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
			float h00 = 2f * s3 - 3f * s2 + 1f, h10 = s3 - 2f * s2 + s, h01 = -2f * s3 + 3f * s2, h11 = s3 - s2;
			return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
		}
	}
}

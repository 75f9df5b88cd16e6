// Stand-in for UnityEngine.Animation (Unity engine): legacy clips by name; a played clip is playing until its length has passed.
using System.Collections.Generic;
namespace UnityEngine
{
	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationClip> m_Clips = new Dictionary<string, AnimationClip>();
		AnimationClip m_Playing;
		float m_End;
		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public AnimationClip GetClip(string name) => m_Clips.TryGetValue(name, out AnimationClip c) ? c : null;
		public bool Play() => Start(clip);
		public bool Play(string name) => Start(GetClip(name));
		bool Start(AnimationClip c)
		{
			if (c == null) return false;
			m_Playing = c; m_End = Time.time + c.length;
			return true;
		}
	}
}

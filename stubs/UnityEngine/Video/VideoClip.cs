// Stand-in for UnityEngine.Video.VideoClip (Unity engine): a video asset of a length.
namespace UnityEngine.Video
{
	public sealed class VideoClip : Object
	{
		public double length { get; set; }
	}
}

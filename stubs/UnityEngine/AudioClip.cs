// Stand-in for UnityEngine.AudioClip (Unity engine): a silent clip of a length.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
			=> new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
	}
}

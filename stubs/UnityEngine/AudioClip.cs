// Stand-in for UnityEngine.AudioClip (Unity engine): a silent clip of a length.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; private set; }
		public int samples { get; private set; }
		public int channels { get; private set; } = 1;
		public int frequency { get; private set; } = 44100;
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
			=> new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
	}
}

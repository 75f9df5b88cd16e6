// Stand-in for UnityEngine.Random (Unity engine): seeded pseudo-random numbers.
namespace UnityEngine
{
	public static class Random
	{
		static int s_Seed = System.Environment.TickCount;
		static System.Random s_Rng = new System.Random(s_Seed);
		/// <summary>
		/// Values lie in [0, 1) here. Unity's Random.value can also return exactly 1.
		/// </summary>
		public static float value => (float)s_Rng.NextDouble();
		public static float Range(float min, float max) => min + (max - min) * value;
		public static int Range(int min, int max) => max <= min ? min : s_Rng.Next(min, max);
	}
}

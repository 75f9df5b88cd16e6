// Stand-in for UnityEngine.QualitySettings (Unity engine): Unity's default quality levels; the current one is kept.
namespace UnityEngine
{
	public static class QualitySettings
	{
		static int s_Level = 5;
		public static string[] names => new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
		public static void SetQualityLevel(int index) { s_Level = index; }
	}
}

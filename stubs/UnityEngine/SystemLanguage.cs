// Stand-in for UnityEngine.SystemLanguage (Unity engine): the language of the system, Unity's values.
namespace UnityEngine
{
	public enum SystemLanguage
	{
		Afrikaans = 0, Danish = 8, Dutch = 9, English = 10, Finnish = 13, French = 14, German = 15, Greek = 16, Italian = 21,
		Japanese = 22, Norwegian = 26, Polish = 27, Portuguese = 28, Russian = 30, Spanish = 34, Swedish = 35, Turkish = 37,
		Unknown = 42
	}
}

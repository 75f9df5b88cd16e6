// Stand-in for UnityEngine.KeyCode (Unity engine): key codes with Unity's values.
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Escape = 27, Alpha1 = 49
	}
}

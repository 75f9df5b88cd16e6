// Stand-in for UnityEngine.Input (Unity engine): keys and mouse read from ScriptedInput (no device); key names are KeyCode names.
namespace UnityEngine
{
	public static class Input
	{
		public static bool anyKey { get { return ScriptedInput.AnyButton(false); } }
		public static bool anyKeyDown { get { return ScriptedInput.AnyButton(true); } }
		public static bool GetKeyDown(KeyCode key) { return ScriptedInput.GetButtonDown(key.ToString()); }
		public static Vector3 mousePosition { get { return new Vector3(ScriptedInput.GetAxis("MousePositionX"), ScriptedInput.GetAxis("MousePositionY"), 0f); } }
	}
}

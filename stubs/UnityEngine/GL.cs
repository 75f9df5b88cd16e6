// Stand-in for UnityEngine.GL (Unity engine): immediate-mode drawing; nothing is drawn.
namespace UnityEngine
{
	public static class GL
	{
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
	}
}

// Stand-in for UnityEngine.Cursor (Unity engine): the mouse cursor's visibility.
namespace UnityEngine
{
	public static class Cursor
	{
		/// <summary>
		/// Only stored here; Unity shows or hides the system cursor.
		/// </summary>
		public static bool visible { get; set; } = true;
	}
}

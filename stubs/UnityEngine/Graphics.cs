// Stand-in for UnityEngine.Graphics (Unity engine): draw calls are taken and nothing is drawn.
namespace UnityEngine
{
	public static class Graphics
	{
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
	}
}

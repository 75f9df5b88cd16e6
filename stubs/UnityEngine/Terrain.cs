// Stand-in for UnityEngine.Terrain (Unity engine): no height data is shipped, so its surface is flat at its position.
namespace UnityEngine
{
	public sealed class Terrain : Behaviour
	{
	}
}

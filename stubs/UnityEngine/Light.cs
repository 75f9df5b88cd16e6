// Stand-in for UnityEngine.Light (Unity engine): a light placed by its transform; lights nothing.
namespace UnityEngine
{
	public sealed class Light : Behaviour { }
}

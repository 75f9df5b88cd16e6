// Stand-in for UnityEngine.Shader (Unity engine): a named shader.
namespace UnityEngine
{
	public sealed class Shader : Object
	{
	}
}

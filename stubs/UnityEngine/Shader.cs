// Stand-in for UnityEngine.Shader (Unity engine): a named shader.
using System.Collections.Generic;
namespace UnityEngine
{
	public sealed class Shader : Object
	{
	}
}

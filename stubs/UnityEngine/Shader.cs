// Stand-in for UnityEngine.Shader (Unity engine): a named shader.
using System.Collections.Generic;
namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
		public static Shader Find(string name)
		{
			if (!s_Shaders.TryGetValue(name, out Shader s)) s_Shaders[name] = s = new Shader { name = name };
			return s;
		}
	}
}

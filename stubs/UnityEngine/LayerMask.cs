// Stand-in for UnityEngine.LayerMask (Unity engine): a bit mask of layers; layer names are kept in a table (index = layer);
// the project's layer list is not shipped, so a name first asked for takes the next free user layer.
using System;
using System.Collections.Generic;
namespace UnityEngine
{
	[Serializable]
	public struct LayerMask
	{
		public int m_Mask;
		internal static readonly List<string> s_Names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		public static int NameToLayer(string name)
		{
			if (string.IsNullOrEmpty(name)) return -1;
			int i = s_Names.IndexOf(name);
			if (i < 0 && s_Names.Count < 32) { while (s_Names.Count < 8) s_Names.Add(""); s_Names.Add(name); i = s_Names.Count - 1; }
			return i;
		}
		public static int GetMask(params string[] names)
		{
			int m = 0;
			foreach (string n in names) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
			return m;
		}
		public static implicit operator int(LayerMask m) => m.m_Mask;
		public static implicit operator LayerMask(int i) => new LayerMask { m_Mask = i };
	}
}

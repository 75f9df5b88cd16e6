// Stand-in for SimpleJSON.JSONArray (SimpleJSON library, old API): an array node.
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
	/// <summary>
	/// ToString writes [a, b] and writes a null entry as null, whereas old SimpleJSON writes [ a, b
	/// ] and throws on a null entry.
	/// </summary>
	public class JSONArray : JSONNode
	{
		private List<JSONNode> m_List = new List<JSONNode>();

		public override JSONNode this[int aIndex]
		{
			get { return aIndex < 0 || aIndex >= m_List.Count ? new JSONLazyCreator(this) : m_List[aIndex]; }
			set { if (aIndex < 0 || aIndex >= m_List.Count) m_List.Add(value); else m_List[aIndex] = value; }
		}
		public override JSONNode this[string aKey]
		{
			get { return new JSONLazyCreator(this); }
			set { m_List.Add(value); }
		}
		public override int Count { get { return m_List.Count; } }
		public override IEnumerable<JSONNode> Children { get { return new List<JSONNode>(m_List); } }
		public override void Add(string aKey, JSONNode aItem) { m_List.Add(aItem); }
		public override JSONNode Remove(int aIndex)
		{
			if (aIndex < 0 || aIndex >= m_List.Count) return null;
			JSONNode n = m_List[aIndex];
			m_List.RemoveAt(aIndex);
			return n;
		}
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder("[");
			foreach (JSONNode n in m_List)
			{
				if (sb.Length > 1) sb.Append(", ");
				sb.Append(n == null ? "null" : n.ToString());
			}
			return sb.Append(']').ToString();
		}
	}
}

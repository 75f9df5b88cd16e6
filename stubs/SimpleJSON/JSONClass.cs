// Stand-in for SimpleJSON.JSONClass (SimpleJSON library, old API): an object node, keys in insertion order.
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SimpleJSON
{
	/// <summary>
	/// Keys are kept in a list here, so each lookup scans the list and enumeration keeps insertion
	/// order, with a replaced key keeping its slot; old SimpleJSON uses a Dictionary, whose order
	/// is not guaranteed.
	/// </summary>
	public class JSONClass : JSONNode
	{
		private List<KeyValuePair<string, JSONNode>> m_Dict = new List<KeyValuePair<string, JSONNode>>();

		int IndexOf(string aKey) { return m_Dict.FindIndex(p => p.Key == aKey); }

		public override JSONNode this[string aKey]
		{
			get { int i = IndexOf(aKey); return i >= 0 ? m_Dict[i].Value : new JSONLazyCreator(this, aKey); }
			set { Add(aKey, value); }
		}
		public override JSONNode this[int aIndex]
		{
			get { return aIndex >= 0 && aIndex < m_Dict.Count ? m_Dict[aIndex].Value : null; }
			set { if (aIndex >= 0 && aIndex < m_Dict.Count) m_Dict[aIndex] = new KeyValuePair<string, JSONNode>(m_Dict[aIndex].Key, value); }
		}
		public override int Count { get { return m_Dict.Count; } }
		public override IEnumerable<string> Keys { get { return m_Dict.Select(p => p.Key).ToList(); } }
		public override IEnumerable<JSONNode> Children { get { return m_Dict.Select(p => p.Value).ToList(); } }

		public override void Add(string aKey, JSONNode aItem)
		{
			if (string.IsNullOrEmpty(aKey)) aKey = System.Guid.NewGuid().ToString();
			int i = IndexOf(aKey);
			if (i >= 0) m_Dict[i] = new KeyValuePair<string, JSONNode>(aKey, aItem);
			else m_Dict.Add(new KeyValuePair<string, JSONNode>(aKey, aItem));
		}
		public override JSONNode Remove(string aKey)
		{
			int i = IndexOf(aKey);
			if (i < 0) return null;
			JSONNode n = m_Dict[i].Value;
			m_Dict.RemoveAt(i);
			return n;
		}
		public override JSONNode Remove(int aIndex)
		{
			if (aIndex < 0 || aIndex >= m_Dict.Count) return null;
			JSONNode n = m_Dict[aIndex].Value;
			m_Dict.RemoveAt(aIndex);
			return n;
		}
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder("{");
			foreach (KeyValuePair<string, JSONNode> p in m_Dict)
			{
				if (sb.Length > 1) sb.Append(", ");
				sb.Append('"').Append(Escape(p.Key)).Append("\":").Append(p.Value == null ? "null" : p.Value.ToString());
			}
			return sb.Append('}').ToString();
		}
	}
}

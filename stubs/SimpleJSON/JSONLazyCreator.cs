// Stand-in for SimpleJSON.JSONLazyCreator (SimpleJSON library, old API): a missing key that equals null and joins its parent once written.
namespace SimpleJSON
{
	internal class JSONLazyCreator : JSONNode
	{
		private JSONNode m_Node;
		private string m_Key;

		public JSONLazyCreator(JSONNode aNode) { m_Node = aNode; }
		public JSONLazyCreator(JSONNode aNode, string aKey) { m_Node = aNode; m_Key = aKey; }

		private void Set(JSONNode aVal)
		{
			if (m_Key == null) m_Node.Add(aVal);
			else m_Node.Add(m_Key, aVal);
			m_Node = null;
		}

		public override JSONNode this[int aIndex]
		{
			get { return new JSONLazyCreator(this); }
			set { JSONArray a = new JSONArray(); a.Add(value); Set(a); }
		}
		public override JSONNode this[string aKey]
		{
			get { return new JSONLazyCreator(this, aKey); }
			set { JSONClass c = new JSONClass(); c.Add(aKey, value); Set(c); }
		}
		public override void Add(JSONNode aItem) { JSONArray a = new JSONArray(); a.Add(aItem); Set(a); }
		public override void Add(string aKey, JSONNode aItem) { JSONClass c = new JSONClass(); c.Add(aKey, aItem); Set(c); }
		public override string Value { get { return ""; } set { Set(new JSONData(value)); } }
		/// <summary>
		/// Reading AsInt, AsFloat or AsBool only returns the default here and adds nothing to the
		/// parent, whereas SimpleJSON's lazy creator also stores a node with that default when one
		/// of these is read.
		/// </summary>
		public override int AsInt { get { return 0; } set { Set(new JSONData(value)); } }
		public override float AsFloat { get { return 0.0f; } set { Set(new JSONData(value)); } }
		public override double AsDouble { get { return 0.0; } set { Set(new JSONData(value)); } }
		public override bool AsBool { get { return false; } set { Set(new JSONData(value)); } }
		public override JSONArray AsArray { get { JSONArray a = new JSONArray(); Set(a); return a; } }
		public override JSONClass AsObject { get { JSONClass c = new JSONClass(); Set(c); return c; } }
		public override string ToString() { return ""; }
	}
}

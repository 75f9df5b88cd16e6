// Stand-in for SimpleJSON.JSONData (SimpleJSON library, old API): a value node, kept as its text.
using System.Globalization;

namespace SimpleJSON
{
	public class JSONData : JSONNode
	{
		private string m_Data;
		public JSONData(string aData) { m_Data = aData; }
		public JSONData(float aData) { AsFloat = aData; }
		public JSONData(double aData) { AsDouble = aData; }
		public JSONData(bool aData) { AsBool = aData; }
		public JSONData(int aData) { AsInt = aData; }
		public override string Value { get { return m_Data; } set { m_Data = value; } }
		public override string ToString() { return "\"" + Escape(m_Data) + "\""; }
	}
}

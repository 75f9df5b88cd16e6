// Stand-in for SimpleJSON.JSONNode (SimpleJSON library, old API): base node, values kept as strings, a small parser.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	public class JSONNode
	{
		public virtual JSONNode this[int aIndex] { get { return null; } set { } }
		public virtual JSONNode this[string aKey] { get { return null; } set { } }
		public virtual string Value { get { return ""; } set { } }
		public virtual int Count { get { return 0; } }
		public virtual IEnumerable<string> Keys { get { yield break; } }
		public virtual IEnumerable<JSONNode> Children { get { yield break; } }

		public virtual void Add(string aKey, JSONNode aItem) { }
		public virtual void Add(JSONNode aItem) { Add("", aItem); }
		public virtual JSONNode Remove(string aKey) { return null; }
		public virtual JSONNode Remove(int aIndex) { return null; }

		/// <summary>
		/// SimpleJSON gives 0 when the text is not an integer, but here it falls back to AsDouble,
		/// so "2.7" gives 2.
		/// </summary>
		public virtual int AsInt { get { int v; return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : (int)AsDouble; } set { Value = value.ToString(CultureInfo.InvariantCulture); } }
		public virtual float AsFloat { get { return (float)AsDouble; } set { Value = value.ToString("R", CultureInfo.InvariantCulture); } }
		public virtual double AsDouble { get { double v; return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0.0; } set { Value = value.ToString("R", CultureInfo.InvariantCulture); } }
		public virtual bool AsBool { get { bool v; return bool.TryParse(Value, out v) ? v : !string.IsNullOrEmpty(Value); } set { Value = value ? "true" : "false"; } }
		public virtual JSONArray AsArray { get { return this as JSONArray; } }
		public virtual JSONClass AsObject { get { return this as JSONClass; } }

		public override string ToString() { return "JSONNode"; }

		public static implicit operator JSONNode(string s) { return new JSONData(s); }
		public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }
		public static bool operator ==(JSONNode a, object b)
		{
			if (b == null && a is JSONLazyCreator) return true;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object obj) { return ReferenceEquals(this, obj); }
		public override int GetHashCode() { return base.GetHashCode(); }

		internal static string Escape(string aText)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char c in aText)
			{
				switch (c)
				{
					case '\\': sb.Append("\\\\"); break;
					case '\"': sb.Append("\\\""); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default: sb.Append(c); break;
				}
			}
			return sb.ToString();
		}

		public static JSONNode Parse(string aJSON)
		{
			int i = 0;
			SkipWhite(aJSON, ref i);
			return i < aJSON.Length ? ParseValue(aJSON, ref i) : null;
		}

		static void SkipWhite(string s, ref int i) { while (i < s.Length && (char.IsWhiteSpace(s[i]) || s[i] == '\uFEFF')) i++; }

		static JSONNode ParseValue(string s, ref int i)
		{
			SkipWhite(s, ref i);
			if (i >= s.Length) throw new System.FormatException("JSON Parse: unexpected end");
			char c = s[i];
			if (c == '{')
			{
				JSONClass o = new JSONClass();
				i++; SkipWhite(s, ref i);
				if (s[i] == '}') { i++; return o; }
				while (true)
				{
					SkipWhite(s, ref i);
					string key = ParseString(s, ref i);
					SkipWhite(s, ref i);
					if (s[i++] != ':') throw new System.FormatException("JSON Parse: ':' expected at " + (i - 1));
					o.Add(key, ParseValue(s, ref i));
					SkipWhite(s, ref i);
					char e = s[i++];
					if (e == '}') return o;
					if (e != ',') throw new System.FormatException("JSON Parse: ',' or '}' expected at " + (i - 1));
				}
			}
			if (c == '[')
			{
				JSONArray a = new JSONArray();
				i++; SkipWhite(s, ref i);
				if (s[i] == ']') { i++; return a; }
				while (true)
				{
					a.Add(ParseValue(s, ref i));
					SkipWhite(s, ref i);
					char e = s[i++];
					if (e == ']') return a;
					if (e != ',') throw new System.FormatException("JSON Parse: ',' or ']' expected at " + (i - 1));
				}
			}
			if (c == '"') return new JSONData(ParseString(s, ref i));
			int start = i;
			while (i < s.Length && ",}] \t\r\n".IndexOf(s[i]) < 0) i++;
			return new JSONData(s.Substring(start, i - start));
		}

		static string ParseString(string s, ref int i)
		{
			if (s[i] != '"') throw new System.FormatException("JSON Parse: '\"' expected at " + i);
			StringBuilder sb = new StringBuilder();
			for (i++; s[i] != '"'; i++)
			{
				char c = s[i];
				if (c == '\\')
				{
					c = s[++i];
					switch (c)
					{
						case 'n': c = '\n'; break;
						case 'r': c = '\r'; break;
						case 't': c = '\t'; break;
						case 'b': c = '\b'; break;
						case 'f': c = '\f'; break;
						case 'u': c = (char)int.Parse(s.Substring(i + 1, 4), NumberStyles.AllowHexSpecifier); i += 4; break;
					}
				}
				sb.Append(c);
			}
			i++;
			return sb.ToString();
		}
	}
}

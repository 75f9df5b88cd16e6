using System.Linq;

// Writes VSL XML as the editor does, from short forms: contacts "i|Int|Input1|3; o|Exec|Exec" (direction, contact type,
// name, default value, node field), links "1.Exec>2.Exec; 2.Result>3.Int".
static class VslXml
{
	public static string Node(int _id, string _factory, string _attributes, string _contacts)
	{
		// Parts with fewer than three fields, such as the empty tail after a trailing ";", are
		// skipped. An empty default, as in "o|String|RandomValue||m_OutputValue", adds no
		// defaultValue attribute.
		string contacts = string.Concat(_contacts.Split(';').Select(c => c.Trim().Split('|')).Where(c => c.Length > 2).Select(c =>
			(c[0] == "i" ? "<input" : "<output") + " factoryType='" + c[1] + " Contact' name='" + c[2] + "'"
			+ (c.Length > 3 && c[3].Length > 0 ? " defaultValue='" + c[3] + "'" : "")
			+ (c.Length > 4 ? " correspondingNodeField='" + c[4] + "'" : "") + "/>"));
		// The node name is the factory plus the id, for example Start1.
		return "<node factoryType='" + _factory + "' id='" + _id + "' name='" + _factory + _id + "' " + _attributes + ">" + contacts + "</node>";
	}

	public static string Graph(string _links, params string[] _nodes)
	{
		// A link must split into exactly four parts on '>' and '.', so contact names used in links
		// cannot contain either character. An empty string gives no links.
		string links = string.Concat(_links.Split(';').Select(l => l.Trim().Split('>', '.')).Where(l => l.Length == 4).Select(l =>
			"<link factoryType='NodeLink' fromNodeID='" + l[0] + "' outputName='" + l[1] + "' toNodeID='" + l[2] + "' inputName='" + l[3] + "'/>"));
		return "<vsl version='1'><nodes>" + string.Concat(_nodes) + "</nodes><links>" + links + "</links></vsl>";
	}
}

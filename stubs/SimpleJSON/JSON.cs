// Stand-in for SimpleJSON.JSON (SimpleJSON library): entry point of the parser.
namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON) { return JSONNode.Parse(aJSON); }
	}
}

/*
 * Property lookups on SimpleJSON nodes that either require the key or fall back to a default.
 */
namespace SimpleJSON
{
    public static class JSONNodeExtensions
    {
        /// the property, a JSONException when it is missing
        public static JSONNode GetProp(this JSONNode _node, string _key)
        {
            JSONNode prop = _node[_key];
            if (prop == null)
                throw new JSONException("missing property '" + _key + "'");
            return prop;
        }

        public static bool GetProp(this JSONNode _node, string _key, bool _default)
        {
            JSONNode prop = _node[_key];
            // The default applies only when the property is absent; a property that is present
            // converts through AsBool.
            return prop != null ? prop.AsBool : _default;
        }

        public static float GetProp(this JSONNode _node, string _key, float _default)
        {
            JSONNode prop = _node[_key];
            // A present property converts through AsFloat; only a missing one yields _default.
            return prop != null ? prop.AsFloat : _default;
        }
    }
}

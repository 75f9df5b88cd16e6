/*
 * Loads a document and reads typed values from a node's attributes. Every reader goes through
 * ParseString, which fetches the raw attribute text and logs its absence unless optional. The
 * typed parsers then run their own TryParse only when text exists, so a present but malformed
 * value returns false without a log. Both vector readers share ParseFloats.
 */
using System;
using UnityEngine;

namespace Dralavia.Xml
{
    /// <summary>
    /// reads and writes the attributes of a node. Parse* return false (and the type's default) when the attribute
    /// is missing or does not parse; a missing attribute that is not optional is logged.
    /// </summary>
    public static class XmlHelper
    {
        public static XmlDocument LoadXml(string _Path)
        {
            XmlDocument document = new XmlDocument();
            document.Load(_Path);
            return document;
        }

        public static void AddAttribute(XmlNode _Node, string _Name, string _Value)
        {
            _Node.AddAttribute(_Name, _Value);
        }

        public static bool ParseString(XmlNode _Node, string _Name, out string _Value, bool _Optional = false)
        {
            // GetAttributeValue gives null only when the node has no attribute of that name, or
            // one whose text was set to null. An attribute with empty text returns true with an
            // empty string.
            _Value = _Node.GetAttributeValue(_Name);
            if (_Value == null && !_Optional)
                CDralaviaDebug.LogWarning("XmlHelper: <" + _Node.Name + "> has no attribute '" + _Name + "'", CDralaviaLogType.IO);
            return _Value != null;
        }

        public static bool ParseBool(XmlNode _Node, string _Name, out bool _Value, bool _Optional = false)
        {
            string text;
            // The out value is set before the && because TryParse is skipped when the attribute is
            // missing. bool.TryParse accepts only "true" or "false" in any letter case, so "1"
            // gives false with no log.
            _Value = false;
            return ParseString(_Node, _Name, out text, _Optional) && bool.TryParse(text, out _Value);
        }

        public static bool ParseInt(XmlNode _Node, string _Name, out int _Value, bool _Optional = false)
        {
            string text;
            _Value = 0;
            return ParseString(_Node, _Name, out text, _Optional) && CNumberParser.TryParse(text, out _Value);
        }

        public static bool ParseFloat(XmlNode _Node, string _Name, out float _Value, bool _Optional = false)
        {
            string text;
            _Value = 0f;
            return ParseString(_Node, _Name, out text, _Optional) && CNumberParser.TryParse(text, out _Value);
        }

        public static bool ParseEnum<T>(XmlNode _Node, string _Name, out T _Value, bool _Optional = false) where T : struct
        {
            string text;
            _Value = default(T);
            // Enum.TryParse matches member names case-sensitively and also accepts numeric text,
            // so "3" parses even when no member has that value.
            return ParseString(_Node, _Name, out text, _Optional) && Enum.TryParse(text, out _Value);
        }

        /// <summary>
        /// "(x, y)" as Vector2.ToString() writes it
        /// </summary>
        public static bool ParseVector2(XmlNode _Node, string _Name, out Vector2 _Value, bool _Optional = false)
        {
            float[] v;
            bool parsed = ParseFloats(_Node, _Name, 2, out v, _Optional);
            // ParseFloats always hands back an array of the requested length, so this indexing
            // holds even when parsing failed.
            _Value = new Vector2(v[0], v[1]);
            return parsed;
        }

        /// <summary>
        /// "(x, y, z)" as Vector3.ToString() writes it
        /// </summary>
        public static bool ParseVector3(XmlNode _Node, string _Name, out Vector3 _Value, bool _Optional = false)
        {
            float[] v;
            bool parsed = ParseFloats(_Node, _Name, 3, out v, _Optional);
            _Value = new Vector3(v[0], v[1], v[2]);
            return parsed;
        }

        static bool ParseFloats(XmlNode _Node, string _Name, int _Count, out float[] _Values, bool _Optional)
        {
            string text;
            _Values = new float[_Count];
            if (!ParseString(_Node, _Name, out text, _Optional))
                return false;
            // Only leading and trailing parentheses and spaces are stripped. "(1.5, -2)" becomes
            // "1.5, -2" and splits into two parts, each trimmed before parsing. Any other part
            // count, such as three numbers for a Vector2, returns false.
            string[] parts = text.Trim('(', ')', ' ').Split(',');
            if (parts.Length != _Count)
                return false;
            for (int i = 0; i < _Count; i++)
            {
                if (!CNumberParser.TryParse(parts[i].Trim(), out _Values[i]))
                    return false;
            }
            return true;
        }
    }
}

/*
 * Gives every XmlNode shorthand attribute readers and a child-element filter. The Get* readers
 * call XmlHelper's Parse* with the caller's optional flag and fall back to the caller's default on
 * any failure, so they never report failure. The Parse* wrappers pass no flag, so a missing
 * attribute is always logged, and their bool result tells whether the out value can be used.
 */
using System.Collections.Generic;

namespace Dralavia.Xml
{
    /// <summary>
    /// attribute and child access on elements; _Optional: a missing attribute is not logged
    /// </summary>
    public static class XmlElementExtensions
    {
        public static int GetInt(this XmlNode _Node, string _Name, bool _Optional, int _Default)
        {
            int value;
            // Example: GetInt(node, "count", true, 5) gives 5 without a log when node has no count
            // attribute, and the parsed number when one is present and parses.
            return XmlHelper.ParseInt(_Node, _Name, out value, _Optional) ? value : _Default;
        }

        public static float GetFloat(this XmlNode _Node, string _Name, bool _Optional, float _Default)
        {
            float value;
            return XmlHelper.ParseFloat(_Node, _Name, out value, _Optional) ? value : _Default;
        }

        public static string GetString(this XmlNode _Node, string _Name, bool _Optional, string _Default)
        {
            string value;
            return XmlHelper.ParseString(_Node, _Name, out value, _Optional) ? value : _Default;
        }

        public static bool ParseString(this XmlNode _Node, string _Name, out string _Value)
        {
            return XmlHelper.ParseString(_Node, _Name, out _Value);
        }

        public static bool ParseInt(this XmlNode _Node, string _Name, out int _Value)
        {
            return XmlHelper.ParseInt(_Node, _Name, out _Value);
        }

        public static bool ParseEnum<T>(this XmlNode _Node, string _Name, out T _Value) where T : struct
        {
            return XmlHelper.ParseEnum(_Node, _Name, out _Value);
        }

        /// <summary>
        /// the child elements of that name; an empty list if there are none
        /// </summary>
        public static List<XmlElement> GetChildElementsSafe(this XmlNode _Node, string _Name)
        {
            List<XmlElement> result = new List<XmlElement>();
            foreach (XmlNode child in _Node.ChildNodes)
            {
                // Only direct children are scanned, not deeper descendants as in
                // GetElementsByTagName; the type test skips non-element nodes that carry the same
                // name.
                if (child.Name == _Name && child is XmlElement)
                    result.Add((XmlElement)child);
            }
            return result;
        }
    }
}

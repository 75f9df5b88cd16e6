/*
 * Reads an XML element tree of typed, named values into a tree of CGlobalValue nodes and answers
 * lookups by name on its top level. Parse walks every child element recursively. It picks a parser
 * from the static table by the element's "type" attribute and stores the result in the parent's
 * children under the element's "name". The parser table is static and shared by all sets, so a
 * type registered through RegisterValueType applies to every later Parse.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Dralavia.Xml;

namespace Dralavia.Utils
{
    /// the global values of the globals file. Each child element of the root holds one:
    /// &lt;value name="NumTips" type="int" value="5"/&gt;; types: int, float, bool, string (the default) and the registered ones.
    /// An element without "value" is a group: its child elements are its child values.
    public class CGlobalValueSet
    {
        /// <summary>
        /// Keyed by the "type" attribute; each entry reads the element's "value" attribute. A type
        /// name missing here throws KeyNotFoundException at the lookup.
        /// </summary>
        private static Dictionary<string, Func<XmlElement, object>> s_parsers = new Dictionary<string, Func<XmlElement, object>>
        {
            { "int", _e => CNumberParser.ParseInt(_e.GetAttribute("value")) },
            { "float", _e => CNumberParser.ParseFloat(_e.GetAttribute("value")) },
            { "bool", _e => bool.Parse(_e.GetAttribute("value")) },
            { "string", _e => _e.GetAttribute("value") },
        };

        private CGlobalValue m_root = new CGlobalValue(null);

        /// _valueType: the type that _parser returns
        public static void RegisterValueType(string _typeName, Type _valueType, Func<XmlElement, object> _parser)
        {
            s_parsers[_typeName] = _parser;
        }

        public void Parse(XmlElement _root)
        {
            ParseChildren(_root, m_root);
        }

        private static void ParseChildren(XmlElement _element, CGlobalValue _target)
        {
            foreach (XmlNode node in _element.ChildNodes)
            {
                XmlElement child = node as XmlElement;
                if (child == null)
                    continue;

                object value = null;
                // Only elements with a "value" attribute are parsed; the others keep a null Value
                // and serve as groups.
                if (child.HasAttribute("value"))
                    value = s_parsers[child.HasAttribute("type") ? child.GetAttribute("type") : "string"](child);

                CGlobalValue globalValue = new CGlobalValue(value);
                // Recursion also runs for elements that carry a value, so any entry can have
                // children.
                ParseChildren(child, globalValue);
                // A repeated name replaces the earlier entry, so the last one wins.
                _target.m_children[child.GetAttribute("name")] = globalValue;
            }
        }

        public T GetValue<T>(string _name)
        {
            // Unboxes directly, so T must match the stored type exactly: a float read as int
            // throws InvalidCastException. A missing name throws KeyNotFoundException.
            return m_root.GetChildValue<T>(_name);
        }

        public int GetInt(string _name)
        {
            // Convert accepts any numeric stored value and rounds to nearest even, e.g. float 2.7
            // gives 3 and 2.5 gives 2.
            return Convert.ToInt32(m_root.m_children[_name].Value, CultureInfo.InvariantCulture);
        }

        public float GetFloat(string _name)
        {
            return Convert.ToSingle(m_root.m_children[_name].Value, CultureInfo.InvariantCulture);
        }

        public string GetString(string _name)
        {
            return Convert.ToString(m_root.m_children[_name].Value, CultureInfo.InvariantCulture);
        }

        public bool HasChild(string _name)
        {
            return m_root.m_children.ContainsKey(_name);
        }

        public CGlobalValue GetChild(string _name)
        {
            // Unlike the Get* methods, this returns null for a missing name instead of throwing.
            return m_root.GetChild(_name);
        }
    }
}

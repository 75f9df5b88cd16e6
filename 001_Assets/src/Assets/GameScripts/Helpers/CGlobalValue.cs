using System.Collections.Generic;

namespace Dralavia.Utils
{
    /// one global value of the globals file, parsed to its type; a group holds named child values
    public class CGlobalValue
    {
        public readonly object Value;
        internal readonly Dictionary<string, CGlobalValue> m_children = new Dictionary<string, CGlobalValue>();

        public CGlobalValue(object _value)
        {
            Value = _value;
        }

        public CGlobalValue GetChild(string _name)
        {
            CGlobalValue child;
            m_children.TryGetValue(_name, out child);
            return child;
        }

        public T GetChildValue<T>(string _name)
        {
            return (T)m_children[_name].Value;
        }
    }
}

using System.Collections.Generic;

namespace Dralavia.Xml
{
    /// <summary>
    /// the child elements (or attributes) of a node
    /// </summary>
    public class XmlNodeList : List<XmlNode>
    {
        /// <summary>
        /// the first node of that name, null if none
        /// </summary>
        public XmlNode GetNamedItem(string _Name)
        {
            return Find(_N => _N.Name == _Name);
        }
    }
}

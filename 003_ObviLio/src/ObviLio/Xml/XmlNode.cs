/*
 * Tree node holding a name, its own direct text, a parent link and two separate lists: child nodes
 * and attributes. A new attribute replaces any old one of the same name. Name lookups and the
 * recursive tag search walk these lists.
 */
namespace Dralavia.Xml
{
    /// <summary>
    /// a node of the document: an element or an attribute. InnerText is the text directly inside the node (empty if none).
    /// </summary>
    public class XmlNode
    {
        internal XmlNodeList m_Attributes = new XmlNodeList();
        XmlNodeList m_ChildNodes = new XmlNodeList();

        public XmlNode(XmlNode _Parent)
        {
            ParentNode = _Parent;
        }

        public string Name { get; set; }
        public string InnerText { get; set; } = string.Empty;
        public XmlNode ParentNode { get; private set; }
        public XmlNodeList ChildNodes { get { return m_ChildNodes; } }

        public XmlNode AppendChild(XmlNode _Child)
        {
            _Child.ParentNode = this;
            m_ChildNodes.Add(_Child);
            return _Child;
        }

        public void AddChild(XmlNode _Child)
        {
            AppendChild(_Child);
        }

        public void AddAttribute(XmlNode _Attribute)
        {
            // Removing before adding keeps at most one attribute per name, so setting "id" to 1
            // and then 2 leaves only 2 for GetNamedItem.
            m_Attributes.RemoveAll(_A => _A.Name == _Attribute.Name);
            _Attribute.ParentNode = this;
            m_Attributes.Add(_Attribute);
        }

        public void AddAttribute(string _Name, string _Value)
        {
            AddAttribute(new XmlAttribute(this) { Name = _Name, InnerText = _Value });
        }

        internal string GetAttributeValue(string _Name)
        {
            XmlNode attribute = m_Attributes.GetNamedItem(_Name);
            return attribute != null ? attribute.InnerText : null;
        }

        internal void CollectElementsByTagName(string _Name, XmlNodeList _Result)
        {
            foreach (XmlNode child in m_ChildNodes)
            {
                if (child.Name == _Name)
                    _Result.Add(child);
                // Depth-first pre-order: a match is added before its own descendants, which gives
                // document order. Only ChildNodes are searched, never attributes.
                child.CollectElementsByTagName(_Name, _Result);
            }
        }
    }
}

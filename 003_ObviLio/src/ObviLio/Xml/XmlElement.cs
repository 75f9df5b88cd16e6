namespace Dralavia.Xml
{
    public class XmlElement : XmlNode
    {
        public XmlElement(XmlNode _Parent) : base(_Parent)
        {
        }

        public XmlNodeList Attributes { get { return m_Attributes; } }

        /// <summary>
        /// the attribute's value, null when the element has none of that name
        /// </summary>
        public string GetAttribute(string _Name)
        {
            return GetAttributeValue(_Name);
        }

        /// <summary>
        /// the attribute's value, empty when the element has none of that name
        /// </summary>
        public string GetAttributeSafe(string _Name)
        {
            return GetAttributeValue(_Name) ?? string.Empty;
        }

        public bool HasAttribute(string _Name)
        {
            return m_Attributes.GetNamedItem(_Name) != null;
        }

        /// <summary>
        /// all descendant elements of that name in document order
        /// </summary>
        public XmlNodeList GetElementsByTagName(string _Name)
        {
            XmlNodeList result = new XmlNodeList();
            CollectElementsByTagName(_Name, result);
            return result;
        }

        /// <summary>
        /// comparison for ChildNodes.Sort: orders nodes by the text of their first child (e.g. the id of a loca text), numbers by value
        /// </summary>
        public static int SortByFirstChildInnerText(XmlNode _A, XmlNode _B)
        {
            string a = _A.ChildNodes.Count > 0 ? _A.ChildNodes[0].InnerText : null;
            string b = _B.ChildNodes.Count > 0 ? _B.ChildNodes[0].InnerText : null;
            int idA, idB;
            if (int.TryParse(a, out idA) && int.TryParse(b, out idB))
                return idA.CompareTo(idB);
            return string.CompareOrdinal(a, b);
        }
    }
}

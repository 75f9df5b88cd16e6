namespace Dralavia.Xml
{
    /// <summary>
    /// an attribute: Name and its value in InnerText
    /// </summary>
    public class XmlAttribute : XmlNode
    {
        public XmlAttribute(XmlNode _Parent) : base(_Parent)
        {
        }
    }
}

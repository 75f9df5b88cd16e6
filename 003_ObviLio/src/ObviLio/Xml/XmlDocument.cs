/*
 * Wraps System.Xml parsing and writing around the Dralavia.Xml node tree. Load fetches a TextAsset
 * through CDralaviaFileLoader, optionally gunzips its bytes, and hands the UTF-8 text to LoadXml.
 * LoadXml trims the text, parses it with System.Xml and converts the result recursively into
 * Dralavia nodes before calling the optional parsed callback. Save walks the converted tree back
 * out with an indented System.Xml writer.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;

namespace Dralavia.Xml
{
    /// <summary>
    /// a document parsed by System.Xml into Dralavia.Xml nodes (elements, attributes, text).
    /// Files load through Resources: "Assets/Data/Resources/Data/X.xml" is the asset "Data/X".
    /// </summary>
    public class XmlDocument
    {
        /// <summary>
        /// defaults of Load(path): the asset's bytes are read as they are (binary) and/or gzip-compressed
        /// </summary>
        public static bool LoadAsBinary = false;
        public static bool LoadAsCompressed = false;

        /// <summary>
        /// Called at the end of every LoadXml that parses, including loads started through Load.
        /// </summary>
        Action<XmlDocument> m_OnParsed;

        public XmlDocument()
        {
        }

        public XmlDocument(Action<XmlDocument> _OnParsed)
        {
            m_OnParsed = _OnParsed;
        }

        public XmlElement DocumentElement { get; private set; }

        public void Load(string _Path)
        {
            Load(_Path, LoadAsBinary, LoadAsCompressed);
        }

        public void Load(string _Path, bool _Binary, bool _Compressed)
        {
            TextAsset asset = CDralaviaFileLoader.GetInstance().LoadFile<TextAsset>(CDralaviaFileLoader.LoadMode.Resources, _Path, typeof(TextAsset));
            // Plain text takes the asset's text directly. The binary and compressed paths decode
            // the raw bytes as UTF-8 themselves, so a binary but uncompressed asset must already
            // hold UTF-8 text.
            if (!_Binary && !_Compressed)
            {
                LoadXml(asset.text);
                return;
            }
            byte[] data = asset.bytes;
            if (_Compressed)
            {
                // The whole decompressed content is buffered in memory before it is decoded.
                using (GZipStream zip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
                using (MemoryStream unpacked = new MemoryStream())
                {
                    zip.CopyTo(unpacked);
                    data = unpacked.ToArray();
                }
            }
            LoadXml(Encoding.UTF8.GetString(data));
        }

        public void LoadXml(string _Xml)
        {
            System.Xml.XmlDocument parsed = new System.Xml.XmlDocument();
            parsed.LoadXml(CDralaviaFileLoader.TrimXMLText(_Xml));
            DocumentElement = Convert(parsed.DocumentElement, null);
            if (m_OnParsed != null)
                m_OnParsed(this);
        }

        static XmlElement Convert(System.Xml.XmlElement _Source, XmlNode _Parent)
        {
            // Attributes are copied in source order, and child elements become nested XmlElement
            // nodes with this element as their parent.
            XmlElement element = new XmlElement(_Parent) { Name = _Source.Name };
            foreach (System.Xml.XmlAttribute attribute in _Source.Attributes)
                element.AddAttribute(attribute.Name, attribute.Value);
            foreach (System.Xml.XmlNode child in _Source.ChildNodes)
            {
                // Text, CDATA and whitespace nodes, all XmlCharacterData, are concatenated into
                // InnerText in order, while comments are dropped and processing instructions match
                // neither branch. For example, "<a>x<b/>y</a>" gives a with InnerText "xy" and one
                // child b.
                if (child is System.Xml.XmlElement)
                    element.AppendChild(Convert((System.Xml.XmlElement)child, element));
                else if (child is System.Xml.XmlCharacterData && !(child is System.Xml.XmlComment))
                    element.InnerText += child.Value;
            }
            return element;
        }

        /// <summary>
        /// all elements of that name in document order
        /// </summary>
        public XmlNodeList GetElementsByTagName(string _Name)
        {
            XmlNodeList result = new XmlNodeList();
            if (DocumentElement != null)
            {
                if (DocumentElement.Name == _Name)
                    result.Add(DocumentElement);
                DocumentElement.CollectElementsByTagName(_Name, result);
            }
            return result;
        }

        public XmlElement CreateElement(string _Name)
        {
            // The new element has no parent and is not attached to this document.
            return new XmlElement(null) { Name = _Name };
        }

        /// <summary>
        /// writes the document; a relative path is taken from the project folder (the parent of Application.dataPath), as in the editor
        /// </summary>
        public void Save(string _Path)
        {
            // Example: with Application.dataPath "/Proj/Assets", the relative path "Out/a.xml" is
            // written to "/Proj/Out/a.xml".
            string path = Path.IsPathRooted(_Path) ? _Path : Path.Combine(Path.GetDirectoryName(Application.dataPath), _Path);
            System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings { Indent = true, IndentChars = "\t" };
            using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(path, settings))
            {
                writer.WriteStartDocument();
                Write(writer, DocumentElement);
            }
        }

        static void Write(System.Xml.XmlWriter _Writer, XmlNode _Node)
        {
            _Writer.WriteStartElement(_Node.Name);
            foreach (XmlNode attribute in _Node.m_Attributes)
                _Writer.WriteAttributeString(attribute.Name, attribute.InnerText);
            // Text is written before the child elements, so mixed content comes back out as one
            // text run followed by all the children.
            if (!string.IsNullOrEmpty(_Node.InnerText))
                _Writer.WriteString(_Node.InnerText);
            foreach (XmlNode child in _Node.ChildNodes)
                Write(_Writer, child);
            _Writer.WriteEndElement();
        }
    }
}

using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using Dralavia.Xml;
using Xunit;

namespace Game.Tests.ObviLio
{
    /// <summary>
    /// the rules under the jobs: the XML DOM and its helpers, the generic delegate, stream serialisation and checksums
    /// </summary>
    [Collection("ObviLio")]
    public class FrameworkRulesTests
    {
        enum EKind { NONE, FIRE, WATER }

        const string QUEST = @"<vsl version=""2""><nodes>
  <node id=""1"" name=""Start"" kind=""FIRE"" pos=""(1.5, -2, 0.25)"" chance=""0,5""><input name=""Exec"" /></node>
  <node id=""x"" name=""Broken"" />
</nodes><links><link fromNodeID=""1"" toNodeID=""2"" /></links><!-- comment --></vsl>";

        [Fact]
        public void XmlLoadsThroughResourcesFromEitherPathForm()
        {
            string assets = TempProject.Create("Data/Resources/Data/Quests/Q1.xml", QUEST, "Data/Resources/Data/Globals.xml", "<globals a=\"1\"/>");
            using (GZipStream zip = new GZipStream(File.Create(Path.Combine(assets, "Data/Resources/Data/Quests/Q2.bytes")), CompressionMode.Compress))
                zip.Write(Encoding.UTF8.GetBytes(QUEST));
            XmlDocument quest = new XmlDocument();
            quest.Load("/Data/Resources/Data/Quests/Q1.xml");
            XmlDocument globals = CDralaviaFileLoader.GetInstance().LoadXmlFile("Assets/Data/Resources/Data/Globals.xml");
            Assert.Equal("1", globals.DocumentElement.GetAttribute("a"));

            XmlNode nodes = quest.DocumentElement.ChildNodes.GetNamedItem("nodes");
            Assert.Equal(2, nodes.ChildNodes.Count);
            Assert.Equal(2, quest.DocumentElement.ChildNodes.Count);
            Assert.Same(nodes, nodes.ChildNodes[0].ParentNode);
            Assert.Single(quest.GetElementsByTagName("input"));
            Assert.Equal(new[] { "Start", "Broken" }, quest.DocumentElement.GetElementsByTagName("node").ConvertAll(_N => ((XmlElement)_N).GetAttributeSafe("name")));

            // gzip-compressed form of the same file
            XmlDocument packed = new XmlDocument();
            packed.Load("/Data/Resources/Data/Quests/Q2.bytes", true, true);
            Assert.Equal("Start", ((XmlElement)packed.GetElementsByTagName("node")[0]).GetAttribute("name"));

            Assert.Throws<FileNotFoundException>(() => new XmlDocument().Load("Assets/Data/Resources/Data/Missing.xml"));
        }

        [Fact]
        public void AttributesParseWithDefaultsWhenMissingOrMalformed()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(QUEST);
            XmlElement start = (XmlElement)doc.GetElementsByTagName("node")[0];
            XmlElement broken = (XmlElement)doc.GetElementsByTagName("node")[1];

            Assert.True(XmlHelper.ParseInt(start, "id", out int id) && id == 1);
            Assert.False(XmlHelper.ParseInt(broken, "id", out id));
            Assert.Equal(0, id);
            Assert.True(XmlHelper.ParseFloat(start, "chance", out float chance) && chance == 0.5f);
            Assert.True(XmlHelper.ParseVector3(start, "pos", out UnityEngine.Vector3 pos));
            Assert.Equal((1.5f, -2f, 0.25f), (pos.x, pos.y, pos.z));
            Assert.True(start.ParseEnum("kind", out EKind kind) && kind == EKind.FIRE);
            Assert.False(XmlHelper.ParseString(broken, "factoryType", out string factory, true));
            Assert.Null(factory);
            Assert.False(XmlHelper.ParseBool(start, "name", out bool flag));

            Assert.Equal(7, broken.GetInt("health", true, 7));
            Assert.Equal(1, start.GetInt("id", false, 7));
            Assert.Equal("-", broken.GetString("speaker", true, "-"));
            Assert.Null(broken.GetAttribute("kind"));
            Assert.Equal(string.Empty, broken.GetAttributeSafe("kind"));
            Assert.Empty(doc.DocumentElement.GetChildElementsSafe("missing"));
        }

        [Fact]
        public void BuiltDocumentSavesAndReadsBack()
        {
            string assets = TempProject.Create();
            Directory.CreateDirectory(Path.Combine(assets, "Data/Resources/Data"));
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<texts languages=\"eng\"/>");
            foreach (int id in new[] { 10, 9 })
            {
                XmlNode text = doc.CreateElement("text");
                XmlNode idNode = doc.CreateElement("id_text");
                idNode.InnerText = id.ToString();
                text.AppendChild(idNode);
                XmlNode attribute = new XmlAttribute(text);
                attribute.Name = "note";
                attribute.InnerText = "a < b & c";
                text.AddAttribute(attribute);
                XmlHelper.AddAttribute(text, "note", "replaced \"" + id + "\"");
                doc.DocumentElement.AddChild(text);
            }
            doc.DocumentElement.ChildNodes.Sort(XmlElement.SortByFirstChildInnerText);
            doc.Save("Assets/Data/Resources/Data/saved.xml");
            Assert.True(File.Exists(Path.Combine(assets, "Data/Resources/Data/saved.xml")));

            XmlDocument back = new XmlDocument(_Doc => Assert.NotNull(_Doc.DocumentElement));
            back.Load("Assets/Data/Resources/Data/saved.xml");
            XmlNodeList texts = back.GetElementsByTagName("text");
            Assert.Equal(new[] { "9", "10" }, texts.ConvertAll(_T => _T.ChildNodes[0].InnerText));
            Assert.Equal("replaced \"9\"", ((XmlElement)texts[0]).GetAttribute("note"));
            Assert.Single(((XmlElement)texts[0]).Attributes);
        }
    }
}

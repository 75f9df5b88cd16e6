/*
 * Loads a three-text XML into the localisation manager through a throw-away project folder. It
 * checks lookups, formatting, language switching and fallback, a newly created text that is
 * written back sorted, and reading from a binary per-language .dat file. The manager is a
 * singleton shared by the whole collection, so every test starts with LoadTexts and Dispose
 * reloads the shipped texts afterwards.
 */
using System.IO;
using Dralavia.Xml;
using Xunit;

namespace Game.Tests.ObviLio
{
    /// <summary>
    /// Texts through CDralaviaLocaManager, from texts.xml under Resources and from a binary .dat
    /// </summary>
    [Collection("ObviLio")]
    public class LocaTests : System.IDisposable
    {
        // the texts are loaded once a run, as in the game: later tests read the shipped texts again
        public void Dispose()
        {
            UnityEngine.EnginePlayer.DataPath = null;
            ((CDralaviaLocaXmlIO)CDralaviaLocaManager.GetInstance().IOManager).ReloadLocaData(CDralaviaFileLoader.GetInstance().LoadXmlFile("Assets/Resources/Data/texts.xml"));
        }

        /// <summary>
        /// Text 1 holds #R, which comes back as a line break; text 3 has no German entry, for the
        /// fallback checks.
        /// </summary>
        const string TEXTS = @"<?xml version=""1.0"" encoding=""utf-8""?>
<texts languages=""eng;ger"">
  <text><id_text>1</id_text><eng>Hello</eng><ger>Hallo#RWelt</ger><comment>greeting</comment></text>
  <text><id_text>2</id_text><eng>{0} wins</eng><ger>{0} gewinnt</ger></text>
  <text><id_text>3</id_text><eng>Only English</eng></text>
</texts>";

        static CDralaviaLocaManager LoadTexts()
        {
            TempProject.Create("Data/Resources/Data/texts.xml", TEXTS);
            CDralaviaLocaXmlIO.XmlPath = "Assets/Data/Resources/Data/texts.xml"; // the boot points it elsewhere
            CDralaviaLocaManager loca = CDralaviaLocaManager.GetInstance();
            loca.IO = CDralaviaLocaManager.IOType.XML;
            // the singleton may hold another texts.xml already: reload it from the file path the game uses
            ((CDralaviaLocaXmlIO)loca.IOManager).ReloadLocaData(CDralaviaFileLoader.GetInstance().LoadXmlFile(CDralaviaLocaXmlIO.XmlPath));
            ((CDralaviaLocaXmlIO)loca.IOManager).DefaultLanguage = null; // no fallback until a test sets one
            // Switching to German and back leaves English, the language every test starts from.
            loca.Language = "ger";
            loca.Language = "eng";
            return loca;
        }

        [Fact]
        public void TextsComeFromTheXmlInTheCurrentLanguage()
        {
            CDralaviaLocaManager loca = LoadTexts();
            Assert.Equal("Hello", loca.Get(1));
            Assert.Equal("Rex wins", loca.Get(2, "Rex"));
            // An unknown id gives ###(id) instead of throwing.
            Assert.Equal("###(99)", loca.Get(99));

            loca.Language = "ger";
            Assert.Equal("Hallo\nWelt", loca.Get(1));
            Assert.Equal("Rex gewinnt", loca.Get(2, new object[] { "Rex" }));
            // Asked directly, the IO manager gives ###ger(3) while no default language is set;
            // once the default is set, the manager falls back to English.
            Assert.Equal("###ger(3)", loca.IOManager.Get(3));
            loca.DefaultLanguage = "eng";
            Assert.Equal("Only English", loca.Get(3));
            // Restores English because the singleton outlives the test.
            loca.Language = "eng";
        }

        [Fact]
        public void CreatedTextIsSavedSortedAndLoadsBack()
        {
            CDralaviaLocaManager loca = LoadTexts();
            // The new id follows the highest existing one, 3, so it is 4.
            int id = loca.Create("Fresh", "new text");
            Assert.Equal(4, id);

            XmlDocument saved = new XmlDocument();
            saved.LoadXml(File.ReadAllText(Path.Combine(UnityEngine.Application.dataPath, "Data/Resources/Data/texts.xml")));
            XmlNodeList texts = saved.GetElementsByTagName("text");
            // The first child of each text is its id, and the saved texts are ordered by id.
            Assert.Equal(new[] { "1", "2", "3", "4" }, texts.ConvertAll(_T => _T.ChildNodes[0].InnerText));
            Assert.Equal("Fresh", texts[3].ChildNodes.GetNamedItem("eng").InnerText);
            Assert.Equal("Fresh", loca.Get(4));
        }

        [Fact]
        public void BinaryIOReadsTheLanguageDat()
        {
            CDralaviaLocaManager loca = LoadTexts();
            string dir = Directory.CreateDirectory(Path.Combine(UnityEngine.Application.dataPath, "Loca")).FullName;
            using (BinaryWriter writer = new BinaryWriter(File.Create(Path.Combine(dir, "eng.dat"))))
            {
                // Each record is an int id, a length-prefixed string as BinaryWriter writes it,
                // and one zero byte.
                writer.Write(1); writer.Write("Hello {0}"); writer.Write((byte)0);
                writer.Write(7); writer.Write("Bye"); writer.Write((byte)0);
            }
            CDralaviaLocaBinaryIO.Path = dir;
            try
            {
                loca.IO = CDralaviaLocaManager.IOType.BINARY;
                Assert.Equal("Hello Rex", loca.Get(1, "Rex"));
                Assert.Equal("Bye", loca.Get(7));
                // Only eng.dat exists, so switching to German throws.
                Assert.Throws<EDralaviaLanguageNotFound>(() => loca.Language = "ger");
            }
            finally
            {
                // Returns to XML and English so later tests in the collection see the usual setup.
                loca.IO = CDralaviaLocaManager.IOType.XML;
                loca.Language = "eng";
            }
        }
    }
}

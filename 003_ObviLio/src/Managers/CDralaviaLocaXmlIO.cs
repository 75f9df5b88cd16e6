/*
 * Keeps localized texts for several languages from an XML document and supports lookup, fallback,
 * editing and creation of entries. The constructor loads the main document and any extra documents
 * registered earlier through AddAdditionalXmlPath. It reads the language list from the root
 * "languages" attribute. The id-to-texts table is built lazily by Init on first use, from the main
 * document and then the extra ones. Edit and Create change both the table and the main document,
 * then save that document to XmlPath.
 */
using Dralavia.Xml;
using System.Collections.Generic;

//--------------------------------------------------------
public class CDralaviaLocaXmlIO : CSingleton<CDralaviaLocaXmlIO>, IDralaviaLocaIOManager
{
    //--------------------------------------------------------
    static string _XmlPath = "Assets/Data/Resources/Data/texts.xml"; public static string XmlPath { get { return _XmlPath; } set { _XmlPath = value; } }
    /// <summary>
    /// Static and read only in the constructor, so paths must be added before the singleton
    /// instance is created to have any effect.
    /// </summary>
    static List<string> _AdditionalXmlPaths = new List<string>(); 
    public static void AddAdditionalXmlPath(string aPath)
    {
        _AdditionalXmlPaths.Add(aPath);
    }

    //--------------------------------------------------------
    int _LanguageId;
    List<string> _Languages; public List<string> Languages { get { return _Languages; } }
    XmlDocument _Document;    

    //--------------------------------------------------------
    Dictionary<int, string[]> _Texts;

    //--------------------------------------------------------
    public CDralaviaLocaXmlIO()
    {
        // Languages come from the root attribute "languages", split on ';', so "en;de" gives index
        // 0 for en and 1 for de. That index is the slot used in every text array.
        _Document = CSingleton<CDralaviaFileLoader>.GetInstance().LoadXmlFile(XmlPath);        
        _Languages = new List<string>();
        foreach (XmlAttribute _Attrib in _Document.DocumentElement.Attributes)
        {
            if (_Attrib.Name == "languages")
            {
                foreach (var L in _Attrib.InnerText.Split(';'))
                {
                    _Languages.Add(L);
                }
            }
        }

        // _AdditionalDocuments is a field initializer, so it already exists when this constructor
        // body runs.
        foreach (var _path in _AdditionalXmlPaths)
        {
            XmlDocument _AdditionalDocument;
            try
            {
                _AdditionalDocument = CSingleton<CDralaviaFileLoader>.GetInstance().LoadXmlFile(_path);
            }
            catch (System.Exception)
            {
                // If the file loader throws, the path is read directly from disk instead; an error
                // there is not caught.
                _AdditionalDocument = new XmlDocument();
                _AdditionalDocument.Load(_path);
            }
            _AdditionalDocuments.Add(_AdditionalDocument);
        }
    }

    //--------------------------------------------------------
    void Init()
    {
        // Each entry is an array with one slot per language. A language element missing from a
        // text node leaves its slot null.
        _Texts = new Dictionary<int, string[]>(1000);

        foreach (XmlNode textNode in _Document.GetElementsByTagName("text"))
        {
            int idVal = int.MinValue;
            string[] strings = new string[Languages.Count];
            int stringsFound = 0;

            foreach (XmlNode childNode in textNode.ChildNodes)
            {
                if (childNode.Name == "id_text")
                {
                    idVal = System.Convert.ToInt32(childNode.InnerText);
                    continue;
                }
                else
                {
                    // Child elements whose name is not a known language, such as "comment", are
                    // skipped.
                    int languageId = _Languages.IndexOf(childNode.Name);
                    if (languageId == -1)
                        continue;

                    string text = ReplaceEscapedCharacters(childNode.InnerText);

                    strings[languageId] = text;
                    stringsFound++;
                }
            }
            if(idVal == int.MinValue)
            {
                // RaiseParseError always throws, so a text node without id_text stops the whole
                // load and the Add below is not reached for it.
                RaiseParseError("Syntax error while parsing the xml file.", idVal, strings);
            }
            try
            { 
                _Texts.Add(idVal, strings); 
            }
            catch(System.ArgumentException)
            {
                // Dictionary.Add throws ArgumentException on a repeated id; that exception becomes
                // a parse error, ending Init with _Texts partly filled.
                RaiseParseError("That Loca Id already exists.", idVal, strings);
            }
        }
        // Extra documents are parsed after the main one into the same table, so their ids must not
        // repeat any id already loaded.
        LoadAdditionalDocuments();
    }

    //--------------------------------------------------------
    private void LoadAdditionalDocuments()
    {
        foreach (var doc in _AdditionalDocuments)
        {
            foreach (XmlNode textNode in doc.GetElementsByTagName("text"))
            {
                int idVal = int.MinValue;
                string[] strings = new string[Languages.Count];
                int stringsFound = 0;

                foreach (XmlNode childNode in textNode.ChildNodes)
                {
                    if (childNode.Name == "id_text")
                    {
                        idVal = System.Convert.ToInt32(childNode.InnerText);
                        continue;
                    }
                    else
                    {
                        int languageId = _Languages.IndexOf(childNode.Name);
                        if (languageId == -1)
                            continue;

                        string text = ReplaceEscapedCharacters(childNode.InnerText);

                        strings[languageId] = text;
                        stringsFound++;
                    }
                }
                if (idVal == int.MinValue)
                {
                    RaiseParseError("Syntax error while parsing the xml file.", idVal, strings);
                }
                try
                {
                    _Texts.Add(idVal, strings);
                }
                catch (System.ArgumentException)
                {
                    RaiseParseError("That Loca Id already exists.", idVal, strings);
                }
            }
        }
    }

    //--------------------------------------------------------
    void RaiseParseError(string aErrorMessage, int aLocaId, string[] aTranslations)
    {

        // Lists every language slot with its value to show which node failed. It then logs the
        // message and throws InvalidOperationException, so callers never continue after it.
        string ErrorMessage = aErrorMessage + " id: " + aLocaId + "\n";
        ErrorMessage += "LocaId: " + aLocaId + " LangCount: " + aTranslations.Length + "\n";

        for (int i = 0; i < aTranslations.Length; ++i)
        {
            ErrorMessage += "Key: " + Languages[i] + "Value: " + aTranslations[i] + "\n";
        }

        CDralaviaDebug.LogError("LocaXmlIO Error: " + ErrorMessage);
        throw new System.InvalidOperationException(ErrorMessage);
    }

    //--------------------------------------------------------
    string ReplaceEscapedCharacters(string aText)
    {
        //replace '#R' with a linebrake in the loca text
        string ret = aText.Replace("#R", "\n");
        // Replacements run in order: "#R" becomes a newline, "#S" becomes ';', "&amp;" becomes
        // '&', and "#B" becomes the character 0x17. For example "A#RB#S" becomes "A", a newline,
        // "B;".
        ret = ret.Replace("#S", ";");
        ret = ret.Replace("&amp;", "&");
        ret = ret.Replace("#B", "\x17");
        return ret;
    }

    //--------------------------------------------------------
    public void ReloadLocaData(XmlDocument doc)
    {
        // Replaces the main document and rebuilds the language list and the table. _LanguageId and
        // _DefaultLanguageId keep their numeric index, so after a reload they point at whatever
        // language now sits at that position.
        _Document = doc;
        _Languages = new List<string>();
        foreach (XmlAttribute _Attrib in _Document.DocumentElement.Attributes)
        {
            if (_Attrib.Name == "languages")
            {
                foreach (var L in _Attrib.InnerText.Split(';'))
                {
                    _Languages.Add(L);
                    CDralaviaDebug.Log(L);
                }
            }
        }
        // Init rebuilds _Texts from the new document and then from the extra documents loaded by
        // the constructor.
        Init();
    }

    //--------------------------------------------------------
    #region IDralaviaLocaIOManager Members
    public string Language
    {
        get
        {
            return Languages[_LanguageId];
        }
        set
        {
            // An unknown name gives -1. Get then skips the current language, but this getter would
            // then index Languages with -1 and throw.
            _LanguageId = Languages.IndexOf(value);
        }
    }
    public string DefaultLanguage
    {
        get
        {
            return Languages[_DefaultLanguageId];
        }
        set
        {
            // -1 means no default language, and Get treats it as such.
            _DefaultLanguageId = Languages.IndexOf(value);
        }
    }

    /// <summary>
    /// Starts at -1, so there is no fallback until DefaultLanguage is set. _LanguageId starts at 0,
    /// the first language.
    /// </summary>
    int _DefaultLanguageId = -1;
    List<XmlDocument> _AdditionalDocuments = new List<XmlDocument>();

    public string Get(int id)
    {
        if (_Texts == null)
            Init();

        string[] texts;
        if (_Texts.TryGetValue(id, out texts))
        {
            // The lookup tries the current language, then the default language, each only if its
            // slot is non-empty. Example: with Language "en", id 5 present but empty in both, the
            // result is "###en(5)". An unknown id 5 gives "###(5)".
            if (_LanguageId >= 0 && _LanguageId < texts.Length && !string.IsNullOrEmpty(texts[_LanguageId]))
            {
                return texts[_LanguageId];
            }
            else if (_DefaultLanguageId != -1 && _DefaultLanguageId < texts.Length && !string.IsNullOrEmpty(texts[_DefaultLanguageId]))
            {
                return texts[_DefaultLanguageId];
            }
            
            return "###" + (_LanguageId >= 0 ? Language : "") + "(" + id + ")";
        }
        else
        {
            return "###(" + id + ")";
        }
    }

    public string Get(int id, object[] args)
    {
        string raw = Get(id);
        string formatted = null;
        try
        {
            // Placeholders that do not match args, such as "{1}" with one argument, throw inside
            // Format. The text is then returned with "(FORMAT ERROR)" appended instead of failing.
            formatted = string.Format(raw, args);
        }
        catch(System.Exception)
        {
            formatted = raw + "(FORMAT ERROR)";
        }

        return formatted;
    }

    public Dictionary<string, string> GetAll(int id)
    {
        if (_Texts == null)
            Init();

        Dictionary<string, string> values = new Dictionary<string, string>();
        // Unlike Get, an unknown id throws KeyNotFoundException here. Missing translations appear
        // as null values.
        string[] texts = _Texts[id];
        for(int i = 0; i < texts.Length; ++i)
        {
            values.Add(Languages[i], texts[i]);
        }
        return values;
    }

    public Dictionary<int, Dictionary<string, string>> Dump()
    {
        if (_Texts == null)
            Init();

        Dictionary<int, Dictionary<string, string>> result = new Dictionary<int,Dictionary<string,string>>();

        // Builds a fresh per-language dictionary for every id, so the result does not share state
        // with the table.
        foreach(int id in this._Texts.Keys)
        {
            result.Add(id, GetAll(id));
        }

        return result;
    }

    public int Create(string comment)
    {
        // Creates an entry with empty text in the current language, using the next id after the
        // largest.
        return Create("", comment);
    }

    public int Create(string localizedText, string comment)
    {
        return Create(localizedText, comment, GetNextId());
    }

    private int GetNextId()
    {
        if (_Texts == null)
            Init();

        // Starts at 0, so an empty table, or one with only negative ids, gives 1. Ids {3, 7} give
        // 8.
        int largestId = 0;
        foreach(int id in _Texts.Keys)
        {
            if (largestId < id)
                largestId = id;
        }
        return largestId + 1;
    }

    private int GetNextId(int lower, int upper)
    {
        if (_Texts == null)
            Init();

        List<int> alreadyUsedIdsInLimit = new List<int>();
        foreach(int id in _Texts.Keys)
        {
            if(id >= lower && id <= upper)
                alreadyUsedIdsInLimit.Add(id);
        }

        int retVal;
        // Returns the smallest unused id at or above lower. With lower 10 and ids 10 and 11 taken,
        // it returns 12. If every id up to upper is taken, the loop stops at upper + 1.
        for(retVal = lower; alreadyUsedIdsInLimit.Contains(retVal); retVal++)
        {
            
        }

        return retVal;
    }

    public void Edit(int id, string newText)
    {
        // Uses the current language, so _LanguageId must be a valid index.
        Edit(id, Languages[_LanguageId], newText);
    }

    public void Edit(int id, string language, string newText)
    {
        if (_Texts == null)
            Init();

        // Searches only the main document. Texts loaded from extra documents are never changed or
        // saved here, and an id not found there returns without any change.
        foreach (XmlNode n in _Document.DocumentElement.GetElementsByTagName("id_text"))
        {
            if (System.Convert.ToInt32(n.InnerText) == id)
            {
                foreach (XmlNode n2 in n.ParentNode.ChildNodes)
                {
                    if (n2.Name == language)
                    {
                        n2.InnerText = newText;

                        // Keeps the in-memory table in step with the XML so Get returns the new
                        // text without a reload.
                        _Texts[id][Languages.IndexOf(language)] = newText;

                        _Document.DocumentElement.ChildNodes.Sort(XmlElement.SortByFirstChildInnerText);

                        // Every successful edit sorts and rewrites the whole file at XmlPath.
                        _Document.Save(XmlPath);
                        return;
                    }
                }
                // Thrown when the id exists but its node has no element for that language; neither
                // the table nor the file has been changed yet.
                throw new System.InvalidOperationException("Syntax error. Language tag not found for lng: " + language);
            }
        }
    }

    public int Create(string localizedText, string comment, int lowerIdLimit, int upperIdLimit)
    {
        return Create(localizedText, comment, GetNextId(lowerIdLimit, upperIdLimit));
    }

    public int Create(string localizedText, string comment, int id)
    {
        if (_Texts == null)
            Init();

        // Update the _Texts member variable
        string[] _addedTexts = new string[Languages.Count];
        for(int i = 0; i < Languages.Count; ++i)
        {
            if(_LanguageId == i)
            {
                _addedTexts[i] = localizedText;
            }
            else
            {
                _addedTexts[i] = "";
            }
        }
        // A duplicate id throws ArgumentException here, before the XML is touched, so the document
        // and table stay consistent.
        _Texts.Add(id, _addedTexts);

        // First create the 'text' node
        XmlNode n = _Document.CreateElement("text");

        // Insert the texts into spcific tags (languages)
        XmlNode txt_comment = _Document.CreateElement("comment");

        XmlNode txt_id = _Document.CreateElement("id_text");
        txt_id.InnerText = id.ToString();

        txt_comment.InnerText = comment;

        // Children are written as id_text, then one element per language in Languages order, then
        // comment. This matches the layout Init reads back.
        n.AppendChild(txt_id);
        foreach(string s in Languages)
        {
            XmlNode _translation = _Document.CreateElement(s);
            if(_LanguageId >= 0 && Languages[_LanguageId] == s)
            {
                _translation.InnerText = localizedText;
            }
            else
            {
                _translation.InnerText = "";
            }
            n.AppendChild(_translation);
        }
        n.AppendChild(txt_comment);

        _Document.DocumentElement.AppendChild(n);

        // Sort the document and save
        _Document.DocumentElement.ChildNodes.Sort(XmlElement.SortByFirstChildInnerText);
        _Document.Save(XmlPath);

        // Return the id
        return id;
    }

    #endregion

}

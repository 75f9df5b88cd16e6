/*
 * Loads one language's texts from a binary file into an id-to-text dictionary and serves read-only
 * lookups. Setting Language clears the dictionary, opens "<Path>/<Language>.dat" and reads every
 * record until the end of the stream. Get and Get with args read only what that load produced, so
 * Language must be set first. Every other interface member throws NotSupportedException.
 */
using System.Collections.Generic;

public class CDralaviaLocaBinaryIO : CSingleton<CDralaviaLocaBinaryIO>, IDralaviaLocaIOManager
{
    /// <summary>
    /// Static, so one folder is shared by every instance; it is joined to the file name with "/",
    /// so it should not end in a slash.
    /// </summary>
    private static string _Path; public static string Path { get { return _Path; } set { _Path = value; } }

    private string _Language;
    /// <summary>
    /// Holds only the language loaded most recently; each load replaces it rather than merging into
    /// it.
    /// </summary>
    private Dictionary<int, string> _Texts;

    public CDralaviaLocaBinaryIO() : base()
    {
        _Texts = new Dictionary<int, string>();
    }

    #region IDralaviaLocaIOManager Members

    public string Language
    {
        get
        {
            return _Language;
        }
        set
        {
            _Language = value;
            // Cleared before the open attempt, so if the file is missing the old texts are gone
            // and lookups throw.
            _Texts.Clear();
            
            System.IO.FileStream _InFile;
            try
            {
                // Any open failure, such as a missing file or bad path, is wrapped in
                // EDralaviaLanguageNotFound with the original as inner exception.
                _InFile = new System.IO.FileStream(Path + "/" + _Language + ".dat", System.IO.FileMode.Open, System.IO.FileAccess.Read);
            }
            catch (System.Exception eLoadError)
            {
                throw new EDralaviaLanguageNotFound("Language " + _Language + " could not be loaded", eLoadError);
            }
            System.IO.BinaryReader _Reader = new System.IO.BinaryReader(_InFile);

            // Each record is a 4-byte little-endian id, a BinaryReader length-prefixed string,
            // then one extra byte. A file whose length does not match whole records ends in
            // EndOfStreamException.
            while (_Reader.BaseStream.Position < _Reader.BaseStream.Length)
            {
                int _LocaId = _Reader.ReadInt32();
                string _Text = _Reader.ReadString();
                _Reader.ReadByte(); // Read terminating 0x00 at the end of the text

                // Dictionary.Add throws ArgumentException if the same id appears twice in one
                // file.
                _Texts.Add(_LocaId, _Text);
            }
            _Reader.Close();
        }
    }

    public string DefaultLanguage
    {
        // Only one language is held at a time, so no fallback language exists.
        get { throw new System.NotSupportedException("Default language not supported by LocaBinaryIO."); }
        set { throw new System.NotSupportedException("Default language not supported by LocaBinaryIO."); }
    }

    public string Get(int id)
    {
        // An unknown id throws KeyNotFoundException instead of returning a placeholder.
        return _Texts[id];
    }

    public string Get(int id, object[] args)
    {
        // A format error from string.Format is not caught here and reaches the caller.
        return string.Format(_Texts[id], args);
    }

    public Dictionary<string, string> GetAll(int id)
    {
        throw new System.NotSupportedException();
    }

    public Dictionary<int, Dictionary<string, string>> Dump()
    {
        throw new System.NotSupportedException();
    }

    public int Create(string comment)
    {
        throw new System.NotSupportedException();
    }

    public int Create(string localizedText, string comment)
    {
        throw new System.NotSupportedException();
    }

    public int Create(string localizedText, string comment, int lowerIdLimit, int upperIdLimit)
    {
        throw new System.NotSupportedException();
    }

    public int Create(string localizedText, string comment, int id)
    {
        throw new System.NotSupportedException();
    }

    public void Edit(int id, string newText)
    {
        throw new System.NotSupportedException();
    }

    public void Edit(int id, string language, string newText)
    {
        throw new System.NotSupportedException();
    }

    #endregion    
}

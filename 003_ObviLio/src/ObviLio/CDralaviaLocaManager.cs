/*
 * Lazily created shared front for localized text. It holds the current and default language codes
 * and passes every lookup and edit to an IDralaviaLocaIOManager. That manager is the binary or Xml
 * singleton picked by IO, chosen in the constructor and again each time IO is set. Static helpers
 * map the Unity system language to a three-letter code and make it the current language.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

public class CDralaviaLocaManager
{
    public enum IOType
    {
        BINARY,
        XML
    }

    /// <summary>
    /// Created on the first GetInstance call; the constructor is public as well, so other instances
    /// can exist.
    /// </summary>
    private static CDralaviaLocaManager instance;

    private string _Language = "ger";
    private string _DefaultLanguage = "eng";
    private IOType _IOType = IOType.XML;
    private IDralaviaLocaIOManager _IOManager;

    /// <summary>
    /// Set only by the Language setter: true for "jap", false for every other code.
    /// </summary>
    private bool m_IsLanguageWithoutWhitespace = false;

    public static CDralaviaLocaManager GetInstance()
    {
        if (instance == null)
            instance = new CDralaviaLocaManager();

        return instance;
    }

	public bool IsLanguageWithoutWhitespace
	{
		get { return m_IsLanguageWithoutWhitespace; }
	}

    public string Language
    {
        get { return _Language; }
        set
        {
        	// The flag is updated on every set, even when the language does not change.
        	if(value == "jap")
        	{
        		m_IsLanguageWithoutWhitespace = true;
        	}
        	else
			{
				m_IsLanguageWithoutWhitespace = false;
			}
            // The IO manager is told only on change; setting "ger" again leaves it untouched.
            if (_Language != value)
            {
                _Language = value;
                _IOManager.Language = value;
            }
        }
    }

    public string DefaultLanguage
    {
        get { return _DefaultLanguage; }
        set
        {
            _DefaultLanguage = value;
            // Always forwarded, unlike Language.
            _IOManager.DefaultLanguage = value;
        }
    }

    public IOType IO
    {
        get { return _IOType; }
        set
        {
            _IOType = value;
            // Only the current Language is copied into the new manager; DefaultLanguage must be
            // set again after switching if the manager needs it.
            CreateIOManager();
        }
    }

    public IDralaviaLocaIOManager IOManager
    {
        get { return _IOManager; }
    }

    public CDralaviaLocaManager()
    {
        CreateIOManager();
    }

    private void CreateIOManager()
    {
        switch (_IOType)
        {
            case IOType.BINARY:
                // Both managers are shared singletons, so each keeps its own state across
                // switches.
                _IOManager = CSingleton<CDralaviaLocaBinaryIO>.GetInstance();
                _IOManager.Language = _Language;
                break;

            case IOType.XML:
                _IOManager = CSingleton<CDralaviaLocaXmlIO>.GetInstance();
                _IOManager.Language = _Language;
                break;

            default:
                // Reached only for an int cast to IOType that names neither member.
                throw new NotSupportedException();
        }
    }

    #region IDralaviaLocaIOManager Proxy Method

    public string Get(int id)
    {
        return _IOManager.Get(id);
    }

    public string Get(int id, object[] args)
    {
        return _IOManager.Get(id, args);
    }

    /// <summary>
    /// Wraps the single argument in a one-element array.
    /// </summary>
    public string Get(int id, object arg)
    {
        return Get(id, new object[] { arg });
    }

    public Dictionary<string, string> GetAll(int id)
    {
        return _IOManager.GetAll(id);
    }

    public Dictionary<int, Dictionary<string, string>> Dump()
    {
        return _IOManager.Dump();
    }

    public int CreateEmpty(string comment)
    {
        return _IOManager.Create(comment);
    }

    public int Create(string localizedText, string comment)
    {
        return _IOManager.Create(localizedText, comment);
    }

    public int Create(string localizedText, string comment, int lower, int upper)
    {
        return _IOManager.Create(localizedText, comment, lower, upper);
    }

    public void Edit(int id, string newText)
    {
        _IOManager.Edit(id, newText);
    }

    public void Edit(int id, string language, string newText)
    {
        _IOManager.Edit(id, language, newText);
    }

    #endregion


    public static UnityEngine.SystemLanguage GetSystemLanguage()
    {
        return UnityEngine.Application.systemLanguage;
    }

    /// <summary>
    /// German gives "ger"; any language not listed, such as English or Chinese, gives "eng".
    /// </summary>
    public static string GetLanguageDRALAVIA(UnityEngine.SystemLanguage systemLanguage)
    {
        switch (systemLanguage)
        {
            case UnityEngine.SystemLanguage.French :    return "fre";
            case UnityEngine.SystemLanguage.German :    return "ger";
            case UnityEngine.SystemLanguage.Italian :   return "ita";
            case UnityEngine.SystemLanguage.Spanish :   return "spa";
            case UnityEngine.SystemLanguage.Japanese :  return "jap";
            case UnityEngine.SystemLanguage.Russian :   return "rus";
            case UnityEngine.SystemLanguage.Portuguese: return "por";
            case UnityEngine.SystemLanguage.Polish :    return "pol";
            case UnityEngine.SystemLanguage.Dutch :     return "dut";
            case UnityEngine.SystemLanguage.Turkish :   return "tur";
            case UnityEngine.SystemLanguage.Greek :     return "gre";
            default:                                    return "eng";
        }
    }

	/// <summary>
	/// Returns "de" in the editor and "en" in every player build; the system language is not
	/// consulted.
	/// </summary>
	public static string GetCountryCode()
	{
		string countryCode = "";

		// an dieser Stelle wird nur für GameSpecificLogos de,en,ar,ru unterschieden
		// ausgewertet werden auch üer CDralaviaLocaManager.Language _Language um Lanuage-spezifische GameTexte in mehreren Sprachen ausliefern zu können

		if(CDralaviaAppInfo.IsInEditor())
		{
			// Assets/Resources/../GameSpecific_de/Logo
			// Assets/Resources/../GameSpecific_en/Logo
			// Assets/Resources/../GameSpecific_ar/Logo
			// Assets/Resources/../GameSpecific_ru/Logo
			countryCode = "de";
		}

		// hier kommt nur das Default rein, wenn in GetSystemLanguageLanguage nix gefunden wird
		// weiterhin muss auch das Resource Verzeichnis dazu in der Unity Settings definiert werden
		// definition aber auch nicht zwingend notwendig
		if(countryCode == "")
			countryCode = "en";

		return countryCode.ToLowerInvariant();
	}

    public static void SetDefaultSystemLanguage()
    {
        UnityEngine.SystemLanguage lang = GetSystemLanguage();
        // Goes through the Language setter, so the whitespace flag and the IO manager are updated
        // too.
        GetInstance().Language = GetLanguageDRALAVIA(lang);
    }
}

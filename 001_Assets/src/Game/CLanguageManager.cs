/*
 * Chooses the game language and passes it on to the localisation system. The constructor registers
 * ten languages, each with a Unity SystemLanguage, a two-letter code and a three-letter code. Init
 * sets the text XML path, resolves English as the default and applies the system language, or in
 * the editor the language chosen on the scene's CDralaviaGameInit. Every SetGameLanguage* call
 * looks a language up and falls back to English if it is unknown or disabled. It then hands the
 * three-letter code to CDralaviaLocaManager and sets the static CurLanguage, which refreshes
 * localised keys and images and raises OnLanguageChange.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
public class CLanguageManager:CDralaviaManagerBase
{
    //! Singleton
    private static CLanguageManager s_Instance;
    public static CLanguageManager Instance { get { return s_Instance; } }

    /// <summary>
    /// The three-letter codes are added in the same order as AviableLanguages and
    /// EAVIABLELANGUAGES, and every entry is enabled, so SetGameLanguage rejects none of them for
    /// being disabled.
    /// </summary>
    public CLanguageManager()
    {
        m_languages = new List<CLanguageInfo>();
        m_languages.Add(new CLanguageInfo(SystemLanguage.English, "en", "eng", true));
        m_languages.Add(new CLanguageInfo(SystemLanguage.German, "de", "ger", true));
        m_languages.Add(new CLanguageInfo(SystemLanguage.French, "fr", "fre", true));
        m_languages.Add(new CLanguageInfo(SystemLanguage.Italian, "it", "ita", true));
        m_languages.Add(new CLanguageInfo(SystemLanguage.Spanish, "es", "spa", true));
        m_languages.Add(new CLanguageInfo(SystemLanguage.Dutch, "nl", "nld", true));
        m_languages.Add(new CLanguageInfo(SystemLanguage.Swedish, "sw", "swe", true));
        m_languages.Add(new CLanguageInfo(SystemLanguage.Danish, "da", "dan", true));
        m_languages.Add(new CLanguageInfo(SystemLanguage.Finnish, "fi", "fin", true));
        m_languages.Add(new CLanguageInfo(SystemLanguage.Norwegian, "nn", "nno", true));//Norweagian NynN 
        m_defaultLanguage = SystemLanguage.English;
    }

    #region STATIC

    /// <summary>
    /// Index i of this array and enum value i must name the same language, because GetLanguageEnum
    /// and GetLanguageThreeLetter convert between the two by position.
    /// </summary>
    public static string[] AviableLanguages = new string[]{"eng", "ger", "fre", "ita", "spa", "nld", "swe", "dan", "fin", "nno"};

    public enum EAVIABLELANGUAGES
    {
        ENG, GER, FRE, ITA, SPA, NLD, SWE, DAN, FIN, NNO
    }
    /// <summary>
    /// The setter acts only on a real change; because the field starts at ENG, choosing English at
    /// startup neither refreshes dependents nor raises OnLanguageChange.
    /// </summary>
    public static EAVIABLELANGUAGES CurLanguage { get { return curlanguage; } 
        private set 
        { 
            if (curlanguage != value)
            {
                curlanguage = value;
                
                // update dependency here
                CLanguageKey.SetCurLanguageRecursive();
                CUGuiLocaImageSwitcher.SetCurLanguageRecursive();

                // broadcast event
                if (OnLanguageChange!=null&& OnLanguageChange.Valid)
                {
                    OnLanguageChange.Invoke(curlanguage);
                }
            }
        } 
    }
    private static EAVIABLELANGUAGES curlanguage = EAVIABLELANGUAGES.ENG;
    /// <summary>
    /// Looks up a three-letter code regardless of case and returns 0, the index of "eng", for an
    /// unknown code. Example: "GER" becomes "ger" and returns 1.
    /// </summary>
    public static int GetLanguageIdx(String _lang)
    {
        _lang = _lang.ToLower();
        int i = 0;
        foreach (var language in AviableLanguages)
        {
            if (language == _lang)
                return i;
            ++i;
        }
        return 0;
    }
    public static int GetLanguageIdx(EAVIABLELANGUAGES _lang)
    {
        return (int)_lang;
    }
    public static String GetLanguageThreeLetter(String _lang)
    {
        // An unknown code comes back as "eng", since the index falls back to 0.
        return AviableLanguages[GetLanguageIdx(_lang)];
    }
    public static String GetLanguageThreeLetter(EAVIABLELANGUAGES _lang)
    {
        return AviableLanguages[(int)_lang];
    }
    /// <summary>
    /// Unlike GetLanguageIdx this comparison is case-sensitive, so "GER" is not found and ENG is
    /// returned.
    /// </summary>
    public static EAVIABLELANGUAGES GetLanguageEnum(String _threLetter)
    {
        int i = 0;
        foreach (var language in AviableLanguages)
        {
            if (language == _threLetter)
            {
                return (EAVIABLELANGUAGES)i;
            }
            ++i;
        }
        return EAVIABLELANGUAGES.ENG;
    }

    /// <summary>
    /// Raised from the CurLanguage setter with the new language, only after it has actually
    /// changed.
    /// </summary>
    public static CDralaviaGenericDelegate<Action<EAVIABLELANGUAGES>> OnLanguageChange 
        = new CDralaviaGenericDelegate<Action<EAVIABLELANGUAGES>>();
    #endregion

    public class CLanguageInfo
    {
        //data
        public bool bEnabled; //! whether this langauge is already translated and ready to be used in game language selection
        public SystemLanguage systemLangCode; //! in case game runs in/on language that has one...
        public string twoLetterCode; //! ISO 639 Code (xx)
        public string threeLetterCode; //! Code used to identify row in translation table

        public CLanguageInfo(SystemLanguage _sysLang, 
            string _twoLetter, 
            string _threeLetter, 
            bool _bEnabled)
        {
            systemLangCode = _sysLang;
            twoLetterCode = _twoLetter;
            threeLetterCode = _threeLetter;
            bEnabled = _bEnabled;
        }

        public override string ToString()
        {
            return systemLangCode + "|" + twoLetterCode + "|" + threeLetterCode;
        }
    }



    private List<CLanguageInfo> m_languages;
    private SystemLanguage m_defaultLanguage;

    /// <summary>
    /// Set only in SetGameLanguage, so twoLetterCode and threeLetterCode need Init or a
    /// SetGameLanguage* call first.
    /// </summary>
    private CLanguageInfo m_curLanguageInfo;
    /// <summary>
    /// Set in Init; the defaultLanguage code properties read it without a null check.
    /// </summary>
    private CLanguageInfo m_defaultLanguageInfo;

    //! Direct way of accessing language tag
    public string twoLetterCode { get { return m_curLanguageInfo.twoLetterCode; } }
    public string threeLetterCode { get { return m_curLanguageInfo.threeLetterCode; } }

    //! Direct way of accessing DEFAULT language tag
    public string defaultLanguageTwoLetterCode { get { return m_defaultLanguageInfo.twoLetterCode; } }
    public string defaultLanguageThreeLetterCode { get { return m_defaultLanguageInfo.threeLetterCode; } }

    //! Has xml been initialized?
    private bool m_InitDone;
    public bool IsInitDone { get { return m_InitDone; } }

    protected override void OnAddManager()
    {
        base.OnAddManager();

        CLanguageManager.s_Instance = this;
    }

    public void Init()
    {
        CDralaviaLocaXmlIO.XmlPath = "Assets/Resources/Data/texts.xml";

        m_defaultLanguageInfo = FindBySystemLanguage(m_defaultLanguage);
        CDralaviaDebug.Assert(m_defaultLanguageInfo != null,
            "CLanguageInfo for default language " + m_defaultLanguage + " not found!");

        // Init counts as done only after a language has been applied.
        ApplySystemLanguage();
        m_InitDone = true;
    }

    public void ApplySystemLanguage()
    {
        SystemLanguage systemLanguage = GetSystemLanguage();
        SetGameLanguageBySystemLanguage(systemLanguage);
    }

    protected override void OnRemoveManager()
    {
        base.OnRemoveManager();

        CLanguageManager.s_Instance = null;
    }

    /// <summary>
    /// A null argument comes from a failed Find* lookup. The fallback looks up m_defaultLanguage
    /// again instead of using m_defaultLanguageInfo, so it works even before Init has stored that
    /// field.
    /// </summary>
    private void SetGameLanguage(CLanguageInfo _language)
    {
        // Error case fallback
        if (_language == null || !_language.bEnabled)
        {
            CDralaviaDebug.LogWarning(
                "Language unknown or not yet enabled for release. Using default language.");

            _language = FindBySystemLanguage(m_defaultLanguage);
            CDralaviaDebug.Assert(_language != null, "Default language not found!");
        }
        else
        {
            CDralaviaDebug.Log("Setting game language to: " + _language.ToString());
        }

        m_curLanguageInfo = _language;
        CDralaviaLocaManager.GetInstance().Language = m_curLanguageInfo.threeLetterCode;
        // The loca manager's fallback language is fixed to "eng", the same language as the default
        // here.
        CDralaviaLocaManager.GetInstance().DefaultLanguage = "eng";
        // Turns the chosen code into the enum; the setter refreshes dependents and raises the
        // event only if the language differs from the previous one.
        CurLanguage = GetLanguageEnum(m_curLanguageInfo.threeLetterCode);
    }

    public void SetGameLanguageBySystemLanguage(SystemLanguage _language)
    {
        CLanguageInfo info = FindBySystemLanguage(_language);
        SetGameLanguage(info);
    }

    public void SetGameLanguageByTwoLetterCode(string _twoLetterCode)
    {
        CLanguageInfo info = FindByTwoLetterCode(_twoLetterCode);
        SetGameLanguage(info);
    }

    public void SetGameLanguageByThreeLetterCode(string _threeLetterCode)
    {
        CLanguageInfo info = FindByThreeLetterCode(_threeLetterCode);
        SetGameLanguage(info);
    }

    /// <summary>
    /// Linear search that returns the first match or null; all three Find* methods compare exactly,
    /// so codes are case-sensitive.
    /// </summary>
    public CLanguageInfo FindBySystemLanguage(SystemLanguage _lang)
    {
        for (int i = 0; i < m_languages.Count; ++i)
        {
            CLanguageInfo info = m_languages[i];
            if (info.systemLangCode == _lang)
            {
                return info;
            }
        }

        return null;
    }

    public CLanguageInfo FindByTwoLetterCode(string _twoLetterCode)
    {
        for (int i = 0; i < m_languages.Count; ++i)
        {
            CLanguageInfo info = m_languages[i];
            if (info.twoLetterCode == _twoLetterCode)
            {
                return info;
            }
        }

        return null;
    }

    public CLanguageInfo FindByThreeLetterCode(string _threeLetterCode)
    {
        for (int i = 0; i < m_languages.Count; ++i)
        {
            CLanguageInfo info = m_languages[i];
            if (info.threeLetterCode == _threeLetterCode)
            {
                return info;
            }
        }

        return null;
    }        

    /// <summary>
    /// Outside the editor the platform language is used, or Unknown if reading it throws;
    /// SetGameLanguage then falls back to English, because Unknown is not registered.
    /// </summary>
    public SystemLanguage GetSystemLanguage()
    {
        SystemLanguage language = SystemLanguage.Unknown;

        if (!CDralaviaAppInfo.IsInEditor())
        {
            try
            {
                language = Application.systemLanguage;
            }
            catch (System.Exception e)
            {
                CDralaviaDebug.LogError(e.Message);
            }
        }
        else
        {
            // In the editor the language comes from the first CDralaviaGameInit found in the
            // scene; if none is found, German is returned.
            CDralaviaGameInit init = GameObject.FindObjectOfType<CDralaviaGameInit>();
            if (init != null)
            {
                switch (init.EditorLanguage)
                {
                case CLanguageManager.EAVIABLELANGUAGES.GER:
                    return SystemLanguage.German;
                case CLanguageManager.EAVIABLELANGUAGES.ENG:
                    return SystemLanguage.English;
                case CLanguageManager.EAVIABLELANGUAGES.FRE:
                    return SystemLanguage.French;
                case CLanguageManager.EAVIABLELANGUAGES.ITA:
                    return SystemLanguage.Italian;
                case CLanguageManager.EAVIABLELANGUAGES.SPA:
                    return SystemLanguage.Spanish;
                case CLanguageManager.EAVIABLELANGUAGES.NLD:
                    return SystemLanguage.Dutch;
                case CLanguageManager.EAVIABLELANGUAGES.SWE:
                    return SystemLanguage.Swedish;
                case CLanguageManager.EAVIABLELANGUAGES.DAN:
                    return SystemLanguage.Danish;
                case CLanguageManager.EAVIABLELANGUAGES.FIN:
                    return SystemLanguage.Finnish;
                case CLanguageManager.EAVIABLELANGUAGES.NNO:
                    return SystemLanguage.Norwegian;
                }
                // An EditorLanguage value not covered by the switch yields Unknown.
                return language;
            }
            return SystemLanguage.German;
        }

        return language;
    }
}
}

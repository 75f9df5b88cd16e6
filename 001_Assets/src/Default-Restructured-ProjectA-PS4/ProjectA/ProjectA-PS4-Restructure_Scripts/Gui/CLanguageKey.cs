/*
 * Sets a UI Text to the entry of letters that matches the current language. This happens on Start
 * and again whenever SetCurLanguageRecursive refreshes every CLanguageKey in the scene.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
public class CLanguageKey : MonoBehaviour
{
    [SerializeField]
    public string[]	letters					= { "", "", "", "", "", "" };

    public static void SetCurLanguageRecursive()
    {
        CLanguageKey[] languageKeys = FindObjectsOfType<CLanguageKey>();
        foreach(CLanguageKey languageKey in languageKeys)
        {
            languageKey.AdjustText();
        }
    }

    public void Start()
    {
        AdjustText();
    }

    public void AdjustText()
    {
        // A Text on this object wins over one in its children.
        Text txt = GetComponent<Text>();
        if(txt == null)
        {
            txt = GetComponentInChildren<Text>();
        }

        if(txt == null)
        {
            return;
        }

        txt.text = FetchLetterForCurrentLanguage();
    }

    public string FetchLetterForLanguage(CLanguageManager.EAVIABLELANGUAGES _lang)
    {
        return letters[CLanguageManager.GetLanguageIdx(_lang)];
    }

    public string FetchLetterForCurrentLanguage()
    {
        return FetchLetterForLanguage(CLanguageManager.CurLanguage);
    }
}
}

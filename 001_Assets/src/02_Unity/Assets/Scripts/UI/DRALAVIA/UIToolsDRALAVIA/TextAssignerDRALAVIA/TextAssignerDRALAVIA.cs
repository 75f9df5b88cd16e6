/*
 * Puts one string into a legacy Text, a TextMeshPro text, or both. The string comes from a
 * localisation id, from text set directly, or from a template with #TOKEN# placeholders. Every
 * path ends in ApplyText(string), which stores the result and writes it to each target that is
 * set. In formatted mode the incoming string is kept as a template, and BuildApplyFormatedText
 * fills it from a copied replacement dictionary whenever either changes. Start fills the targets
 * in the editor as well and subscribes to language changes so localised text is reloaded.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    [ExecuteInEditMode]
    public class TextAssignerDRALAVIA : UIBehaviour
    {
        public int m_AssignerId = 1;

        public TMPro.TMP_Text m_meshText = null;
		public Text m_uiText = null;
        
        
        /// <summary>
        /// A negative id means no localised text; Start then keeps whatever the targets already
        /// show.
        /// </summary>
        [SerializeField] int m_LocaId = -1;
        /// <summary>
        /// When set, text from every source is treated as a template rather than shown as is.
        /// </summary>
        [SerializeField] bool m_IsFormated = false;

        private string m_Text = "";
        private string m_ReplacerFormatTxt = "";
        private Dictionary<string, string> m_Replacer = null;

        protected override void Start()
        {
            base.Start();

            if( m_LocaId >= 0 )
                ApplyText(m_LocaId);
            else
            {
                // The TextMeshPro text wins when both targets are set; it is then written back so
                // both show the same string.
                if(m_meshText != null)
                    m_Text = m_meshText.text;
                else if(m_uiText != null)
                    m_Text = m_uiText.text;
                
                ApplyText(m_Text);
            }
                

			Game.CLanguageManager.OnLanguageChange += OnLanguageChanged;
        }

		protected override void OnDestroy()
        {
			Game.CLanguageManager.OnLanguageChange -= OnLanguageChanged;
		}

		private void OnLanguageChanged(Game.CLanguageManager.EAVIABLELANGUAGES _language)
		{
			// Id 0 is applied in Start but not reloaded here.
			if (LocaId > 0)
				ApplyText(LocaId);
	    }

        public int LocaId
        {
            get
            {
                return m_LocaId;
            }
            set
            {
                if(m_LocaId == value)
                    return;

                // Stores the id even when negative, in which case the shown text stays as it was.
                ApplyText(value);
            }
        }

        public string Text
        {
            get
            {
                return m_Text;
            }
            set
            {
                // Compared with the displayed text, which in formatted mode is the substituted
                // result, not the template.
                if(m_Text == value)
                    return;

                if(m_IsFormated)
                    ApplyFormatedText(value);
                else
                    ApplyText(value);
            }
        }

        public void SetReplaceDictionary(Dictionary<string, string> _replacer)
        {
            if(_replacer == null)
                m_Replacer = null;
            else
            {
                if(m_Replacer == null)
                    m_Replacer = new Dictionary<string, string>();
                else
                    m_Replacer.Clear();

                // Entries are copied, so later edits to the caller's dictionary show only after
                // another call.
                foreach(string key in _replacer.Keys)
                    m_Replacer.Add(key,_replacer[key]);
            }

            if(m_IsFormated)
                BuildApplyFormatedText();
        }

        private void ApplyText(int _locaId)
        {
            m_LocaId = _locaId;

            if(_locaId < 0)
                return;

            if(m_IsFormated)
                ApplyFormatedText(CDralaviaLocaManager.GetInstance().Get(_locaId));
            else
                ApplyText(CDralaviaLocaManager.GetInstance().Get(_locaId));
        }

        private void ApplyFormatedText(string _text)
        {
            if(String.IsNullOrEmpty(_text))
            {
                m_ReplacerFormatTxt = _text;
                ApplyText(null);
            }
            else
            {
                m_ReplacerFormatTxt = _text;
                BuildApplyFormatedText();
            }
        }

        private void BuildApplyFormatedText()
        {
             if(String.IsNullOrEmpty(m_ReplacerFormatTxt))
                ApplyText(null);
            else
            {
                // The capture group keeps each token as its own split element. Example: "Got
                // #COUNT# items" splits into "Got ", "#COUNT#" and " items"; with "#COUNT#" mapped
                // to "3" the result is "Got 3 items". Keys include both hashes, tokens use only
                // capital letters, and \B skips a token directly after a letter, digit or
                // underscore.
                String pattern = @"\B(\#[A-Z]*\#)";
                String[] txtsParts = Regex.Split(m_ReplacerFormatTxt, pattern);

                if(txtsParts.Length == 0)
                {
                    ApplyText(m_ReplacerFormatTxt);
                    return;
                }

                string newText = "";
                int runIndex = 1;
                foreach(string txtsPart in txtsParts)
                {
                    if(txtsPart.StartsWith("#") && txtsPart.EndsWith("#"))
                    {
                        // A missing dictionary or key shows "-" in place of the token.
                        if(m_Replacer == null)
                            newText += "-";
                        else if(m_Replacer.ContainsKey(txtsPart))
                            newText += m_Replacer[txtsPart];
                        else
                            newText += "-";
                        
                        ++runIndex;
                    }
                    else
                        newText += txtsPart;
                }

                ApplyText(newText);
            }
        }

        private void ApplyText(String _text)
        {
            // Null and empty both become an empty string, so m_Text is never null.
            if(!String.IsNullOrEmpty(_text))
            {
                m_Text = _text;
            }
            else
                m_Text = "";
            
            if(m_uiText != null)
                m_uiText.text = m_Text;

            if(m_meshText != null)
                m_meshText.text = m_Text;
        }

        public void SetLinkedObjectActive(Boolean _bActive)
        {
            if(m_uiText != null)
				m_uiText.gameObject.SetActive(_bActive);

			if(m_meshText != null)
                m_meshText.gameObject.SetActive(_bActive);
        }
    }
}

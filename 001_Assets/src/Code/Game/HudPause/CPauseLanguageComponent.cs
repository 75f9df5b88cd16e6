/*
 * Pause options page for game language and subtitles. On activation it focuses the button of the
 * current language and shows the subtitle state. Each language button sets the game language
 * through a UnityEngine.SystemLanguage value, then stores the resulting
 * CLanguageManager.CurLanguage in the current save slot's overview and plays the confirm sound.
 * The subtitle button and the toggle input flip the subtitle flag and mark the slot dirty.
 */
namespace Game.HudPause
{
    public class CPauseLanguageComponent : CPauseBaseComponent
    {
        private UnityEngine.UI.ButtonDralaviaMarkedHelper m_SubtitleMarkedHelper = null;

        protected override void OnInitGuiElements()
        {
            base.OnInitGuiElements();

            // The subtitle button's marked state shows whether subtitles are on.
            m_SubtitleMarkedHelper = FindElement<UnityEngine.UI.ButtonDralaviaMarkedHelper>("btn_Subtitle", true);
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            
            // The default label sits on the ENG case, so any language without a case of its own
            // focuses btn_English.
            switch (CLanguageManager.CurLanguage)
            {
                case CLanguageManager.EAVIABLELANGUAGES.GER:
                    // Each button name here matches an identifier handled in OnUGuiButtonReleased.
                    SetupFirstSelected("btn_German", true);
                    break;

                default:
                case CLanguageManager.EAVIABLELANGUAGES.ENG:
                    SetupFirstSelected("btn_English", true);
                    break;

                case CLanguageManager.EAVIABLELANGUAGES.FRE:
                    // btn_France pairs with SystemLanguage.French in the button handler.
                    SetupFirstSelected("btn_France", true);
                    break;

                case CLanguageManager.EAVIABLELANGUAGES.ITA:
                    SetupFirstSelected("btn_Italian", true);
                    break;

                case CLanguageManager.EAVIABLELANGUAGES.SPA:
                    SetupFirstSelected("btn_Espanol", true);
                    break;

                case CLanguageManager.EAVIABLELANGUAGES.NLD:
                    SetupFirstSelected("btn_Dutch", true);
                    break;

                case CLanguageManager.EAVIABLELANGUAGES.SWE:
                    SetupFirstSelected("btn_Swedish", true);
                    break;
                case CLanguageManager.EAVIABLELANGUAGES.DAN:
                    SetupFirstSelected("btn_Danish", true);
                    break;
                case CLanguageManager.EAVIABLELANGUAGES.FIN:
                    SetupFirstSelected("btn_Finnish", true);
                    break;
                case CLanguageManager.EAVIABLELANGUAGES.NNO:
                    // NNO focuses btn_Norwegian, which sets SystemLanguage.Norwegian.
                    SetupFirstSelected("btn_Norwegian", true);
                    break;
            }
            
            UpdateSubtitleState();
        }

        protected override void OnDeactivate()
        {
            base.OnDeactivate();

            // The slot is marked dirty on every close, whether or not anything changed; the
            // language branches set no Dirty flag themselves.
            if (CSaveDataManager.Instance != null) { CSaveDataManager.Instance.GetCurrentSlot().Dirty = true; }
        }

        public override void OnUGuiButtonReleased(UnityEngine.UI.Selectable _Button, string _EventIdentifier)
        {
            base.OnUGuiButtonReleased(_Button, _EventIdentifier);
            
            // Identifiers are compared as plain strings, and at most one language branch runs per
            // release.
            if (_EventIdentifier == "btn_German")
            {
                // The language is set from a system language value rather than directly from the
                // enum.
                CLanguageManager.Instance.SetGameLanguageBySystemLanguage(UnityEngine.SystemLanguage.German);
                // The stored value is read back from CurLanguage after the set, so the slot keeps
                // whatever the manager mapped the system language to.
                CSaveDataManager.Instance.GetCurrentSlot().GetOverview().SetLanguage(CLanguageManager.CurLanguage);
                Game.Sound.CSoundManager.PlayButtonConfirm();
            }

            else if (_EventIdentifier == "btn_English")
            {
                // English is also the focus fallback in OnActivate.
                CLanguageManager.Instance.SetGameLanguageBySystemLanguage(UnityEngine.SystemLanguage.English);
                CSaveDataManager.Instance.GetCurrentSlot().GetOverview().SetLanguage(CLanguageManager.CurLanguage);
                Game.Sound.CSoundManager.PlayButtonConfirm();
            }

            else if (_EventIdentifier == "btn_France")
            {
                CLanguageManager.Instance.SetGameLanguageBySystemLanguage(UnityEngine.SystemLanguage.French);
                CSaveDataManager.Instance.GetCurrentSlot().GetOverview().SetLanguage(CLanguageManager.CurLanguage);
                Game.Sound.CSoundManager.PlayButtonConfirm();
            }

            else if (_EventIdentifier == "btn_Italian")
            {
                CLanguageManager.Instance.SetGameLanguageBySystemLanguage(UnityEngine.SystemLanguage.Italian);
                CSaveDataManager.Instance.GetCurrentSlot().GetOverview().SetLanguage(CLanguageManager.CurLanguage);
                Game.Sound.CSoundManager.PlayButtonConfirm();
            }

            else if (_EventIdentifier == "btn_Espanol")
            {
                CLanguageManager.Instance.SetGameLanguageBySystemLanguage(UnityEngine.SystemLanguage.Spanish);
                CSaveDataManager.Instance.GetCurrentSlot().GetOverview().SetLanguage(CLanguageManager.CurLanguage);
                Game.Sound.CSoundManager.PlayButtonConfirm();
            }

            else if (_EventIdentifier == "btn_Dutch")
            {
                CLanguageManager.Instance.SetGameLanguageBySystemLanguage(UnityEngine.SystemLanguage.Dutch);
                CSaveDataManager.Instance.GetCurrentSlot().GetOverview().SetLanguage(CLanguageManager.CurLanguage);
                Game.Sound.CSoundManager.PlayButtonConfirm();
            }

            else if (_EventIdentifier == "btn_Swedish")
            {
                CLanguageManager.Instance.SetGameLanguageBySystemLanguage(UnityEngine.SystemLanguage.Swedish);
                CSaveDataManager.Instance.GetCurrentSlot().GetOverview().SetLanguage(CLanguageManager.CurLanguage);
                Game.Sound.CSoundManager.PlayButtonConfirm();
            }

            else if (_EventIdentifier == "btn_Danish")
            {
                CLanguageManager.Instance.SetGameLanguageBySystemLanguage(UnityEngine.SystemLanguage.Danish);
                CSaveDataManager.Instance.GetCurrentSlot().GetOverview().SetLanguage(CLanguageManager.CurLanguage);
                Game.Sound.CSoundManager.PlayButtonConfirm();
            }

            else if (_EventIdentifier == "btn_Finnish")
            {
                CLanguageManager.Instance.SetGameLanguageBySystemLanguage(UnityEngine.SystemLanguage.Finnish);
                CSaveDataManager.Instance.GetCurrentSlot().GetOverview().SetLanguage(CLanguageManager.CurLanguage);
                Game.Sound.CSoundManager.PlayButtonConfirm();
            }

            else if (_EventIdentifier == "btn_Norwegian")
            {
                CLanguageManager.Instance.SetGameLanguageBySystemLanguage(UnityEngine.SystemLanguage.Norwegian);
                CSaveDataManager.Instance.GetCurrentSlot().GetOverview().SetLanguage(CLanguageManager.CurLanguage);
                Game.Sound.CSoundManager.PlayButtonConfirm();
            }

            // This check is separate from the identifier chain: it compares the button object, not
            // its identifier.
            if (_Button != null && _Button == m_SubtitleMarkedHelper.MainButton)
            {

                // Flipping the flag plus Dirty lets a later save pick up the change.
                CSaveDataManager.Instance.GetCurrentSlot().GetOverview().ToggleSubtitleEnabled();
                CSaveDataManager.Instance.GetCurrentSlot().Dirty = true;

                UpdateSubtitleState();
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            // Every update in which the toggle input reports true flips subtitles once. This has
            // the same effect as pressing the subtitle button.
            if (Game.Input.InputHandler.PlayerInput.Gui_Toggle())
            {
                CSaveDataManager.Instance.GetCurrentSlot().GetOverview().ToggleSubtitleEnabled();
                CSaveDataManager.Instance.GetCurrentSlot().Dirty = true;

                UpdateSubtitleState();
            }
        }

        
        private void UpdateSubtitleState()
        {
            // Marked is read from the saved overview, so it stays in step with the flag after each
            // toggle.
            m_SubtitleMarkedHelper.Marked = CSaveDataManager.Instance.GetCurrentSlot().GetOverview().IsSubtitleEnabled;
        }
    }
}

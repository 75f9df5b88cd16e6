/*
 * Keeps the pause menu's music, effect and speech sliders in step with the saved sound settings.
 * On activation the sliders are loaded from CSaveDataManager. After that, every slider change goes
 * to ApplyValuesToSaveDataManager, which writes all three values back and applies them only when
 * one has moved noticeably. A countdown that OnUpdate decrements blocks write-back for the first
 * frames after activation or deactivation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.HudPause
{
    public class CPauseSoundComponent : CPauseBaseComponent
    {
        /// <summary>
        /// Number of OnUpdate calls during which slider changes are not written back. While it is
        /// above zero, the onValueChanged events raised by loading saved values into the sliders
        /// cannot save those same values again.
        /// </summary>
        private int m_iIgnoreChangesFor = 5;

        private SliderDRALAVIA m_SldMusic;
        private SliderDRALAVIA m_SldEffect;
        private SliderDRALAVIA m_SldSpeech;

        protected override void OnInitGuiElements()
        {
            base.OnInitGuiElements();

            m_SldMusic = this.FindElement<SliderDRALAVIA>("sld_Music");            
            m_SldMusic.onValueChanged.AddListener((a) => OnSliderValueChanged());

            m_SldEffect = this.FindElement<SliderDRALAVIA>("sld_Sound");
            m_SldEffect.onValueChanged.AddListener((a) => OnSliderValueChanged());

            m_SldSpeech = this.FindElement<SliderDRALAVIA>("sdl_Language");
            m_SldSpeech.onValueChanged.AddListener((a) => OnSliderValueChanged());
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            // Reset before loading the sliders, because assigning a slider value raises
            // onValueChanged.
            m_iIgnoreChangesFor = 5;
            InitValuesFromSaveDataManager();
            SetupFirstSelected("sld_Music");
        }

        protected override void OnDeactivate()
        {
            // Reset before the base call, so slider changes raised from here on are ignored until
            // five more updates pass.
            m_iIgnoreChangesFor = 5;
            base.OnDeactivate();

            if (CSaveDataManager.Instance != null)
            {
                CSaveDataManager.Instance.NotifySoundMenuClosed();
            }
        }

        public override void OnUGuiButtonReleased(Selectable _Button, string _EventIdentifier)
        {
            base.OnUGuiButtonReleased(_Button, _EventIdentifier);
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            if (m_iIgnoreChangesFor > 0)
            {
                --m_iIgnoreChangesFor;
            }
        }

        private void InitValuesFromSaveDataManager()
        {
            m_SldMusic.value = CSaveDataManager.Instance.BaseSoundSettings.Music;
            m_SldEffect.value = CSaveDataManager.Instance.BaseSoundSettings.Effect;
            m_SldSpeech.value = CSaveDataManager.Instance.BaseSoundSettings.Speech;
        }

        private void ApplyValuesToSaveDataManager()
        {
            if (m_iIgnoreChangesFor > 0)
            {
                return;
            }

            bool bValuesAppliedToCore = false;

            // Tolerance is 0.025 per channel. With saved music at 0.5, a slider at 0.52 changes
            // nothing, while 0.53 writes all three values and applies them.
            if (Mathf.Abs(CSaveDataManager.Instance.BaseSoundSettings.Music - m_SldMusic.value) > 0.025f ||
                Mathf.Abs(CSaveDataManager.Instance.BaseSoundSettings.Effect - m_SldEffect.value) > 0.025f ||
                Mathf.Abs(CSaveDataManager.Instance.BaseSoundSettings.Speech - m_SldSpeech.value) > 0.025f)
            {
                bValuesAppliedToCore = true;
            }

            if (bValuesAppliedToCore)
            {
                CSaveDataManager.Instance.BaseSoundSettings.Music = m_SldMusic.value;
                CSaveDataManager.Instance.BaseSoundSettings.Effect = m_SldEffect.value;
                CSaveDataManager.Instance.BaseSoundSettings.Speech = m_SldSpeech.value;
                CSaveDataManager.Instance.BaseSoundSettings.ApplyToCore();

                // Plays audible feedback only when the settings really changed.
                Game.Sound.CSoundManager.PlayHover(true);
            }
        }

        void OnSliderValueChanged()
        {
            ApplyValuesToSaveDataManager();
        }
    }
}

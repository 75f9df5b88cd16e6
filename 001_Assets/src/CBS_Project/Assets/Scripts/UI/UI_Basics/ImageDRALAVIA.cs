/*
 * Extends the UI Image with an indexed sprite list and picks the shown sprite either directly by
 * index or by matching the current language, platform and input type against SwitchingOptions
 * entries. Awake shows InitialImageId and subscribes to language changes. OnEnable, language
 * changes and, with SwitchingOptionsAutoUpdate on, each Update re-run the matching, which is
 * skipped while the fetched values equal the last ones applied. Pointer handlers tint the image
 * with configured colors and fire an inspector-assigned click event, gated by serialized flags and
 * a runtime enable switch.
 */
using Game;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// <summary>
    /// creates special functions for image
    /// </summary>
    [ExecuteInEditMode]
    public class ImageDRALAVIA : Image, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
    {
        [System.Serializable]
        public class ImageClickEvent : UnityEvent { }

        /// <summary>
        /// List of all possible images
        /// </summary>
        [SerializeField]
        public List<Sprite> Sprites = new List<Sprite>();

        /// <summary>
        /// sets the image to switch to when Awake is called, if it is possible
        /// </summary>
        public int InitialImageId;

        /// <summary>
        /// If true, the Object automatically update it state dependent on switchingOptions when you are not in Editor mode. Use this, if the animations or visibility need to be updated, when the player changes language or input type.
        /// </summary>
        public bool SwitchingOptionsAutoUpdate = false;
        /// <summary>
        /// List with Switching Options for the different modes.
        /// </summary>
        public List<SwitchingOptionsDRALAVIA> SwitchingOptions = new List<SwitchingOptionsDRALAVIA>();

        /// <summary>
        /// These hold the last language, platform and input applied by UpdateSwitchingOptions. The
        /// fetch methods never return None, so starting at None makes the first call always
        /// evaluate the options.
        /// </summary>
        private SwitchingOptionsDRALAVIALanguage CurrentLanguage = SwitchingOptionsDRALAVIALanguage.None;
        private SwitchingOptionsDRALAVIAPlatform CurrentPlatform = SwitchingOptionsDRALAVIAPlatform.None;
        private SwitchingOptionsDRALAVIAInputType CurrentInput = SwitchingOptionsDRALAVIAInputType.None;

        [SerializeField]
        private bool UsePointerClickAction = false;
        [SerializeField]
        private bool UsePointerColors = false;

        /// <summary>
        /// This runtime switch is not serialized and is toggled by SetPointerClickActionEnabled.
        /// While it is false, the click event is suppressed and pointer colors use
        /// PointerColorDisabled.
        /// </summary>
        private bool PointerClickActionEnabled = true;

        [SerializeField]
        private ImageClickEvent OnImageClick = new ImageClickEvent();

        [SerializeField]
        private Color PointerColorNormal = Color.white;
        [SerializeField]
        private Color PointerColorOver = Color.white;
        [SerializeField]
        private Color PointerColorDisabled = Color.white;


        protected override void Awake()
        {
            base.Awake();

            SwitchImage(InitialImageId);

            // This is a static event subscription, and OnDestroy removes it again.
            CLanguageManager.OnLanguageChange += OnLanguageChanged;
        }

        private void OnDestroy()
        {
            CLanguageManager.OnLanguageChange -= OnLanguageChanged;
        }

        void OnLanguageChanged(CLanguageManager.EAVIABLELANGUAGES _language)
        {
            UpdateSwitchingOptions();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            UpdateSwitchingOptions();
        }

        #region Getter

        /// <summary>
        /// Returns the index of the first entry equal to the displayed sprite, so the lowest index
        /// wins among duplicates. Returns -1 when the list is empty or the sprite is not in it.
        /// </summary>
        public int GetCurrentImageId()
        {
            if (Sprites == null || Sprites.Count == 0)
            {
                return -1;
            }

            for (int i = 0; i < Sprites.Count; i++)
            {
                if (Sprites[i] == sprite)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Checks if there is a sprite with this ID defined.
        /// </summary>
        /// <param name="_id">Id to check</param>
        /// <returns>true if sprite is valid</returns>
        public bool IsImageDefined(int _id)
        {
            if (Sprites == null || Sprites.Count <= 0)
            {
                return false;
            }

            if (_id >= Sprites.Count)
            {
                return false;
            }

            if (Sprites[_id] == null)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Image Switching

        public void SwitchImage(int _id)
        {
            // InitialImageId is stored before validation, so it keeps the requested id even when
            // the switch is rejected. For example, SwitchImage(5) with three sprites logs a
            // warning yet leaves InitialImageId at 5.
            InitialImageId = _id;

            if (Sprites == null || Sprites.Count <= 0)
            {
                CDralaviaDebug.LogWarning("ImageDRALAVIA has no Sprites List Definition: " + name);
                return;
            }

            if (_id >= Sprites.Count)
            {
                CDralaviaDebug.LogWarning("ImageDRALAVIA id exceeds defined count in: " + name);
                return;
            }

            // A negative id leaves the current sprite unchanged without a warning.
            if (_id < 0)
            {
                return;
            }

            if (sprite != Sprites[_id])
            {
                sprite = Sprites[_id];
            }
        }

        /// <summary>
        /// switches the image to a random tipimage
        /// </summary>
        public int RandomizeTipImage()
        {
            if (Sprites == null)
            {
                return -1;
            }

            if (Sprites.Count == 0)
            {
                return -1;
            }

            // Unity's integer Random.Range excludes the upper bound, so with 4 sprites the result
            // is 0 to 3, always a valid index for SwitchImage.
            int random = Random.Range(0, Sprites.Count);

            SwitchImage(random);

            return random;
        }

        /// <summary>
        /// If is has SwitchingOption, the Image will update itself with the currect Options.
        /// </summary>
        public void UpdateSwitchingOptions()
        {
            if (SwitchingOptions.Count > 0)
            {
                UpdateSwitchingOptions(SwitchingOptionsDRALAVIA.FetchLanguage(), SwitchingOptionsDRALAVIA.FetchPlatform(), SwitchingOptionsDRALAVIA.FetchInputType());
            }
        }


        void UpdateSwitchingOptions(SwitchingOptionsDRALAVIALanguage _language, SwitchingOptionsDRALAVIAPlatform _platform, SwitchingOptionsDRALAVIAInputType _input)
        {
            if (SwitchingOptions.Count <= 0)
            {
                return;
            }

            if (_language == CurrentLanguage && _platform == CurrentPlatform && _input == CurrentInput)
            {
                return;
            }

            int _id = -1;

            // An entry matches when its id indexes Sprites and each of its three flag fields
            // shares at least one bit with the current value. Each match overwrites _id, so the
            // last match in list order wins. For example, entries {id 0, All} and {id 2, German}
            // give 2 under German and 0 under English.
            foreach (SwitchingOptionsDRALAVIA _so in SwitchingOptions)
            {
                if (_so.id >= 0 && _so.id < Sprites.Count && (_so.language & _language) != 0 && (_so.platform & _platform) != 0 && (_so.input & _input) != 0)
                {
                    _id = _so.id;
                }
            }

            // With no match the sprite stays as it is, but the values are still recorded below, so
            // the list is not searched again until one of them changes.
            if (_id >= 0)
            {
                SwitchImage(_id);
            }

            CurrentLanguage = _language;
            CurrentPlatform = _platform;
            CurrentInput = _input;
        }



        #endregion


        public virtual void Update()
        {
            if (!SwitchingOptionsAutoUpdate || SwitchingOptions.Count <= 0)
            {
                return;
            }
            UpdateSwitchingOptions();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (UsePointerColors)
            {
                if (PointerClickActionEnabled)
                {
                    color = PointerColorOver;
                }
                else
                {
                    color = PointerColorDisabled;
                }
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (UsePointerColors)
            {
                if (PointerClickActionEnabled)
                {
                    color = PointerColorNormal;
                }
                else
                {
                    color = PointerColorDisabled;
                }
            }
        }

        /// <summary>
        /// Pressing uses the over color, and the click event fires on pointer down rather than on
        /// release, only when UsePointerClickAction and PointerClickActionEnabled are both true.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            if (UsePointerColors)
            {
                if (PointerClickActionEnabled)
                {
                    color = PointerColorOver;
                }
                else
                {
                    color = PointerColorDisabled;
                }
            }

            if (UsePointerClickAction && OnImageClick != null && PointerClickActionEnabled)
            {
                OnImageClick.Invoke();
            }
        }

        public void SetPointerClickActionEnabled(bool _bEnabled)
        {
            if (PointerClickActionEnabled == _bEnabled)
            {
                return;
            }

            PointerClickActionEnabled = _bEnabled;

            // The new state's color is applied at once without checking whether the pointer is
            // over the image, so enabling shows the normal color even while hovered.
            if (UsePointerColors)
            {
                if (PointerClickActionEnabled)
                {
                    color = PointerColorNormal;
                }
                else
                {
                    color = PointerColorDisabled;
                }
            }
        }

    }
}

using UnityEngine;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// <summary>
    /// Script for GameObject that contains multiple graphical options, which can be switched between. E.g.
    /// Different texts depending on language or input type (controller or mouse).
    /// </summary>
    [ExecuteInEditMode]
    public class ObjectDRALAVIA : MonoBehaviour
    {
        /// <summary>
        /// List of all GameObjects that form different switching options. 
        /// In most cases every GameObject has one distinct Switching Options, but it is possible to give multiple incomplete options able to work together, and 
        /// a General Fall Back option.
        /// </summary>
        [SerializeField]
        public List<GameObject> Objects = new List<GameObject>();

        /// <summary>
        /// Set this GameObject as active at Awake as well, regardless if it has the required Switching Option or not.
        /// </summary>
        public GameObject InitialObject;

        /// <summary>
        /// If true, the Object automatically update it state dependent on switchingOptions when you are not in Editor mode. Use this, if the animations or visibility need to be updated, when the player changes language or input type.
        /// </summary>
        public bool SwitchingOptionsAutoUpdate = false;
        /// <summary>
        /// List with Switching Options for the different modes.
        /// </summary>
        public List<SwitchingOptionsDRALAVIA> SwitchingOptions = new List<SwitchingOptionsDRALAVIA>();

        /// <summary>
        /// Starting from None forces the first evaluation. OnDisable resets these values so that
        /// re-enabling applies the options again.
        /// </summary>
        SwitchingOptionsDRALAVIALanguage CurrentLanguage = SwitchingOptionsDRALAVIALanguage.None;
        SwitchingOptionsDRALAVIAPlatform CurrentPlatform = SwitchingOptionsDRALAVIAPlatform.None;
        SwitchingOptionsDRALAVIAInputType CurrentInput = SwitchingOptionsDRALAVIAInputType.None;

		/// <summary>
		/// Assigns the mainButton at Awake to the first Button Component found in any of the Objects.
		/// </summary>
		public Button mainButton { get; protected set; }

		/// <summary>
		/// The first non-null entry that has a Button becomes mainButton. It stays null if no entry
		/// has one.
		/// </summary>
		private void Awake()
		{
			if (Objects != null)
			{
				for (int i = 0; i < Objects.Count; i++)
				{
					if (Objects[i] == null)
						continue;
					Button b = Objects[i].GetComponent<Button>();
					if (b != null)
					{
						mainButton = b;
						break;
					}
				}
			}

            // Subscribed from Awake to OnDestroy, so inactive objects still receive language
            // changes.
            Game.CLanguageManager.OnLanguageChange += OnLanguageChanged;
        }

        private void OnDestroy()
        {
            Game.CLanguageManager.OnLanguageChange -= OnLanguageChanged;
        }

        void OnLanguageChanged(Game.CLanguageManager.EAVIABLELANGUAGES _language)
        {
            UpdateSwitchingOptions();
        }

        protected virtual void OnEnable()
        {
            // When switching options exist, they choose the visible object, so an InitialObject
            // set in the inspector is dropped on enable.
            if (InitialObject != null && SwitchingOptions.Count > 0)
            {
                InitialObject = null;
            }

            UpdateSwitchingOptions();
        }

        protected virtual void OnDisable()
        {
            // Forgets the last applied combination, so the next enable re-evaluates even if
            // nothing changed while disabled.
            CurrentLanguage = SwitchingOptionsDRALAVIALanguage.None;
            CurrentPlatform = SwitchingOptionsDRALAVIAPlatform.None;
            CurrentInput = SwitchingOptionsDRALAVIAInputType.None;
        }

        /// <summary>
        /// returns if the current gameObject is active, uses internally gameObject.activeSelf
        /// </summary>
        public new bool activeSelf
        {
            get
            {
                return gameObject.activeSelf;
            }
        }

        /// <summary>
        /// sets the gameObject active or inactive and resets the current options when it gets inactive
        /// </summary>
        public void SetActive(bool _bActive)
        {
            gameObject.SetActive(_bActive);

            if (!_bActive)
            { // if this is called in the same frame as the gameobject was inactive, we need OnDisable
                // activeInHierarchy is always false after SetActive(false), so the reset always
                // runs here. Running it after Unity's own OnDisable only resets the same fields
                // again.
                if (!gameObject.activeInHierarchy)
                {
                    OnDisable();
                }
            }
        }


        #region Getter

        /// <summary>
        /// Returns the Id of the currentObject
        /// </summary>
        public int GetCurrentObjectId()
        {
            if (Objects == null || Objects.Count == 0)
            {
                return -1;
            }

            // InitialObject also serves as the current object. The result is -1 if it is null or
            // not in the list.
            for (int i = 0; i < Objects.Count; i++)
            {
                if (Objects[i] == InitialObject)
                {
                    return i;
                }
            }

            return -1;
        }

        #endregion

        #region GameObject Switching

        /// <summary>
        /// Activates the GameObject with the given Id, and deactivates all others.
        /// </summary>
        public void SwitchObject(int _id)
        {
            if (Objects == null || Objects.Count <= 0)
            {
                CDralaviaDebug.LogWarning("ObjectDRALAVIA has no Objects List Definition: " + name);
                return;
            }

            if (_id >= Objects.Count)
            {
                CDralaviaDebug.LogWarning("ObjectDRALAVIA id exceeds defined count in: " + name);
                return;
            }

            // A negative id always goes through and hides every object, e.g. -1 leaves none active
            // and clears InitialObject. The current id is skipped, so children toggled by hand are
            // not corrected.
            if (GetCurrentObjectId() != _id || _id < 0)
            {
                for (int i = 0; i < Objects.Count; i++)
                {
                    if (Objects[i] == null)
                        continue;
                    // Leaves at most the object at _id active. Null entries are skipped.
                    Objects[i].SetActive(i == _id);
                }

                if (_id < 0)
                {
                    InitialObject = null;
                }
                else
                {
                    InitialObject = Objects[_id];
                }
            }
        }

        /// <summary>
        /// Update all child elements to the changed options. May create little garbage.
        /// Will always call if options are empty to ensure activeness of children without actively calling SwitchObject on the ObjectDRALAVIA.
        /// </summary>
        public void UpdateSwitchingOptions()
        {
            UpdateSwitchingOptions(SwitchingOptionsDRALAVIA.FetchLanguage(), SwitchingOptionsDRALAVIA.FetchPlatform(), SwitchingOptionsDRALAVIA.FetchInputType());
        }

        void UpdateSwitchingOptions(SwitchingOptionsDRALAVIALanguage _language, SwitchingOptionsDRALAVIAPlatform _platform, SwitchingOptionsDRALAVIAInputType _input)
        {
            // With no options, hiding everything and re-showing the current object makes sure only
            // that child is active. If there is no current object, everything stays hidden.
            if (SwitchingOptions.Count <= 0)
            {
                // we have to re-set the current visible object, because this may be a reload of the language lib page.
                int currentObjid = GetCurrentObjectId();
                SwitchObject(-1);
                if (currentObjid >= 0)
                    SwitchObject(currentObjid);
                return;
            }

            // Skipped when the combination is unchanged since the last evaluation.
            if (_language == CurrentLanguage && _platform == CurrentPlatform && _input == CurrentInput)
            {
                return;
            }

            int id = -1;

            foreach (SwitchingOptionsDRALAVIA _so in SwitchingOptions)
            {
                // Same matching as ImageDRALAVIA: each category needs a shared bit, ids outside
                // the list are ignored, and the last match wins.
                if (_so.id >= 0 && _so.id < Objects.Count && (_so.language & _language) != 0 && (_so.platform & _platform) != 0 && (_so.input & _input) != 0)
                {
                    id = _so.id;
                }
            }

            // With no match the id stays -1, and SwitchObject(-1) hides every object.
            SwitchObject(id);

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

        /// <summary>
        /// Acts on every entry, not just the active one.
        /// </summary>
        public void SetButtonOrInfoInteractable(bool _bInteractable)
        {
            foreach (GameObject go in Objects)
            {
                if (go == null)
                    continue;
                Button button = go.GetComponent<Button>();
                if (button != null)
                {
                    if (button.interactable != _bInteractable)
                    {
                        button.interactable = _bInteractable;
                    }
                }

                VirtualStateTransition state = go.GetComponent<VirtualStateTransition>();
                if (state != null)
                {
                    // Interactable maps to Normal and non-interactable to Disabled.
                    state.State = (_bInteractable ? ETransitionDRALAVIAState.Normal : ETransitionDRALAVIAState.Disabled);
                }
            }
        }
    }
}

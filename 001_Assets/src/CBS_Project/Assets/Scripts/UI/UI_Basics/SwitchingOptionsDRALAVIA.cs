using System;
using Game;
using Game.Input;
using Rewired;

namespace UnityEngine.UI
{
    /// <summary>
    /// Data holder class for all the switching options defined for an Object or a Image.
    /// </summary>
    [Serializable]
    public class SwitchingOptionsDRALAVIA
    {
        /// <summary>
        /// Test language for debugging
        /// </summary>
        [NonSerialized]
        public static SwitchingOptionsDRALAVIALanguage testLanguage = SwitchingOptionsDRALAVIALanguage.German;

        /// <summary>
        /// Test platform for debugging
        /// </summary>
        [NonSerialized]
        public static SwitchingOptionsDRALAVIAPlatform testPlatform = SwitchingOptionsDRALAVIAPlatform.Pc;

        /// <summary>
        /// Test input for debugging
        /// </summary>
        [NonSerialized]
        public static SwitchingOptionsDRALAVIAInputType testInput = SwitchingOptionsDRALAVIAInputType.Keyboard;


        /// <summary>
        /// Flag which determine if this transition is fully initialized. Otherwise the user should be asked to fill some data with defaults.
        /// </summary>
        public bool initialized = true;

        /// <summary>
        /// Defines which languages should show the assigned switch.
        /// </summary>
        public SwitchingOptionsDRALAVIALanguage language = SwitchingOptionsDRALAVIALanguage.All;

        /// <summary>
        /// Defines which platforms should show the assigned switch.
        /// </summary>
        public SwitchingOptionsDRALAVIAPlatform platform = SwitchingOptionsDRALAVIAPlatform.All;

        /// <summary>
        /// Defines which input types should show the assigned switch.
        /// </summary>
        public SwitchingOptionsDRALAVIAInputType input = SwitchingOptionsDRALAVIAInputType.All;

        /// <summary>
        /// Id of the image or gameobject that should be displayed using this switching option.
        /// Ignored if the defined SWitchingOptionsDRALAVIA is created at the main Object, because this defines a fallback
        /// </summary>
        public int id = -1;


        /// <summary>
        /// Maps the language manager's language to a flag. Any language not listed falls back to
        /// English.
        /// </summary>
        public static SwitchingOptionsDRALAVIALanguage FetchLanguage()
        {
            switch (CLanguageManager.CurLanguage)
            {
                case CLanguageManager.EAVIABLELANGUAGES.ENG:
                    return SwitchingOptionsDRALAVIALanguage.English;
                case CLanguageManager.EAVIABLELANGUAGES.GER:
                    return SwitchingOptionsDRALAVIALanguage.German;
                case CLanguageManager.EAVIABLELANGUAGES.FRE:
                    return SwitchingOptionsDRALAVIALanguage.French;
                case CLanguageManager.EAVIABLELANGUAGES.ITA:
                    return SwitchingOptionsDRALAVIALanguage.Italian;
                case CLanguageManager.EAVIABLELANGUAGES.SPA:
                    return SwitchingOptionsDRALAVIALanguage.Spanish;
                case CLanguageManager.EAVIABLELANGUAGES.NLD:
                    return SwitchingOptionsDRALAVIALanguage.Dutch;
                default:
                    return SwitchingOptionsDRALAVIALanguage.English;
            }
        }
        /// <summary>
        /// Always Pc, so an option only matches if its platform mask includes the Pc bit.
        /// </summary>
        public static SwitchingOptionsDRALAVIAPlatform FetchPlatform()
        {
            return SwitchingOptionsDRALAVIAPlatform.Pc;
        }
        public static SwitchingOptionsDRALAVIAInputType FetchInputType()
        {
            // Until Rewired is ready, input is treated as keyboard.
            if (!ReInput.isReady)
            {
                return SwitchingOptionsDRALAVIAInputType.Keyboard;
            }
            // Joystick only when one is attached and the last input came from it. A plugged-in
            // joystick with mouse input last still gives Keyboard.
            if (InputHandler.PlayerInput.IsJoystickAttached() && InputHandler.PlayerInput.LastInputWasJoystick())
            {
                return SwitchingOptionsDRALAVIAInputType.Joystick;
            }
            return SwitchingOptionsDRALAVIAInputType.Keyboard;
        }
    }
}

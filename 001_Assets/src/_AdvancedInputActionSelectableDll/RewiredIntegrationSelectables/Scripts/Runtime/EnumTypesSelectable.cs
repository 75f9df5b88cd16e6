using System;

namespace UnityEngine.UI
{
    /// <summary>
    /// Bitmask to distinguish different target platforms. This is to select image sets to be switch in.
    /// </summary>
    [Flags]
    public enum SwitchingOptionsDRALAVIAPlatform
    {
        None = 0, // No platform switching option
        Pc = 1 << 0, // PC switching option
        Steam = 1 << 1, // Steam switching option
        Ps4 = 1 << 2, // PS4 switching option
        Switch = 1 << 3, // Switch switching option
        /// <summary>
        /// 1 &lt;&lt; 4 (16) has no member, so XboxOne is 32. Stored masks rely on these exact bit
        /// values.
        /// </summary>
        XboxOne = 1 << 5, // Xbox One switching option
        /// <summary>
        /// -1 sets every bit, including 16 and bits with no member, so (All &amp; flag) != 0 holds
        /// for every named flag.
        /// </summary>
        All = -1 // All platform switching options
    }

    /// <summary>
    /// Bitmask to distinguish different target languages. This is to select image sets to be switch in.
    /// </summary>
    [Flags]
    public enum SwitchingOptionsDRALAVIALanguage
    {
        /// <summary>
        /// Implicitly 0, the same value as an empty mask.
        /// </summary>
        None, // No language switching option
        English = 1 << 0,
        German = 1 << 1,
        French = 1 << 2,
        Italian = 1 << 3,
        Spanish = 1 << 4,
        Dutch = 1 << 5,
        Swedish = 1 << 6,
        Danish = 1 << 7,
        Finnish = 1 << 8,
        Norwegian = 1 << 9,
        All = -1 // All language switching options
    }

    /// <summary>
    /// Bitmask to distinguish for different InputTypes. This is to select image sets to be switch in.
    /// </summary>
    [Flags]
    public enum SwitchingOptionsDRALAVIAInputType
    {
        None = 0, // No input type switching option
        Keyboard = 1 << 0, // Use when you need specific Images for Keyboard implementation
        Joystick = 1 << 1, // Use when you need specific Images for Joystick implementation
        All = -1 // All input type switching options
    }

    /// <summary>
    /// The type of the transition DRALAVIA to use for the different selection states.
    /// </summary>
    [Flags]
    public enum ETransitionDRALAVIAMode
    {
        /// <summary>
        /// None, Color and Visibility take the implicit values 0, 1 and 2, so Color | Visibility is
        /// 3. A member inserted before All without a value would also get 3.
        /// </summary>
        None, // No transition selection state
        Color, // Transition using color
        Visibility, // Transition using visibility
        All = -1 // All means Color and Visibility is used
    }

    /// <summary>
    /// Bitmask for the different states.
    /// </summary>
    [Flags]
    public enum ETransitionDRALAVIAState
    {
        /// <summary>
        /// Implicitly 0, so a mask with no state bits equals None.
        /// </summary>
        None, // No selection state
        Normal = 1 << 0, // Normal selection state
        Highlighted = 1 << 1, // Highlighted selection state
        Pressed = 1 << 2, // Pressed selection State
        Disabled = 1 << 3,
        Locked = 1 << 4, // Locked selection state
        Marked = 1 << 5, // Marked selection state
        All = -1 // All means all the selection states are used
    }
}

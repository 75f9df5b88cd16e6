/*
 * Flag helpers that widen enum values to long before masking.
 */
using System;

namespace DRALAVIA
{
    public static class EnumExtensionsDRALAVIA
    {
        public static bool HasFlagDRALAVIA<T>(this T _value, T _flag) where T : struct, Enum
        {
            // Every bit of _flag must be set in _value, so a zero flag always returns true.
            // Example: 0b0110 with flag 0b0100 gives true.
            long flag = Convert.ToInt64(_flag);
            return (Convert.ToInt64(_value) & flag) == flag;
        }

        public static T ApplyMaskDRALAVIA<T>(this T _value, T _mask) where T : struct, Enum
        {
            return (T)Enum.ToObject(typeof(T), Convert.ToInt64(_value) & Convert.ToInt64(_mask));
        }
    }
}

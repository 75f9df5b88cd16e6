/*
 * Float interval parsed from text; it hands out random values between its ends.
 */
using System;

namespace Dralavia.Utils
{
    /// a range of floats, written "min-max" or "value"
    [Serializable]
    public struct FloatRange : IRandomProvider<float>
    {
        public float min;
        public float max;

        public FloatRange(float _min, float _max)
        {
            min = _min;
            max = _max;
        }

        public static FloatRange Parse(string _str)
        {
            // The search starts at index 1 so that a leading minus is read as a sign. "-2" is a
            // single value, and "-2-3" gives min -2 and max 3.
            int sep = _str.IndexOf('-', 1);
            if (sep < 0)
            {
                float value = CNumberParser.ParseFloat(_str);
                return new FloatRange(value, value);
            }
            // Only the first '-' after index 0 splits the text, so the max part keeps any later
            // characters.
            return new FloatRange(CNumberParser.ParseFloat(_str.Substring(0, sep)), CNumberParser.ParseFloat(_str.Substring(sep + 1)));
        }

        public float GetRandomValue()
        {
            return UnityEngine.Random.Range(min, max);
        }
    }
}

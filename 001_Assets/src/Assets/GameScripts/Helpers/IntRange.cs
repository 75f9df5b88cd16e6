/*
 * Integer interval with both ends included, parsed from and written back to text, that hands out
 * random values.
 */
using System;

namespace Dralavia.Utils
{
    /// a range of ints, written "min-max" or "value"
    [Serializable]
    public struct IntRange : IRandomProvider<int>
    {
        public static readonly IntRange ZERO = new IntRange(0, 0);

        public int min;
        public int maxInclusive;

        public IntRange(int _min, int _maxInclusive)
        {
            min = _min;
            maxInclusive = _maxInclusive;
        }

        public static IntRange Parse(string _str)
        {
            // The search starts at index 1 so that a leading minus is read as a sign: "-2" is a
            // single value, and "-2-5" gives -2 to 5.
            int sep = _str.IndexOf('-', 1);
            if (sep < 0)
            {
                int value = CNumberParser.ParseInt(_str);
                return new IntRange(value, value);
            }
            return new IntRange(CNumberParser.ParseInt(_str.Substring(0, sep)), CNumberParser.ParseInt(_str.Substring(sep + 1)));
        }

        public string ToParseableString()
        {
            // Produces text that Parse reads back: (3, 5) becomes "3-5" and (4, 4) becomes "4".
            return min == maxInclusive ? min.ToString() : min + "-" + maxInclusive;
        }

        public int GetRandomValue()
        {
            // The int Random.Range excludes its max, so the +1 makes (3, 5) yield 3, 4 or 5.
            return UnityEngine.Random.Range(min, maxInclusive + 1);
        }
    }
}

/*
 * Weighted set of strings: the trimmed text before each ':' becomes a value.
 */
namespace Dralavia.Utils
{
    public class CWeightedStringSet : CWeightedSet<string>
    {
        public static CWeightedStringSet Parse(string _str)
        {
            CWeightedStringSet result = new CWeightedStringSet();
            result.ParseEntries(_str, _s => _s);
            return result;
        }
    }
}

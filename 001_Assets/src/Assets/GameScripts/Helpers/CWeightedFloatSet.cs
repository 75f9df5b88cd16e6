/*
 * Weighted set of float values parsed from "value:weight" text, e.g. "0.5:2,1.5".
 */
namespace Dralavia.Utils
{
    public class CWeightedFloatSet : CWeightedSet<float>
    {
        public static CWeightedFloatSet Parse(string _str)
        {
            CWeightedFloatSet result = new CWeightedFloatSet();
            result.ParseEntries(_str, CNumberParser.ParseFloat);
            return result;
        }
    }
}

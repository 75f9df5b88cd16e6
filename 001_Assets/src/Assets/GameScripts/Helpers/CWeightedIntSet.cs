/*
 * Weighted set of int values parsed from "value:weight" text, e.g. "3:2,5".
 */
namespace Dralavia.Utils
{
    public class CWeightedIntSet : CWeightedSet<int>
    {
        public static CWeightedIntSet Parse(string _str)
        {
            CWeightedIntSet result = new CWeightedIntSet();
            result.ParseEntries(_str, CNumberParser.ParseInt);
            return result;
        }
    }
}

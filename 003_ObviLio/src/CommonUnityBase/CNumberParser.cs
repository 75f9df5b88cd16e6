/// <summary>
/// in order to separate calls from ifn switch the culture depending on the language files is bad. removed for it
/// </summary>
public class CNumberParser
{
    /// <summary>
    /// languages saved in english with floats seperated with "."
    /// </summary>
    public static System.Globalization.CultureInfo InvariantCulture = System.Globalization.CultureInfo.InvariantCulture;

    /// <summary>
    /// saved in germany using language with floats seperated with ","
    /// </summary>
    public static System.Globalization.CultureInfo GermanCulture = System.Globalization.CultureInfo.CreateSpecificCulture("de-DE");

    public static System.Globalization.NumberStyles FloatStyle = System.Globalization.NumberStyles.Float;
    public static System.Globalization.NumberStyles IntegerStyle = System.Globalization.NumberStyles.Integer;

    /// <summary>
    /// number val versions
    /// </summary>
    public static bool TryParse(string s, out float val)
    {
        // Invariant first, then German. "1,5" fails in the invariant culture (Float style allows
        // no group separator) and gives 1.5 through German; "1.5" succeeds on the first try.
        return float.TryParse(s, FloatStyle, InvariantCulture, out val) || float.TryParse(s, FloatStyle, GermanCulture, out val);
    }
    public static bool TryParse(string s, out double val)
    {
        return double.TryParse(s, FloatStyle, InvariantCulture, out val) || double.TryParse(s, FloatStyle, GermanCulture, out val);
    }
    public static bool TryParse(string s, out int val)
    {
        // Integers try the invariant culture only.
        return int.TryParse(s, IntegerStyle, InvariantCulture, out val);
    }

    /// <summary>
    /// bool values versions
    /// </summary>
    public static bool TryParse(string s, out bool val)
    {
        return bool.TryParse(s, out val);
    }

	/// <summary>
	/// does the same as float.pars but with the invariant culture
	/// </summary>
	public static float ParseFloat(string s)
	{
		// Unlike TryParse, there is no German fallback; "1,5" throws FormatException.
		return float.Parse(s, FloatStyle, InvariantCulture);
	}

	/// <summary>
	/// does the same as double.pars but with the invariant culture
	/// </summary>
	public static double ParseDouble(string s)
	{
		return double.Parse(s, FloatStyle, InvariantCulture);
	}

	/// <summary>
	/// does the same as int.pars but with the invariant culture
	/// </summary>
	public static int ParseInt(string s)
    {
        return int.Parse(s, IntegerStyle, InvariantCulture);
    }

	/// <summary>
	/// returns a float value as a string with the correct culture
	/// </summary>
	public static string ToString(float value)
	{
		// Output always uses "." as the decimal point, so it reads back on the first TryParse
		// attempt.
		return value.ToString(InvariantCulture);
	}

	/// <summary>
	/// returns a double value as a string with the correct culture
	/// </summary>
	public static string ToString(double value)
	{
		return value.ToString(InvariantCulture);
	}
}

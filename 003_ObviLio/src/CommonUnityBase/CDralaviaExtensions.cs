/*
 * Converts strings to enum members by name, ignoring case. One overload throws on a bad name, the
 * other logs an error and returns a given default. A third method lists all values of an enum
 * type.
 */
using System;

/*==============================================
 * USAGE:
 * when in namespace EnumExtensions including this class
 * the method can be used with: 
 * "myString".ToEnum<MyEnum>(defaultValue)
 * ==============================================*/
namespace EnumExtensions
{
    public static class CEnumExtensions
    {
        public static T ToEnum<T>(this string v)
        {
            // Enum.Parse throws for a null, empty or unknown name, and for a T that is not an
            // enum.
            return (T)Enum.Parse(typeof(T), v, true);
        }

        public static T ToEnum<T>(this string v, T _defaultValue)
        {
            T result = _defaultValue;
            try 
            { 
                result = (T)Enum.Parse(typeof(T), v, true);
            }
            catch(Exception)
            {
                CDralaviaDebug.LogError("Could not parse " + v + " to enum " + typeof(T) + ". Returning default value: " + _defaultValue.ToString());
            }
            return result;
        }

        public static T[] GetValues<T>()
        {
            return (T[])Enum.GetValues(typeof(T));
        }
    }
}

/*
 * String helpers written as extension calls: null/empty checks, string.Format placeholders, Unity
 * logging and throwing.
 */
using System;
using UnityEngine;

namespace Game
{
    public static class StringExtensions
    {
        public static bool NullOrEmpty(this string _str)
        {
            return string.IsNullOrEmpty(_str);
        }

        public static bool NotNullOrEmpty(this string _str)
        {
            return !string.IsNullOrEmpty(_str);
        }

        public static string ReplaceTag(this string _str, object _tag)
        {
            // Fills "{0}", e.g. "Level {0}".ReplaceTag(3) gives "Level 3".
            return string.Format(_str, _tag);
        }

        public static string ReplaceTags(this string _str, params object[] _tags)
        {
            // Placeholders are {0}, {1} and so on. A literal brace must be doubled, or
            // string.Format throws FormatException.
            return string.Format(_str, _tags);
        }

        public static void LogError(this string _str)
        {
            Debug.LogError(_str);
        }

        public static void LogWarning(this string _str)
        {
            Debug.LogWarning(_str);
        }

        public static T LogDebug<T>(this T _obj)
        {
            Debug.Log(_obj);
            // Returns its argument, so a value can be logged in the middle of an expression.
            return _obj;
        }

        public static void ThrowException(this string _str)
        {
            throw new Exception(_str);
        }
    }
}

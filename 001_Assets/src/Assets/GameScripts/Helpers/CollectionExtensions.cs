/*
 * Extension helpers for lists, arrays and dictionaries: bounds checks, lookups that return default
 * instead of throwing, a random pick and in-place edits.
 */
using System;
using System.Collections.Generic;

namespace Game
{
    public static class CollectionExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> _items, Action<T> _action)
        {
            foreach (T item in _items)
                _action(item);
        }

        public static V GetValueOrNull<K, V>(this IDictionary<K, V> _dict, K _key)
        {
            V value;
            // A missing key gives default(V): null for reference types, 0 for numbers.
            return _dict.TryGetValue(_key, out value) ? value : default(V);
        }

        public static T GetValueOrNull<T>(this IList<T> _list, int _idx)
        {
            return _list.IsInsideBounds(_idx) ? _list[_idx] : default(T);
        }

        public static T GetRandom<T>(this IList<T> _list)
        {
            // The int Random.Range excludes its max, so every index from 0 to Count-1 can come
            // out. An empty list gives default(T).
            return _list.Count > 0 ? _list[UnityEngine.Random.Range(0, _list.Count)] : default(T);
        }

        /// removes and returns the first entry
        public static T Shift<T>(this List<T> _list)
        {
            // Throws ArgumentOutOfRangeException on an empty list. RemoveAt(0) moves every
            // remaining entry down by one.
            T first = _list[0];
            _list.RemoveAt(0);
            return first;
        }

        public static void AddUnique<T>(this List<T> _list, T _item)
        {
            // Contains scans the whole list using default equality.
            if (!_list.Contains(_item))
                _list.Add(_item);
        }

        public static void AddIfNotNull<T>(this List<T> _list, T _item) where T : class
        {
            if (_item != null)
                _list.Add(_item);
        }

        public static int IndexOf<T>(this T[] _array, T _item)
        {
            return Array.IndexOf(_array, _item);
        }

        public static bool IsInsideBounds<T>(this IList<T> _list, int _idx)
        {
            return _idx >= 0 && _idx < _list.Count;
        }

        public static bool IsOutsideBounds<T>(this IList<T> _list, int _idx)
        {
            return !_list.IsInsideBounds(_idx);
        }

        public static void ResetEntriesToNull<T>(this T[] _array) where T : class
        {
            Array.Clear(_array, 0, _array.Length);
        }

        /// value at (row, column) of a square matrix stored row by row
        public static T GetMatriceValue<T>(this T[] _matrice, int _row, int _column)
        {
            // The side length is the truncated square root. Example: a length of 9 gives size 3,
            // and (1, 2) reads index 5. A length of 10 also gives size 3.
            int size = (int)Math.Sqrt(_matrice.Length);
            return _matrice[_row * size + _column];
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;

namespace Dralavia.Collections.Generic
{
	/// <summary>
	/// Minimal generic hash set backed by a dictionary.
	/// </summary>
	/// <typeparam name="T">Type of the stored items.</typeparam>
	public class HashSet<T> : IEnumerable
	{
		// Fields
		private Dictionary<T, object>			m_Dictionary;

		// Constructors
		public HashSet()
		{
			m_Dictionary = new Dictionary<T, object>();
		}

		// Methods
		// Methods of IEnumerable
		public IEnumerator GetEnumerator()
		{
			// Only keys carry items; every stored value is null.
			return ((IEnumerator)m_Dictionary.Keys.GetEnumerator());
		}

		public int Count
		{
			get
			{
				return m_Dictionary.Count;
			}
		}

		// So this class has a container like addition
		public bool Contains(T _Item)
		{
			return m_Dictionary.ContainsKey(_Item);
		}

		public bool Add(T _Item)
		{
			try
			{
				// Dictionary.Add throws on a duplicate or null key; both end up as a false return
				// instead.
				m_Dictionary.Add(_Item, null);
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		public bool Remove(T _Item)
		{
			return m_Dictionary.Remove(_Item);
		}
	}
}

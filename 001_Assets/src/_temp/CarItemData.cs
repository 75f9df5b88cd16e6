/*
 * Serializable list of car item entries keyed by item id, with a Dirty flag raised whenever
 * SetItem adds or changes an entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Game.Save {
	[Serializable]
	public class CarItemData {
		[Serializable]
		public struct CarItemElement {
			public uint i; // Item Id
			public uint f;

			public bool IsItemValid() {
				return true;
			}

			/// <summary>
			/// Two elements are equal only when both i and f match; the == and != operators use
			/// this.
			/// </summary>
			public bool Equals( CarItemElement _other ) {
				if( _other.i != this.i ) return false;
				if( _other.f != this.f ) return false;
				return true;
			}

			public static bool operator ==( CarItemElement _first, CarItemElement _second ) {
				return _first.Equals( _second );
			}
			public static bool operator !=( CarItemElement _first, CarItemElement _second ) {
				return !( _first.Equals( _second ) );
			}

			public bool IsUnlocked() {
				bool b; return IsUnlocked( out b );
			}
			public bool IsUnlocked( out bool _bNew ) {
				_bNew = false; return true;
			}
			public bool IsNew() {
				return false;
			}
		};

		/// <summary>
		/// Set by SetItem and never cleared in this class.
		/// </summary>
		public bool Dirty { get; set; }

		/// <summary>
		/// Empties the list without touching Dirty.
		/// </summary>
		public void Reset() {
			m_CarItems.Clear();
		}

		// --------------------------------------------------------
		// --------------------------------------------------------
		[SerializeField]
		private List<CarItemElement> m_CarItems = new List<CarItemElement>();

		// --------------------------------------------------------

		private int GetIndexForItem( uint _itm ) {
			// A null list is recreated and reported as having no match.
			if( m_CarItems == null ) {
				m_CarItems = new List<CarItemElement>();
				return -1;
			}
			// Linear scan that returns the first index whose i matches.
			for( int i = 0; i < m_CarItems.Count; i++ ) {
				if( m_CarItems[i].i == _itm ) {
					return i;
				}
			}
			return -1;
		}

		// --------------------------------------------------------
		public void SetItem( CarItemElement _item ) {
			if( !_item.IsItemValid() ) return;
			int index = GetIndexForItem( _item.i );
			// An existing id is overwritten only when the element differs, so storing an identical
			// value leaves Dirty unchanged. An unknown id is appended.
			if( index >= 0 ) {
				if( m_CarItems[index] != _item ) {
					m_CarItems[index] = _item;
					Dirty = true;
				}
			} else {
				m_CarItems.Add( _item );
				Dirty = true;
			}
		}
		// --------------------------------------------------------
		// --------------------------------------------------------
		public CarItemElement GetItem( uint _itm ) {
			CarItemElement value = new CarItemElement();
			return value;
		}
		// --------------------------------------------------------
		// --------------------------------------------------------
		public void CleanUpUnusedItems() {
			// Builds a new list of the elements that pass IsItemValid and swaps it in.
			List<CarItemElement> newItems = new List<CarItemElement>();
			for( int i = 0; i < m_CarItems.Count; ++i ) {
				if( m_CarItems[i].IsItemValid() ) {
					newItems.Add( m_CarItems[i] );
				}
			}
			m_CarItems = newItems;
		}
	}
}

/*
 * Collects the Selectable components on the direct children of its transform and marks at most one
 * of them, the one at SelectionIdx, through the first CSelectionIndicator found under it. Setting
 * SelectionIdx or calling EnableGroup re-evaluates every indicator. If GetGroupItem or an
 * indicator update runs before FetchGroupItems, the item list is fetched lazily, including
 * inactive children and without changing the selection.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	/// <summary>
	/// A row of selectable entries (the direct children) of which one is marked as selected through its CSelectionIndicator;
	/// a disabled group marks none.
	/// </summary>
	public class CGamepadSelectionGroup : MonoBehaviour
	{
		private List<Selectable> m_groupItems;
		private int m_selectionIdx = -1;
		private bool m_groupEnabled = true;

		public int SelectionIdx
		{
			get { return m_selectionIdx; }
			set
			{
				m_selectionIdx = value;
				UpdateIndicators();
			}
		}

		public void FetchGroupItems( bool _includeInactive, bool _selectFirst )
		{
			m_groupItems = new List<Selectable>();
			foreach ( Transform child in transform )
			{
				var item = child.GetComponent<Selectable>();
				if ( item != null && ( _includeInactive || child.gameObject.activeSelf ) )
				{
					m_groupItems.Add( item );
				}
			}

			// With _selectFirst and at least one item, the first item becomes selected; otherwise
			// the current index is kept as it is. Going through the setter refreshes the
			// indicators in both cases.
			SelectionIdx = _selectFirst && m_groupItems.Count > 0 ? 0 : m_selectionIdx;
		}

		public Selectable GetGroupItem( int _idx )
		{
			if ( m_groupItems == null )
			{
				FetchGroupItems( true, false );
			}
			return m_groupItems[_idx];
		}

		public void EnableGroup( bool _enable )
		{
			m_groupEnabled = _enable;
			UpdateIndicators();
		}

		private void UpdateIndicators()
		{
			if ( m_groupItems == null )
			{
				FetchGroupItems( true, false );
			}
			for ( int i = 0; i < m_groupItems.Count; i++ )
			{
				var indicator = m_groupItems[i].GetComponentInChildren<CSelectionIndicator>( true );
				if ( indicator != null )
				{
					indicator.Indicate( m_groupEnabled && i == m_selectionIdx );
				}
			}
		}
	}
}

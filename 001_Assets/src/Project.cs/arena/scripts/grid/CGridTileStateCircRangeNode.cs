/*
 * Per-tile node for the circular range search: it holds the tile's ring distance and offset from
 * the start, a flag for casting shadow, and up to two predecessor nodes. A node counts as shadowed
 * when any predecessor casts shadow or is itself shadowed, so shadow spreads outward along the
 * chain.
 */
namespace Game.Arena
{
	public class CGridTileStateCircRangeNode : CGridTileState
	{
		//2 previous important; for checking from left and right 
		CGridTileStateCircRangeNode[] m_prevs =
			new CGridTileStateCircRangeNode[2];

		public int Range { get; set; }

		public bool IsShadowed
		{
			get {
				return IsPrevBlocked();
			}
		}

		public bool CastsShadow { get; set; }

		public int OffsetRow { get; private set; }

		public int OffsetColumn { get; private set; }

		bool IsPrevBlocked()
		{
			for (int i = 0; i < m_prevs.Length; i++)
			{
				var curPrev = m_prevs[i];

				if (curPrev != null)
				{
					if (curPrev.CastsShadow || curPrev.IsShadowed)
					{
						return true;
					}
				}
			}

			return false;
		}

		public void SetOffset(int _row, int _column)
		{
			OffsetRow = _row;
			OffsetColumn = _column;
		}

		/// <summary>
		/// Fills the first empty slot of the two; a third call before ResetState throws.
		/// </summary>
		public void AddPrev(CGridTileStateCircRangeNode _prevNode)
		{
			for (int i = 0; i < m_prevs.Length; i++)
			{
				if (m_prevs[i] == null)
				{
					m_prevs[i] = _prevNode;
					return;
				}
			}

			"no free prev slot found".ThrowException();

		}

		public CGridTileStateCircRangeNode GetTileByOffset(int _rowOffset, int _columnOffset)
		{
			return Container
				.GetTileByOffset(Row, Column, _rowOffset, _columnOffset);
		}

		protected CGridContainer<CGridTileStateCircRangeNode> Container
		{
			get {
				return base.Container as CGridContainer<CGridTileStateCircRangeNode>;
			}
		}

		protected override void Initialized()
		{
			ResetState();
		}

		/// <summary>
		/// Range -1 keeps the tile out of the search until the finder gives it a ring; clearing the
		/// predecessors drops shadow links left from the previous search.
		/// </summary>
		public override void ResetState()
		{
			base.ResetState();

			Range = -1;
			OffsetRow = 0;
			OffsetColumn = 0;

			CastsShadow = false;

			m_prevs.ResetEntriesToNull();
		}
	}
}

/*
 * Finds the tiles within a ring distance of a start tile and hides those behind shadow-casting
 * tiles; the file also defines the grid container that holds one state object per tile. GetRange
 * first stamps each tile in the square around the start with its offset and ring, then seeds the
 * eight neighbours and expands outward ring by ring, linking each node to the inner nodes that
 * reached it. Shadowed nodes are kept out of the result but still expanded, and the validator
 * filters the rest at the end. The containers are reused, so Reset runs first.
 */
using Assets.LevelManager.EditorSharedClasses;
using Data.Arena;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Arena
{
    public class CCircularRangeFinder
    {
        /// <summary>
        /// Reused for every search; Reset clears its per-tile state instead of rebuilding it.
        /// </summary>
        CGridContainer<CGridTileStateCircRangeNode>
            m_containerRangeNodes;

        CGridController m_gridController;
        int m_minRange;
        int m_maxRange;
        CGridTileStateCircRangeNode
            m_startTile;

        CTileValidator
            m_additionalValidator;

        List<CGridTileStateCircRangeNode> m_openList
            = new List<CGridTileStateCircRangeNode>();
        List<CGridTileStateCircRangeNode> m_candidatesList
            = new List<CGridTileStateCircRangeNode>();

        /// <summary>
        /// Holds the three outward neighbours of the node being expanded, so no new array is made
        /// per node.
        /// </summary>
        CGridTileStateCircRangeNode[] m_neighbourBuffer
            = new CGridTileStateCircRangeNode[3];

        public CCircularRangeFinder(CGridController _gridController,
            int maxColumns, int maxRows)
        {
            m_gridController = _gridController;
            m_containerRangeNodes
                = new CGridContainer<CGridTileStateCircRangeNode>(maxColumns,
                    maxRows, true);
        }

        void Reset()
        {
            m_containerRangeNodes.ResetStates();

            m_openList.Clear();
            m_candidatesList.Clear();

            m_additionalValidator = null;
        }

        public SGridRange GetRange(SGridCoord _start,
            int _minRange = 1, int _maxRange = -1, CTileValidator _additionalValidator = null)
        {
            Reset();

            m_additionalValidator = _additionalValidator;

            // An out-of-bounds start returns a default range whose Ranges is null, which IsValid
            // reports as invalid.
            if (!ArenaGridHelper.IsGridPosInBounds(_start))
            {
                "Grid Pos not in valid bounds".LogError();
                return new SGridRange();
            }

            m_minRange = _minRange;
            m_maxRange = _maxRange;

            var result = new SGridRange();
            result.MinRange = _minRange;
            result.MaxRange = _maxRange;

            m_startTile = m_containerRangeNodes.GetTile(_start);
            m_startTile.Range = 0;
            m_startTile.SetOffset(0, 0);

            // Needs m_startTile and m_maxRange set first, because offsets and rings are measured
            // from the start and limited by the maximum.
            InitializeOffsets();

            // The start has ring 0 and no outward direction, so its eight neighbours are seeded
            // here with the start as their predecessor; each has ring 1 and passes the ring check.
            for(int row = -1; row < 2; row++)
            {
                for(int col = -1; col < 2; col++)
                {
                    if(row == 0 && col == 0)
                        continue;;

                    TryAddAsValidNeighbour(
                        m_startTile.GetTileByOffset(row, col),
                        m_startTile);
                }
            }

            while (m_openList.Count > 0)
            {
                var curNode = m_openList.Shift();

                // Nodes enter the open list ring by ring, so the predecessors in the inner ring
                // have had their shadow flags set by the time an outer node's IsShadowed is read.
                if (CastsShadow(curNode))
                    curNode.CastsShadow = true;

                // Shadowed nodes stay out of the result but are still expanded below, so tiles
                // further out inherit the shadow through their predecessor links.
                if (!curNode.IsShadowed)
                {
                    m_candidatesList.Add(curNode);
                }

                if (m_maxRange == -1 || curNode.Range < m_maxRange)
                {
                    AddValidNeighbours(curNode);
                }
            }

            result.Ranges = new List<SGridCoord>(m_candidatesList.Count);

            for (int i = 0; i < m_candidatesList.Count; i++)
            {
                var curTile = m_candidatesList[i];

                // Validation and the minimum apply only after the flood, so invalid tiles still
                // pass on expansion and shadow; for example, _minRange 2 drops the whole first
                // ring.
                if (ValidateTile(curTile) && curTile.Range >= _minRange)
                {
                    result.Ranges.Add(curTile.Coord);
                }
            }


            return result;
        }

        /// <summary>
        /// Example: with the start at row 5, column 5 and m_maxRange 2, tile (3,6) gets offset
        /// (-2,1) and ring 2, while row 8 is skipped and keeps ring -1 from Reset, so it is never
        /// queued.
        /// </summary>
        void InitializeOffsets()
        {
            int rows = m_containerRangeNodes.Height;
            int cols = m_containerRangeNodes.Width;

            int rowIndex = 0;
            int colIndex = 0;

            for (int row = 0; row < rows; row++)
            {
                rowIndex = row - m_startTile.Row;
                
				int rowAbs = Mathf.Abs(rowIndex);

				if (m_maxRange != -1 && rowAbs > m_maxRange)
					continue;

				for (int col = 0; col < cols; col++)
                {
                    colIndex = col - m_startTile.Column;
                    
                    int colAbs = Mathf.Abs(colIndex);

                    if (m_maxRange != -1 && colAbs > m_maxRange)
                        continue;

                    var tile = m_containerRangeNodes.GetTile(row, col);

                    if (tile == null)
                        continue;

                    int range = Mathf.Max(rowAbs, colAbs); 
					tile.SetOffset(rowIndex, colIndex);
                    tile.Range = range;
                }
            }
        }

        bool ValidateTile(CGridTileStateCircRangeNode _node)
        {
            if (_node == null)
                return false;

            if (m_additionalValidator != null 
                && !m_additionalValidator.Validate(_node.Coord))
            {
                return false;
            }

			return true;
        }

        bool CastsShadow(CGridTileStateCircRangeNode _node)
        {
            if (m_additionalValidator != null
                && m_additionalValidator.CastsShadow(_node.Coord))
            {
                return true;
            }

            return false;
        }

        CGridTileStateCircRangeNode TryAddAsValidNeighbour(
            CGridTileStateCircRangeNode node,
            CGridTileStateCircRangeNode _prevNode)
        {
            // Only nodes in a strictly outer ring are accepted, so the flood never moves sideways
            // or back. The predecessor is recorded even when the node is already queued, which is
            // how a tile gets its second predecessor.
            if (node != null
                && node.Range != -1
                && node.Range > _prevNode.Range)
            {

				node.AddPrev(_prevNode);
                if (!m_openList.Contains(node))
                    m_openList.Add(node);
            }

            return node;
        }

        /// <summary>
        /// Picks the three tiles one step further from the start in the node's direction. For
        /// offset (-1,2) the signs give zOffset -1 and xOffset 1, so it takes relative (0,+1),
        /// (-1,+1) and (-1,0); on an axis it takes the three tiles across the next ring.
        /// </summary>
        void AddValidNeighbours(CGridTileStateCircRangeNode _curNode)
        {
            //haz be optimized for not using bullshit like enumerators...
            int curColumn = _curNode.OffsetColumn;
            int curRow = _curNode.OffsetRow;

            int xOffset = curColumn == 0 ? 0 : curColumn > 0 ? 1 : -1;
            int zOffset = curRow == 0 ? 0 : curRow > 0 ? 1 : -1;

            m_neighbourBuffer.ResetEntriesToNull();
            if (xOffset != 0 && zOffset != 0)
            {
                m_neighbourBuffer[0] = _curNode.GetTileByOffset(0, xOffset);
                m_neighbourBuffer[1] = _curNode.GetTileByOffset(zOffset, xOffset);
                m_neighbourBuffer[2] = _curNode.GetTileByOffset(zOffset, 0);
            }
            else if (xOffset != 0)
            {
                m_neighbourBuffer[0] = _curNode.GetTileByOffset(-1, xOffset);
                m_neighbourBuffer[1] = _curNode.GetTileByOffset(0, xOffset);
                m_neighbourBuffer[2] = _curNode.GetTileByOffset(1, xOffset);
            }
            else
            {
                m_neighbourBuffer[0] = _curNode.GetTileByOffset(zOffset, -1);
                m_neighbourBuffer[1] = _curNode.GetTileByOffset(zOffset, 0);
                m_neighbourBuffer[2] = _curNode.GetTileByOffset(zOffset, 1);
            }

            for(int i=0; i<m_neighbourBuffer.Length; i++)
            {
                TryAddAsValidNeighbour(m_neighbourBuffer[i], _curNode);
            }
        }
    }

	/// <summary>
	/// Holds one state object of type T per cell in a [row, column] array. Cells with empty raw
	/// content stay null unless pre-initialization is requested, and GetTile returns null outside
	/// the bounds, so callers must handle null tiles.
	/// </summary>
	public class CGridContainer<T> : CGridContainerBase 
		where T : CGridTileState, new()
	{
		T[,] m_grid;
		public event System.Action OnChanged;

		public CGridContainer(int _width, int _height, 
			bool _preInitializeIfEmptyContent, GridData _rawGrid = null)
			:base(_width, _height)
		{
			m_grid = new T[_height, _width];
			for (int r = 0; r < m_grid.GetLength(0); r++)
			{
				for (int c = 0; c < m_grid.GetLength(1); c++)
				{
					string content = _rawGrid == null 
						? null : _rawGrid.m_rowsData[r][c];
					if (_preInitializeIfEmptyContent || content.NotNullOrEmpty())
					{
						m_grid[r, c] = new T();
						m_grid[r, c].Initialize(this, r, c, content);
					}
				}
			}
		}

		internal void ResetStates()
		{
			for (int r = 0; r < m_grid.GetLength(0); r++)
			{
				for (int c = 0; c < m_grid.GetLength(1); c++)
				{
					var tile = m_grid[r, c];
					if (tile != null)
						tile.ResetState();
				}
			}
		}

		internal void NotifyChanged()
		{
			OnChanged.InvokeIfNotNull();
		}

		public T GetTile(int _row, int _column)
		{
			if (_row < 0 || _row >= Height)
				return null;

			if (_column < 0 || _column >= Width)
				return null;

			return m_grid[_row, _column];
		}

		public T GetTileByOffset(int _row, int _column,
			int _offsetRow, int _offsetColumn)
		{
			return GetTile(_row + _offsetRow, _column + _offsetColumn);
		}

		public T GetTile(SGridCoord _coord)
		{
			return GetTile(_coord.Row, _coord.Column);
		}

		public void ForEachInCollection(ICoordCollection _coordCollection,
			System.Action<T, SGridCoord> _callBack)
		{
			var coords = _coordCollection.GetCoords();

			for (int i = 0; i < coords.Count; i++)
			{
				var curCoord = coords[i];
				var tile = GetTile(curCoord);

				// The tile is null for a coordinate outside the grid or an empty cell; the
				// callback still gets the coordinate.
				_callBack.Invoke(tile, curCoord);
			}
		}

		public void ForEach(System.Action<T> _callBack)
		{
			for (int r = 0; r < m_grid.GetLength(0); r++)
			{
				for (int c = 0; c < m_grid.GetLength(1); c++)
				{
					// Null cells are passed to the callback as well.
					_callBack.Invoke(m_grid[r, c]);
				}
			}
		}


	}
}

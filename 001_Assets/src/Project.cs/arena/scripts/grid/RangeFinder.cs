/*
 * Flood-fills outward from a start tile to collect tiles reachable within a step budget, counting
 * orthogonal and diagonal steps as one each. Each reached node gets its distance once, on first
 * visit, and is queued. A diagonal step is tried only when both adjoining orthogonal tiles are
 * walkable, unless the validator asks to skip that check. The node container is reused across
 * calls and cleared by Reset.
 */
using Data.Arena;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Arena
{
	public class CRangeFinder
	{
		CGridContainer<CGridTileStateRangeNode> m_containerRangeNodes;

		CGridController m_gridController;
		int m_minRange;
		int m_maxRange;
		CGridTileStateRangeNode m_startTile;

		CTileValidator m_additionalValidator;

		List<CGridTileStateRangeNode> m_openList = new List<CGridTileStateRangeNode>();
		List<CGridTileStateRangeNode> m_candidatesList = new List<CGridTileStateRangeNode>();

		public CRangeFinder(CGridController _gridController,
			int maxColumns, int maxRows)
		{
			m_gridController = _gridController;
			m_containerRangeNodes = new CGridContainer<CGridTileStateRangeNode>(maxColumns, maxRows, true);
		}

		void Reset()
		{
			m_containerRangeNodes.ResetStates();

			m_openList.Clear();
			m_candidatesList.Clear();

			m_additionalValidator = null;
		}

		public SGridRange GetRange(SGridCoord _start,
			int _minRange = 1, int _maxRange = -1,
			CTileValidator _additionalValidator = null)
		{
			Reset();

			m_additionalValidator = _additionalValidator;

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
			// The start has distance 0 and enters the candidates, so the default _minRange of 1
			// filters it out at the end.
			m_openList.Add(m_startTile);

			while (m_openList.Count > 0)
			{
				var curNode = m_openList.Shift();

				m_candidatesList.Add(curNode);

				// Nodes at the maximum are kept but not expanded; TryAddAsValidNeighbour checks
				// the limit again for each neighbour's distance.
				if (m_maxRange == -1 || curNode.Range < m_maxRange)
				{
					AddValidNeighbours(curNode);
				}
			}

			result.Ranges = new List<SGridCoord>(m_candidatesList.Count);

			for (int i = 0; i < m_candidatesList.Count; i++)
			{
				var curTile = m_candidatesList[i];

				if (curTile.Range >= _minRange)
				{
					result.Ranges.Add(curTile.Coord);
				}
			}

			return result;
		}

		bool ValidateTile(CGridTileStateRangeNode _node)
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

		CGridTileStateRangeNode TryAddAsValidNeighbour(int _row, int _column, CGridTileStateRangeNode _prevNode)
		{
			//warning, might return null if row/columns out of bounds...
			CGridTileStateRangeNode node =
				m_containerRangeNodes.GetTile(_row, _column);

			// Range -1 means unvisited, so each tile keeps the distance from the first node that
			// reaches it.
			if (node != null
				&& node.Range == -1
				&& ValidateTile(node))
			{
				int distance = _prevNode.Range + 1;
				if (m_maxRange == -1 || distance <= m_maxRange)
				{
					node.Range = distance;
					m_openList.Add(node);
				}
			}

			// Returns the tile even when it was not queued, so the diagonal checks judge the
			// walkability of the tile itself, not whether it was newly reached.
			return node;
		}

		void AddValidNeighbours(CGridTileStateRangeNode _curNode)
		{
			//up
			var upNode = TryAddAsValidNeighbour(_curNode.Row - 1,
				_curNode.Column,
				_curNode);

			//right
			var rightNode = TryAddAsValidNeighbour(_curNode.Row,
				_curNode.Column + 1,
				_curNode);

			//down
			var downNode = TryAddAsValidNeighbour(
				_curNode.Row + 1,
				_curNode.Column,
				_curNode);

			//left
			var leftNode = TryAddAsValidNeighbour(
				_curNode.Row, 
				_curNode.Column - 1,
				_curNode);

			// diagonal checks

			bool ignoreDiagonalChecks = m_additionalValidator != null
				&& m_additionalValidator.IgnoreDiagonalChecks;

			//bottom - left
			if (ignoreDiagonalChecks || leftNode.IsWalkableNotNull() && downNode.IsWalkableNotNull())
			{
				// Example: stepping down-left from (4,4) to (5,3) needs both (4,3) and (5,4)
				// walkable according to the grid controller, which stops the fill from cutting a
				// blocked corner.
				TryAddAsValidNeighbour(
					_curNode.Row + 1,
					_curNode.Column - 1,
					_curNode);
			}

			//top - left
			if (ignoreDiagonalChecks || leftNode.IsWalkableNotNull() && upNode.IsWalkableNotNull())
			{
				TryAddAsValidNeighbour(_curNode.Row - 1,
					_curNode.Column - 1,
					_curNode);
			}

			//bottom - right
			if (ignoreDiagonalChecks || rightNode.IsWalkableNotNull() && downNode.IsWalkableNotNull())
			{
				TryAddAsValidNeighbour(
					_curNode.Row + 1,
					_curNode.Column + 1,
					_curNode);
			}
			//top - right
			if (ignoreDiagonalChecks || rightNode.IsWalkableNotNull() && upNode.IsWalkableNotNull())
			{
				TryAddAsValidNeighbour(
					_curNode.Row - 1,
					_curNode.Column + 1,
					_curNode);
			}
		}
	}
}

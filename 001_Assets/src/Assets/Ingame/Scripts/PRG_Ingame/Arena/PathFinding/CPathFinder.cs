/*
 * Finds a path between two grid coordinates with A* search over a reusable grid of path-node
 * states, using octile costs of 10 per straight step and 14 per diagonal step. FindPath clears the
 * shared open, closed and neighbour lists and resets every node's cost and back-link. It then
 * repeatedly expands the open node with the lowest fCost: GetNeighbourList gathers the neighbours,
 * the tile validator filters them, and their costs are relaxed. When the end node is picked,
 * CalcPath follows the back-links to build the result. The node grid and lists are members reused
 * by every call, so each search overwrites the state of the previous one.
 */
using Game.Arena;
using JetBrains.Annotations;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Game
{
    public class CPathFinder
    {
        private const int MOVE_STRAIGHT_COST = 10;
        private const int MOVE_DIAGONAL_COST = 14;
        /// <summary>
        /// Used whenever FindPath is called without a validator.
        /// </summary>
        private CTileValidator m_defaultValidator = new CTileValidatorMove();
        
        /// <summary>
        /// Node states live for the lifetime of the finder. Each search resets gCost, fCost and
        /// PrevNode, and sets hCost only when a node is reached.
        /// </summary>
        private CGridContainer<CGridTileStatePathNode> m_containerPathNodes;
        private CGridController m_gridController;
        private List<CGridTileStatePathNode> m_openList;
        private List<CGridTileStatePathNode> m_closedList;
        private List<CGridTileStatePathNode> m_tmpNodeList;

        /// <summary>
        /// The node grid's size is fixed here, so later searches cannot cover tiles outside
        /// maxColumns by maxRows.
        /// </summary>
        public CPathFinder(CGridController _gridController, int maxColumns, int maxRows)
        {
            m_gridController = _gridController;
            m_containerPathNodes = new CGridContainer<CGridTileStatePathNode>(maxColumns, maxRows, true);
            m_openList = new List<CGridTileStatePathNode>();
            m_closedList = new List<CGridTileStatePathNode>();
            m_tmpNodeList = new List<CGridTileStatePathNode>();
        }

        void Reset()
        {
            m_openList.Clear();
            m_closedList.Clear();
            m_tmpNodeList.Clear();
        }

        public SGridPath FindPath(SGridCoord _start, SGridCoord _end, CTileValidator _validator = null)
        {
            if (_validator == null)
            {
                _validator = m_defaultValidator;
            }
            
            Reset();

            var startNode = m_containerPathNodes.GetTile(_start);
            var endNode = m_containerPathNodes.GetTile(_end);
            m_openList.Add(startNode);

            int columnCount = m_containerPathNodes.Width;
            int rowCount = m_containerPathNodes.Height;

            if (!ArenaGridHelper.IsGridPosInBounds(_start) || !ArenaGridHelper.IsGridPosInBounds(_end))
            {
                return SGridPath.Invalid.LogDebug();
            }
            
            // Every gCost starts at int.MaxValue, so the first real cost found for a node always
            // wins the comparison below. PrevNode is cleared so back-links from an earlier search
            // cannot leak into CalcPath.
            for (int row = 0; row < rowCount; row++)
            {
                for(int column = 0; column < columnCount; column++)
                {
                    var node = m_containerPathNodes.GetTile(row, column);
                    node.gCost = int.MaxValue;
                    node.CalcFCost();
                    node.PrevNode = null;
                }
            }

            startNode.gCost = 0;
            startNode.hCost = CalcDistanceCost(startNode, endNode);
            startNode.CalcFCost();

            while(m_openList.Count > 0)
            {
                // The search ends as soon as the end node becomes the cheapest open node; its
                // back-links then form the path.
                var currentNode = GetLowestFCostNode(m_openList);
                if (currentNode == endNode)
                {
                    return CalcPath(endNode);
                }
            
                // A node is closed once expanded, and closed nodes are never reopened.
                m_openList.Remove(currentNode);
                m_closedList.Add(currentNode);

                foreach (var neighbour in GetNeighbourList(currentNode))
                {
                    if (m_closedList.Contains(neighbour) )
                    {
                        continue;
                    }

                    // Rejected neighbours are closed so they are not validated again in this
                    // search. The start tile is closed before any neighbour check, so the
                    // validator never sees it.
                    if (!_validator.Validate(neighbour.Coord))
                    {
                        m_closedList.Add(neighbour);
                        continue;
                    }

                    // For example, a current node with gCost 24 and a diagonal neighbour gives 24
                    // + 14 = 38. This replaces the neighbour's cost only if it is strictly lower.
                    var tentativeGCost = currentNode.gCost + CalcDistanceCost(currentNode, neighbour);
                    if (tentativeGCost < neighbour.gCost)
                    {
                        neighbour.PrevNode = currentNode;
                        neighbour.gCost = tentativeGCost;
                        neighbour.hCost = CalcDistanceCost(neighbour, endNode);
                        neighbour.CalcFCost();
                        // Contains is a linear scan, so a node already queued keeps its single
                        // entry and only its costs change.
                        if (!m_openList.Contains(neighbour))
                        {
                            m_openList.Add(neighbour);
                        }
                    }
                }
            }

            // The open list ran empty without reaching the end node, so no path exists under this
            // validator.
            return SGridPath.Invalid;
        }

        /// <summary>
        /// Returns the shared m_tmpNodeList, so the caller must finish iterating it before the next
        /// call. Orthogonal neighbours are added whenever GetTile returns a node for them.
        /// </summary>
        private List<CGridTileStatePathNode> GetNeighbourList(CGridTileStatePathNode _curNode)
        {
            m_tmpNodeList.Clear();

            var up = m_containerPathNodes.GetTile(_curNode.Row - 1, _curNode.Column);
            m_tmpNodeList.AddIfNotNull(up);

            var right = m_containerPathNodes.GetTile(_curNode.Row, _curNode.Column + 1);
            m_tmpNodeList.AddIfNotNull(right);

            var down = m_containerPathNodes.GetTile(_curNode.Row + 1, _curNode.Column);
            m_tmpNodeList.AddIfNotNull(down);

            var left = m_containerPathNodes.GetTile(_curNode.Row, _curNode.Column - 1);
            m_tmpNodeList.AddIfNotNull(left);

            // left down
            var leftDown = m_containerPathNodes.GetTile(_curNode.Row + 1, _curNode.Column - 1);
            // A diagonal is offered only when both orthogonal tiles beside that corner pass
            // IsWalkableNotNull, so paths never squeeze diagonally between two blocked tiles.
            if (leftDown != null && left.IsWalkableNotNull() && down.IsWalkableNotNull())
            {
                m_tmpNodeList.Add(leftDown);
            }

            // left up
            var leftUp = m_containerPathNodes.GetTile(_curNode.Row - 1, _curNode.Column - 1);
            if (leftUp != null && left.IsWalkableNotNull() && up.IsWalkableNotNull())
            {
                m_tmpNodeList.AddIfNotNull(leftUp);
            }

            // right down
            var rightDown = m_containerPathNodes.GetTile(_curNode.Row + 1, _curNode.Column + 1);
            if (rightDown != null && right.IsWalkableNotNull() && down.IsWalkableNotNull())
            {
                m_tmpNodeList.AddIfNotNull(rightDown);
            }

            // right up
            var rightUp = m_containerPathNodes.GetTile(_curNode.Row - 1, _curNode.Column + 1);
            if (rightUp != null && right.IsWalkableNotNull() && up.IsWalkableNotNull())
            {
                m_tmpNodeList.AddIfNotNull(rightUp);
            }
            
            return m_tmpNodeList;
        }

        /// <summary>
        /// Walks PrevNode links from the end node back to the start node, which has no PrevNode
        /// after the reset in FindPath. The coordinates are therefore collected end-first and then
        /// reversed.
        /// </summary>
        private SGridPath CalcPath(CGridTileStatePathNode _endNode)
        {
            var path = new SGridPath();
            path.Push(_endNode.Coord);
            CGridTileStatePathNode currentNode = _endNode;
            while (currentNode.PrevNode != null)
            {
                path.Push(currentNode.PrevNode.Coord);
                currentNode = currentNode.PrevNode;
            }
            path.Reverse();
            return path;
        }

        /// <summary>
        /// Octile distance: diagonal steps cover the shorter axis and straight steps cover the
        /// rest. For a column gap of 5 and a row gap of 3, the result is 14*3 + 10*2 = 62.
        /// </summary>
        int CalcDistanceCost(CGridTileStatePathNode a, CGridTileStatePathNode b)
        {
            int distanceColumn = Mathf.Abs(a.Column - b.Column);
            int distanceRow = Mathf.Abs(a.Row - b.Row);
            int remaining = Mathf.Abs(distanceColumn - distanceRow);
            return MOVE_DIAGONAL_COST * Mathf.Min(distanceColumn, distanceRow) + MOVE_STRAIGHT_COST * remaining;
        }

        /// <summary>
        /// Linear scan of the whole list. Because the comparison is strict, ties go to the earliest
        /// node in the list. It is called only while the list is non-empty.
        /// </summary>
        CGridTileStatePathNode GetLowestFCostNode(List<CGridTileStatePathNode> _pathNodeList)
        {
            var lowestFCostNode = _pathNodeList[0];
            for (int i = 0; i < _pathNodeList.Count; i++)
            {
                if (_pathNodeList[i].fCost < lowestFCostNode.fCost)
                {
                    lowestFCostNode = _pathNodeList[i];
                }
            }

            return lowestFCostNode;
        }
    }
}

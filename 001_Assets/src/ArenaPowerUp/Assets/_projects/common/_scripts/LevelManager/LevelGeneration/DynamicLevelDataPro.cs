/*
 * Holds the level layout as a grid of LevelTilePro built from the base grid data, and answers
 * runtime queries on it. The constructor fills Tiles row by row and caches every named cell from
 * the positions grid. GetTileByPos is the bounds-checked accessor that the path search uses for
 * neighbours. The search is a breadth-first walk outward from the target that marks tiles and
 * links them back through m_prevTile, so resetWaySearch must clear that state before the next
 * query. Spawned entities are registered by id and, when they opt in, also grouped by type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.LevelManager.LevelDataModel;
using Assets.LevelManager.EditorSharedClasses;
using Data.Arena;
using Assets.LevelManager;

/// <summary>
/// data layer used to query on at runtime (e.g. pathfinding queries)
/// mainly a 2d tile array holding our level layout
/// </summary>
public class DynamicLevelDataPro
{
    #region properties
    /// <summary>
    /// Indexed as Tiles[row][column], the reverse of the argument order of GetTileByPos.
    /// </summary>
    public List<List<LevelTilePro>> Tiles { get; private set; }
    #endregion properties


    #region members
    /// <summary>
    /// Tile the current search is trying to reach; setNeighBoorBS stops expanding once it dequeues
    /// it, and it is only set during GetShortestWayFromTo.
    /// </summary>
    private LevelTilePro m_wayStartTile;
    private List<LevelTilePro> m_wayToTarget = new List<LevelTilePro>(20);
    /// <summary>
    /// Breadth-first frontier, reused across queries and cleared before and after each one.
    /// </summary>
    private Queue<LevelTilePro> m_wayWorkQueue = new Queue<LevelTilePro>(20);
    /// <summary>
    /// Maps a position id to its cell, with the column as x and the row as y.
    /// </summary>
    private Dictionary<string, UnityEngine.Vector2> m_positionCache = new Dictionary<string, UnityEngine.Vector2>(5);
    private Dictionary<string, ConcreteEntity> m_concreteEntities = new Dictionary<string, ConcreteEntity>();
    /// <summary>
    /// Created lazily by the first entity that asks to be remembered by type, so it stays null
    /// while none does.
    /// </summary>
    private Dictionary<EntityType, List<ConcreteEntity>> m_concreteEntitiesByType;



    private GridData m_staticGrid;
    private GridData m_positionsGrid;

    #region Deco
    List<LevelTilePro> m_decoCandidates;
    #endregion Deco
    #endregion members

    #region methods
    public DynamicLevelDataPro(LevelData _staticData)
    {
        this.m_staticGrid = _staticData.Contents.GridDatasContainer.GetBaseGridData();
        this.m_positionsGrid = _staticData.Contents.GridDatasContainer.GetPositionsGridData();
        this.Tiles = new List<List<LevelTilePro>>();
        
        // Assumes both grids have RowCount rows of ColumnCount entries; a shorter row throws on
        // indexing.
        for (int r = 0; r < _staticData.Contents.GridDatasContainer.RowCount; ++r)
        {
            List<LevelTilePro> rowList = new List<LevelTilePro>();

            for (int c = 0; c < _staticData.Contents.GridDatasContainer.ColumnCount; ++c)
            {
                LevelTilePro tile = new LevelTilePro(m_staticGrid.m_rowsData[r][c], c, r);
                rowList.Add(tile);

                var posId = m_positionsGrid.m_rowsData[r][c];
                if(String.IsNullOrEmpty(posId) == false)
                {
                    // Dictionary.Add throws if the same position id appears in two cells.
                    m_positionCache.Add(posId, new UnityEngine.Vector2(c, r));
                }
            }

            this.Tiles.Add(rowList);
        }
    }

    /// <summary>
    /// check for the given position name in the cache and if available return it
    /// </summary>
    /// <param name="_posId"></param>
    /// <returns></returns>
    public UnityEngine.Vector2 GetPosByPosId(string _posId)
    {
        if (m_positionCache.ContainsKey(_posId))
        {
            return m_positionCache[_posId];
        }

        // A missing id yields Vector2.zero, the same value as the valid cell at column 0, row 0,
        // so callers cannot tell the two apart by the result alone.
        Debug.LogError("Position not found: " + _posId);
        return UnityEngine.Vector2.zero;
    }

    /// <summary>
    /// custom dynamic data interface to get entries in a 
    /// </summary>
    /// <param name="_column"></param>
    /// <param name="_row"></param>
    /// <returns></returns>
    public LevelTilePro GetTileByPos(int _column, int _row)
    {
        // Out-of-range coordinates return null rather than throwing, and the neighbour checks in
        // setNeighBoorBS rely on this at the grid edges.
        if (_row < 0 || _row >= this.Tiles.Count)
        {
            return null;
        }

        if (_column < 0 || _column >= this.Tiles[_row].Count)
        {
            return null;
        }

        return this.Tiles[_row][_column];
    }

    /// <summary>
    /// pathfinding query to find the quickest way between two points on our current pathfinding grid (which already takes staci tiles into consideration)
    /// it currently does not mark those tiles and actually calculates the path every update
    /// though this may not be a huge issue since all tiles potentially relevant have already been collected at the start
    /// </summary>
    /// <param name="_startColumn"></param>
    /// <param name="_startRow"></param>
    /// <param name="_targetColumn"></param>
    /// <param name="_targetRow"></param>
    /// <returns></returns>
    public List<LevelTilePro> GetShortestWayFromTo(int _startColumn, int _startRow, int _targetColumn, int _targetRow)
    {
        // A new list is created on each call because the finished list is handed to the caller and
        // the field is then cleared.
        m_wayToTarget = new List<LevelTilePro>(20);
        m_wayStartTile = GetTileByPos(_startColumn, _startRow);
        LevelTilePro target = GetTileByPos(_targetColumn, _targetRow);
        m_wayWorkQueue.Clear();
        // The search runs from the target, so each reached tile's m_prevTile points one step
        // closer to the target, and the way is then read forward from the start.
        setNeighBoorBS(target);

        LevelTilePro prevTile = m_wayStartTile;
        // Example: with start (0,0) and target (2,0) on an open row, the loop adds (0,0) and (1,0)
        // and stops at the target, which is added below for a list of three tiles.
        for (; prevTile != null && prevTile != target; prevTile = prevTile.m_prevTile)
        {
            m_wayToTarget.Add(prevTile);
        }

        if (prevTile == target)
        {
            m_wayToTarget.Add(target);
        }
        else
        {
            m_wayToTarget.Clear(); // start not reachable from the target (or off the grid): no way
        }

        List<LevelTilePro> ret = m_wayToTarget;

        m_wayStartTile = null;
        m_wayToTarget = null;
        // Clears marks and back links on every tile; without this the next query would find tiles
        // still marked and reach nothing.
        resetWaySearch();

        return ret;
    }

    internal void resetWaySearch()
    {
        m_wayWorkQueue.Clear();
        for (int k = 0; k < this.Tiles.Count; ++k)
        {
            List<LevelTilePro> row = this.Tiles[k];
            for (int i = 0; i < row.Count; ++i)
            {
                row[i].resetWayInfo();
            }
        }
    }

    /// <summary>
    /// Processes one tile, then calls itself on the next dequeued tile until the start is dequeued
    /// or the queue is empty.
    /// </summary>
    private void setNeighBoorBS(LevelTilePro _tile)
    {
        if (m_wayStartTile == _tile)
        {
            return;
        }

        LevelTilePro up = GetTileByPos(_tile.m_column, _tile.m_row - 1);
        LevelTilePro left = GetTileByPos(_tile.m_column - 1, _tile.m_row);
        LevelTilePro right = GetTileByPos(_tile.m_column + 1, _tile.m_row);
        LevelTilePro down = GetTileByPos(_tile.m_column, _tile.m_row + 1);

        // A neighbour is queued at most once, because setPrevTile marks it and the m_marked test
        // keeps later tiles from overwriting its back link. The tile above is accepted only if its
        // character is empty, while the sideways tiles only need to avoid x and T.
        if (up != null && up.m_marked == false && up.m_char == string.Empty)
        {
            m_wayWorkQueue.Enqueue(up);
            up.setPrevTile(_tile);
        }

        if (left != null && left.m_marked == false && flyThroughAllowed(left))
        {
            m_wayWorkQueue.Enqueue(left);
            left.setPrevTile(_tile);
        }

        if (right != null && right.m_marked == false&& flyThroughAllowed(right))
        {
            m_wayWorkQueue.Enqueue(right);
            right.setPrevTile(_tile);
        }

        // The tile below is accepted only when the current tile's character is empty and the lower
        // tile avoids x and T.
        if (down != null && down.m_marked == false &&
            _tile.m_char == string.Empty &&
            flyThroughAllowed(down))
        {
            m_wayWorkQueue.Enqueue(down);
            down.setPrevTile(_tile);
        }

        if (m_wayWorkQueue.Count != 0)
        {
            setNeighBoorBS(m_wayWorkQueue.Dequeue());
        }
    }


    /// <summary>
    /// Treats x and T as blocking; every other character, including the empty one, passes.
    /// </summary>
    private bool flyThroughAllowed(LevelTilePro _tile)
    {
        return _tile.m_char != "x" && _tile.m_char != "T";
    }

    public void RegisterConcreteEntity(ConcreteEntity _entity)
    {
        // Dictionary.Add throws if an entity with the same id is already registered.
        m_concreteEntities.Add(_entity.m_staticData.m_entityId, _entity);

        if(_entity.RememberSpawnedEntitiesByType)
        {
            if(m_concreteEntitiesByType == null)
            {
                m_concreteEntitiesByType = new Dictionary<EntityType, List<ConcreteEntity>>();
            }

            // Groups are keyed by the static data's Type, and the first entity of a type creates
            // its list.
            if(m_concreteEntitiesByType.TryGetValue(_entity.m_staticData.Type, out List<ConcreteEntity> list))
            {
                list.Add(_entity);
            }
            else
            {
                list = new List<ConcreteEntity>(8);
                list.Add(_entity);
                m_concreteEntitiesByType[_entity.m_staticData.Type] = list;
            }
        }
    }

    public ConcreteEntity GetConcreteEntity(string _entityId)
    {
        if(m_concreteEntities.TryGetValue(_entityId, out ConcreteEntity foundEntity))
        {
            return foundEntity;
        }

        return null;
    }

    public List<ConcreteEntity> GetSpawnedConcreteEntities(EntityType _type)
    {
        // Returns null and logs both when no entity opted in and when none of this type was
        // registered; otherwise it returns the stored list itself, so changes to it show up in
        // later calls.
        if(m_concreteEntitiesByType == null || !m_concreteEntitiesByType.ContainsKey(_type))
        {
            Debug.LogErrorFormat("To get entites of type {0}, override RememberSpawnedEntitiesByType property to true of the corresponding class.", _type);
            return null;
        }

        return m_concreteEntitiesByType[_type];
    }

    
    private bool IsValidFrontDecoTile(LevelTilePro _levelTile)
    {
        // A tile qualifies only if it is an x tile, is not yet claimed for deco and has no
        // position id in the positions grid.
        if(_levelTile != null && _levelTile.m_char == "x" &&
            _levelTile.MarkedDeco == false &&
            String.IsNullOrEmpty(m_positionsGrid.m_rowsData[_levelTile.m_row][_levelTile.m_column]))
        {
            return true;
        }

        return false;
    }
    #endregion methods
}

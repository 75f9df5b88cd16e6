/*
 * Converts between grid coordinates and world positions on the arena's XZ plane, reads the current
 * arena's grid size from the level data, and measures grid distances. Columns advance along +x and
 * rows along -z, each by CArenaBuilder.TILE_SIZE, so row 0 column 0 has its top-left corner at the
 * world origin. World-to-grid conversion uses floor division, which inverts that corner mapping.
 * Nearest-entity and nearest-coordinate queries go to one shared DistanceHelper, which ranks
 * candidates by path cost. Size and bounds queries look up CArenaBuilder.Instance.CurrentArenaId
 * on every call, so they always follow whichever arena is current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Data;
using Data.Arena;
using Assets.LevelManager.LevelDataModel;

using Rewired;

using Game.Arena;

namespace Game.Arena
{
  public static class ArenaGridHelper
  {
    //--- Attributes ---------------------------------------------------------
    #region Attributes

    private static Vector3 VEC3 = new Vector3();
    /// <summary>
    /// Scratch coordinate filled and returned by GetTileByWorldPos. VEC3 above does the same job
    /// for every grid-to-world method; those methods assign only x and z, so every returned
    /// position has y = 0, and callers receive a copy because Vector3 is a struct.
    /// </summary>
    private static SGridCoord s_GridCoord = new SGridCoord();
    #endregion

    private const int MOVE_STRAIGHT_COST = 1;
    private const int MOVE_DIAGONAL_COST = 1;
    //--- Methods (static) ---------------------------------------------------
    #region Methods (static)

    private static DistanceHelper s_distanceHelper = new DistanceHelper();

    /// <summary>
    /// Finds the nearest entities.
    /// </summary>
    /// <returns>The nearest entities.</returns>
    /// <param name="_sourcePoint">Source point.</param>
    /// <param name="_candidates">Candidates.</param>
    public static List<T> FindNearestEntities<T>(SGridCoord _sourcePoint, List<T> _candidates, CTileValidator _tileValidator)
        where T : ConcreteEntity
    {
       // One DistanceHelper instance serves every caller, so its scratch cost dictionaries are
       // reused from one query to the next.
       return s_distanceHelper.FindNearestEntities(_sourcePoint, _candidates, _tileValidator);
    }

    /// <summary>
    /// Finds the nearest coordinates.
    /// </summary>
    /// <returns>The nearest coordinates.</returns>
    /// <param name="_sourcePoint">Source point.</param>
    /// <param name="_candidates">Candidates.</param>
    public static List<SGridCoord> FindNearestCoords(SGridCoord _sourcePoint, List<SGridCoord> _candidates, CTileValidator _tileValidator)
    {
      return s_distanceHelper.FindNearestCoords(_sourcePoint, _candidates, _tileValidator);
    }

    /// <summary>
    /// Gets the grid position in world position.
    /// </summary>
    /// <returns>The position in world position.</returns>
    /// <param name="_coord">Coord.</param>
    public static Vector3 GridTo3DPos(SGridCoord _coord) {
        return GridTo3DPos(_coord.Row, _coord.Column);
    }
    /// <summary>
    /// Gets the grid position in world position.
    /// </summary>
    /// <returns>The position in world position.</returns>
    /// <param name="_row">Row.</param>
    /// <param name="_column">Column.</param>
    public static Vector3 GridTo3DPos(int _row, int _column) {
        // Gives the top-left corner of the tile. For example, with a tile size of 2, row 3 column
        // 1 gives x = 2 and z = -6.
        VEC3.x = CArenaBuilder.TILE_SIZE * _column;
        VEC3.z = -CArenaBuilder.TILE_SIZE * _row;

        return VEC3;
    }
    /// <summary>
    /// Gets the position of the center of the tile.
    /// </summary>
    /// <returns>The position in world position.</returns>
    /// <param name="_coord">Coord.</param>
    public static Vector3 GridCenterTo3DPos(this SGridCoord _coord)
    {
        return GridCenterTo3DPos(_coord.Row, _coord.Column);
    }
    /// <summary>
    /// Gets the position of the center of the tile.
    /// </summary>
    /// <returns>The position in world position.</returns>
    /// <param name="_row">Row.</param>
    /// <param name="_column">Column.</param>
    public static Vector3 GridCenterTo3DPos(int _row, int _column) {
        // Offsets half a tile to the right of the corner and half a tile toward the next row. With
        // a tile size of 2, row 3 column 1 gives (3, 0, -7).
        VEC3.x = CArenaBuilder.TILE_SIZE * _column + CArenaBuilder.TILE_SIZE/2f;
        VEC3.z = -CArenaBuilder.TILE_SIZE * _row - CArenaBuilder.TILE_SIZE/2f;

        return VEC3;
    }
    /// <summary>
    /// Gets the grid position in world position.
    /// </summary>
    /// <returns>The position in world position.</returns>
    /// <param name="_row">Row.</param>
    /// <param name="_column">Column.</param>
    public static Vector3 GridTo3DPos(int _row, int _column, ETileGridSnapPoint _snapPoint)
    {
      // Top edges lie at z = -TILE_SIZE*row and bottom edges one tile further along -z. Left edges
      // lie at x = TILE_SIZE*column and right edges one tile further along +x. Any value without a
      // case, such as MiddleCenter, falls to the default and gives the tile center.
      switch (_snapPoint)
      {
        case ETileGridSnapPoint.BottomCenter:
          VEC3.x = CArenaBuilder.TILE_SIZE * _column + CArenaBuilder.TILE_SIZE / 2f;
          VEC3.z = -CArenaBuilder.TILE_SIZE * _row - CArenaBuilder.TILE_SIZE;
          break;
        case ETileGridSnapPoint.TopCenter:
          VEC3.x = CArenaBuilder.TILE_SIZE * _column + CArenaBuilder.TILE_SIZE / 2f;
          VEC3.z = -CArenaBuilder.TILE_SIZE * _row;
          break;
        case ETileGridSnapPoint.LeftCenter:
          VEC3.x = CArenaBuilder.TILE_SIZE * _column;
          VEC3.z = -CArenaBuilder.TILE_SIZE * _row - CArenaBuilder.TILE_SIZE / 2f;
          break;
        case ETileGridSnapPoint.RightCenter:
          VEC3.x = CArenaBuilder.TILE_SIZE * _column + CArenaBuilder.TILE_SIZE;
          VEC3.z = -CArenaBuilder.TILE_SIZE * _row - CArenaBuilder.TILE_SIZE / 2f;
          break;
        case ETileGridSnapPoint.BottomLeft:
          VEC3.x = CArenaBuilder.TILE_SIZE * _column;
          VEC3.z = -CArenaBuilder.TILE_SIZE * _row - CArenaBuilder.TILE_SIZE;
          break;
        case ETileGridSnapPoint.BottomRight:
          VEC3.x = CArenaBuilder.TILE_SIZE * _column + CArenaBuilder.TILE_SIZE;
          VEC3.z = -CArenaBuilder.TILE_SIZE * _row - CArenaBuilder.TILE_SIZE;
          break;
        case ETileGridSnapPoint.TopLeft:
          VEC3.x = CArenaBuilder.TILE_SIZE * _column;
          VEC3.z = -CArenaBuilder.TILE_SIZE * _row;
          break;
        case ETileGridSnapPoint.TopRight:
          VEC3.x = CArenaBuilder.TILE_SIZE * _column + CArenaBuilder.TILE_SIZE;
          VEC3.z = -CArenaBuilder.TILE_SIZE * _row;
          break;
        default:
          VEC3.x = CArenaBuilder.TILE_SIZE * _column + CArenaBuilder.TILE_SIZE / 2f;
          VEC3.z = -CArenaBuilder.TILE_SIZE * _row - CArenaBuilder.TILE_SIZE / 2f;
          break;
      }

      return VEC3;
    }

    public static SGridCoord GetTileByWorldPos(Vector3 _pos)
    {
        // Floor division keeps every point inside a tile on that tile and maps negative
        // coordinates to negative indices. With a tile size of 2, x = 3.9 gives column 1, z = -0.5
        // gives row 0, and x = -0.1 gives column -1.
        s_GridCoord.Column = Mathf.FloorToInt(_pos.x / CArenaBuilder.TILE_SIZE);
        s_GridCoord.Row = Mathf.FloorToInt(-_pos.z / CArenaBuilder.TILE_SIZE);

        return s_GridCoord;
    }

    public static Vector2 GetTotalGridSize(bool _cropped = false)
    {
        // Only the uncropped size is available; passing true throws NotImplementedException.
        if (_cropped)
          throw new System.NotImplementedException();

        var levelData = LevelDataModel.Instance.GetArenaData(CArenaBuilder.Instance.CurrentArenaId);

        var xSize = levelData.Contents.GridDatasContainer.ColumnCount;
        var ySize = levelData.Contents.GridDatasContainer.RowCount;

        // This is the world extent of the whole grid: x spans the columns along world x, and y
        // spans the rows, which run along world -z.
        return new Vector2
        {
            x = xSize * CArenaBuilder.TILE_SIZE,
            y = ySize * CArenaBuilder.TILE_SIZE
        };
    }

    public static Vector2Int GetGridDimensions() {
        var levelData = LevelDataModel.Instance.GetArenaData(CArenaBuilder.Instance.CurrentArenaId);

        var xSize = levelData.Contents.GridDatasContainer.ColumnCount;
        var ySize = levelData.Contents.GridDatasContainer.RowCount;

        // The counts are in tiles, not world units: x is the column count and y the row count.
        return new Vector2Int {
            x = xSize,
            y = ySize
        };
    }

    public static bool IsGridPosInBounds(this SGridCoord _coord)
    {
      if (!_coord.IsValid)
        return false;

      var levelData = LevelDataModel.Instance.GetArenaData(CArenaBuilder.Instance.CurrentArenaId);

      var xSize = levelData.Contents.GridDatasContainer.ColumnCount;
      // Apart from IsValid, only the upper limits are checked. For example, with 8 columns, column
      // 7 passes and column 8 fails.
      if (_coord.Column > xSize - 1) return false;

      var ySize = levelData.Contents.GridDatasContainer.RowCount;
      if (_coord.Row > ySize - 1) return false;

      return true;
    }

    public static SGridCoord GetNormalizedGridPos(SGridCoord _coord)
    {
      // Out-of-range coordinates are replaced by SGridCoord.Invalid, not clamped.
      if (IsGridPosInBounds(_coord))
        return _coord;

      return SGridCoord.Invalid;
    }

    public static int CalcDistanceCost(SGridCoord a, SGridCoord b) {
        // Diagonal and straight steps cost the same, so the result equals the larger axis
        // difference. The min counts the diagonal steps and the absolute difference counts the
        // straight steps left over: columns 2 apart and rows 5 apart give 2 + |2 - 5| = 5.
        int xDiff = Mathf.Abs(a.Column - b.Column);
        int yDiff = Mathf.Abs(a.Row - b.Row);
        int diagCost = Mathf.Abs(xDiff - yDiff);
        return Mathf.Min(xDiff, yDiff) + diagCost;
    }

    #endregion

    }
}

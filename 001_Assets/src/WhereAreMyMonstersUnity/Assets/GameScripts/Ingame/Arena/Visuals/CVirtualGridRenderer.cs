/*
 * Keeps the arena's floor tile visuals in step with a behaviour mode's tile states and with the
 * cursor. Initialize indexes the child CFloorTileVisual components into a row-by-column grid, and
 * it must run before any update, because OnGridDataUpdate and the cursor handler read that grid.
 * BindToBehaviourMode moves the GridStates change subscription to the new mode and repaints; with
 * no mode bound, every tile shows NONE. A cursor event first unhighlights the previous tile, then
 * highlights the tile under an active, valid cursor when that tile is level base.
 */
using System;
using DG.Tweening;
using Game;
using Game.Arena;
using UnityEngine;
public class CVirtualGridRenderer : CEventBusComponent
{
    private CBehaviourMode CurrentBehaviourMode { get; set; }

    private CFloorTileVisual[,] m_grid;

    private CFloorTileVisual[] m_floorTiles;

    private CFloorTileVisual m_cursorHighlighted;

    public void Initialize()
    {
        Vector2Int gridDimensions = ArenaGridHelper.GetGridDimensions();
        // Rows come from dimension y and columns from x, matching the [Row, Column] indexing
        // below. Each child tile's Row and Column must lie inside these dimensions.
        this.m_grid = new CFloorTileVisual[gridDimensions.y, gridDimensions.x];
        this.m_floorTiles = base.transform.GetComponentsInChildren<CFloorTileVisual>();
        this.m_floorTiles.ForEach(delegate(CFloorTileVisual _tile)
        {
            this.m_grid[_tile.Row, _tile.Column] = _tile;
        });
        this.OnGridDataUpdate();
    }

    public CFloorTileVisual GetTile(SGridCoord _coord)
    {
        return this.m_grid[_coord.Row, _coord.Column];
    }

    public void BindToBehaviourMode(CBehaviourMode _mode)
    {
        if (this.CurrentBehaviourMode != null)
        {
            this.CurrentBehaviourMode.GridStates.OnChanged -= new Action(this.OnGridDataUpdate);
        }
        this.CurrentBehaviourMode = _mode;
        if (this.CurrentBehaviourMode != null)
        {
            this.CurrentBehaviourMode.GridStates.OnChanged += new Action(this.OnGridDataUpdate);
        }
        // Repaints at once so the tiles show the new mode, or NONE for null, without waiting for a
        // change event.
        this.OnGridDataUpdate();
    }

    private void OnDestroy()
    {
        if (this.CurrentBehaviourMode != null)
        {
            this.CurrentBehaviourMode.GridStates.OnChanged -= new Action(this.OnGridDataUpdate);
            this.CurrentBehaviourMode = null;
        }
        base.OnDestroy();
    }

    private void OnGridDataUpdate()
    {
        if (this.CurrentBehaviourMode == null)
        {
            this.m_floorTiles.ForEach(delegate(CFloorTileVisual _tile)
            {
                _tile.Display(EBehaviourGridTileState.NONE);
            });
        }
        else
        {
            this.CurrentBehaviourMode.GridStates.ForEach(delegate(CGridTileStateBehaviourMode _tileData)
            {
                int column = _tileData.Column;
                int row = _tileData.Row;
                // States beyond the grid's row or column count, or on cells with no tile, are
                // skipped.
                if (row < this.m_grid.GetLength(0) && column < this.m_grid.GetLength(1))
                {
                    CFloorTileVisual tile = this.m_grid[row, column];
                    if (tile != null)
                    {
                        tile.Display(_tileData.State);
                    }
                }
            });
        }
    }

    public override INGAME_EVENT GetEventsOfInterest()
    {
        return INGAME_EVENT.CURSOR_GRIDPOS_CHANGED;
    }

    public override void OnIngameEvent(INGAME_EVENT _event, CEventBusParams _params)
    {
        if (CArenaSession.Instance == null)
        {
            return;
        }
        bool isCursorActive = CArenaSession.Instance.UIController.IsCursorActive;
        SGridCoord cursorPos = CArenaSession.Instance.UIController.GetCursorPos();
        // The previous highlight is cleared first. Moving the cursor off the level base, or
        // deactivating it, therefore leaves no tile white.
        if (m_cursorHighlighted != null)
        {
            m_cursorHighlighted.HighlightByCursor(false);
        }
        // A tile is highlighted only for a valid position, an active cursor and a tile that the
        // grid controller reports as level base.
        if (cursorPos.IsValid & isCursorActive && CArenaSession.Instance.GridController.IsTileLevelBase(cursorPos, false))
        {
            CFloorTileVisual tile = m_grid[cursorPos.Row, cursorPos.Column];
            if (tile != null)
            {
                tile.HighlightByCursor(true);
            }
            // Stored even when null, so the next event has no stale tile to unhighlight.
            this.m_cursorHighlighted = tile;
        }
    }
}

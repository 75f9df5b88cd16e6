/*
 * One grid cell that holds its layout character, its position and the per-search state that the
 * path search in DynamicLevelDataPro writes and clears.
 */
using UnityEngine;
using Assets.LevelManager.EditorSharedClasses;

public class LevelTilePro
{
    public int m_column;
    public int m_row;

    #region properties
    public string m_char { get; private set; }

    public LevelTilePro(string _char, int _column, int _row)
    {
        m_char = _char;
        m_column = _column;
        m_row = _row;
    }

    public bool m_marked { get; private set; }

    public bool MarkedDeco{ get; set; }

    public LevelTilePro m_prevTile { get; private set; }
    #endregion properties

    #region methods
    /// <summary>
    /// The first caller wins: once the tile is marked, later calls return false and leave the back
    /// link unchanged until resetWayInfo runs.
    /// </summary>
    public bool setPrevTile(LevelTilePro _tile)
    {
        if(m_marked)
        {
            return false;
        }

        m_marked = true;
        m_prevTile = _tile;
        return true;
    }

    public void resetWayInfo()
    {
        m_prevTile = null;
        m_marked = false;
    }
    #endregion methods
}

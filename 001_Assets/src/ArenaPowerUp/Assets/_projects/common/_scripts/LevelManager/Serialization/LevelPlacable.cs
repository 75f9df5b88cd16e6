using UnityEngine;
using Assets.LevelManager.EditorSharedClasses;
using Game;

public class LevelPlacable : MonoBehaviour
{
    #region properties
    /// <summary>
    /// the row that that this tile is situtated on
    /// </summary>
    public int Row { get; private set; }

    /// <summary>
    /// the position in the current row that this tile is situated on
    /// </summary>
    public int Column { get; private set; }
    #endregion properties

    #region members
    [SerializeField]
    protected Renderer m_renderer;

    #endregion members

    #region methods
    /// <summary>
    /// The default name puts the current object name before row and column; a custom pattern
    /// receives only row and column.
    /// </summary>
    public virtual void Initialize(int _row, int _col, string _namePattern = null)
    {
        Row = _row;
        Column = _col;

        if (string.IsNullOrEmpty(_namePattern))
        {
            name = "{0}_{1}_{2}".ReplaceTags(base.gameObject.name, _row, _col);
        }
        else
        {
            name = _namePattern.ReplaceTags(_row, _col);
        }
    }

    /// <summary>
    /// m_renderer must be assigned unless a subclass overrides this.
    /// </summary>
    public virtual Bounds GetBounds()
    {
        return m_renderer.bounds;
    }
    #endregion methods
}

/*
 * Creates path lines between grid positions or entities and keeps every line it created. Each path
 * is found with an entity-path validator and drawn by a new renderer instance. All active lines
 * are then restacked at increasing heights so they sit at distinct levels. For targets covering
 * several tiles, ConnectEntities first picks the edge tile facing the source.
 */
using System.Collections.Generic;
using Data.Arena;
using Game;
using Game.Arena;
using UnityEngine;

public class CPathRendererContainer : MonoBehaviour, ISimpleSessionAccess
{
    public CPathRenderer m_lineRendererPrefab;

    private const float HEIGHT_STEP = 0.01f;
    private List<CPathRenderer> m_activePaths;

    CTileValidatorEntityPath m_linePathValidator = new CTileValidatorEntityPath();

    public CPathRenderer ConnectEntities(ConcreteEntity _source, ConcreteEntity _target)
    {
        var posSource = _source.GridPos;
        var posTarget = _target.GridPos;
        var targetSnapPoint = ETileGridSnapPoint.MiddleCenter;

        // For a multi-tile target, the line ends on the edge tile facing the source. If the target
        // spans rows, a source at or above the target's row aims at the top-most tile's bottom,
        // and otherwise at the bottom-most tile's top. If it spans a single row, a source at or
        // left of the target's column ends at the left-most tile's right side, and otherwise at
        // the right-most tile's left.
        var targetIsMultiTile = _target.GridScope.Spots.Count > 1; 
        if (targetIsMultiTile)
        {
            var targetSpansRows = _target.GridScope.GetTopMost().Row != _target.GridScope.GetBottomMost().Row;
            if (targetSpansRows && posSource.Row <= _target.GridPos.Row)
            {
                posTarget = _target.GridScope.GetTopMost();
                targetSnapPoint = ETileGridSnapPoint.BottomCenter;
            }
            else if (targetSpansRows && posSource.Row >= _target.GridPos.Row)
            {

                posTarget = _target.GridScope.GetBottomMost();
                targetSnapPoint = ETileGridSnapPoint.TopCenter;
            }
            else if (posSource.Column <= _target.GridPos.Column)
            {
                posTarget = _target.GridScope.GetLeftMost();
                targetSnapPoint = ETileGridSnapPoint.RightCenter;
            }
            else if (posSource.Column >= _target.GridPos.Column)
            {
                posTarget = _target.GridScope.GetRightMost();
                targetSnapPoint = ETileGridSnapPoint.LeftCenter;
            }
        }

        return ConnectPositions(_source.GridPos, posTarget, targetSnapPoint);
    }

    public CPathRenderer ConnectPositions(SGridCoord _posSource, SGridCoord _posTarget, ETileGridSnapPoint _targetSnapPoint = ETileGridSnapPoint.MiddleCenter)
    {
        // Returns null and creates nothing when no path exists.
        var path = this.GridController().FindPath(_posSource, _posTarget, m_linePathValidator);
        if (!path.IsValid)
        {
            "could not find path".LogWarning();
            return null;
        }
        var pathRenderer = GameObjectExtensions.Instantiate(m_lineRendererPrefab, this.transform);
        if (m_activePaths == null)
        {
            m_activePaths = new List<CPathRenderer>();
        }
        m_activePaths.Add(pathRenderer);

        pathRenderer.DrawPath(path, _targetSnapPoint);
        UpdateHeights();
        return pathRenderer;
    }

    /// <summary>
    /// Places path i at (i + 1) * 0.01, e.g. three paths at 0.01, 0.02 and 0.03.
    /// </summary>
    private void UpdateHeights()
    {
        var height = HEIGHT_STEP;
        for (var i = 0; i < m_activePaths.Count; i++)
        {
            m_activePaths[i].transform.SetY(height, true);
            height += HEIGHT_STEP;
        }
    }
}

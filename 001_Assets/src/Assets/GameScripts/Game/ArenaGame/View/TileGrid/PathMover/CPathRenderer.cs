/*
 * Draws a grid path as a line: each tile becomes a world point at the renderer's own height, and
 * the last tile can snap to a chosen side instead of its center. An invalid path clears the line
 * and hides it.
 */
using System.Collections.Generic;
using Data.Arena;
using Game.Arena;
using UnityEngine;

public class CPathRenderer : MonoBehaviour
{
    public LineRenderer m_lineRenderer;

    public void Hide()
    {
        m_lineRenderer.enabled = false;
    }

    List<Vector3> m_tmpList = new List<Vector3>(20);

    internal void DrawPath(SGridPath _path, ETileGridSnapPoint _targetSnapPoint = ETileGridSnapPoint.MiddleCenter)
    {
        m_tmpList.Clear();

        if (_path.IsValid)
        {
            for (var i = 0; i < _path.Path.Count; i++)
            {
                var tileCoord = _path.Path[i];
                // Only the final tile uses the target snap point, so the line can end at an edge
                // of the target.
                var posTarget = tileCoord.ToWorldPos(i == _path.Path.Count - 1 ? _targetSnapPoint : ETileGridSnapPoint.MiddleCenter);
                posTarget.y = transform.position.y;
                m_tmpList.Add(posTarget);
            }
        }

        m_lineRenderer.positionCount = m_tmpList.Count;
        m_lineRenderer.SetPositions(m_tmpList.ToArray());
        // Hidden when the path produced no points.
        m_lineRenderer.enabled = (m_lineRenderer.positionCount > 0);
    }

    internal void ClearPath()
    {
        // Skips the redraw when the line is already empty.
        if (m_lineRenderer.positionCount == 0)
            return;
        DrawPath(SGridPath.Invalid, ETileGridSnapPoint.MiddleCenter);
    }
}

/*
 * Sizes the camera and cursor planes to cover the whole grid and centres both on it during the
 * build. This layer creates no per-tile content.
 */
using Assets.LevelManager.EditorSharedClasses;
using UnityEngine;

namespace Game.Arena
{
    public class CGridBaseLayerUIParser : CGridLayerParser
    {
        [SerializeField]
        Transform m_cursorPlane;
        [SerializeField]
        Transform m_cameraPlane;

        protected override void ParseTileContent(string _content, int _row, int _column)
        {
        }

        protected override void ProcessBuild(GridData gridData)
        {
            Vector2 blanketSize = ArenaGridHelper.GetTotalGridSize(false);
            m_cameraPlane.localScale = new Vector3(blanketSize.x, blanketSize.y, 1);
            m_cursorPlane.localScale = new Vector3(blanketSize.x, blanketSize.y, 1);

            // The grid extends along positive x and negative z, so the centre is at half width and
            // minus half depth.
            Vector3 center = new Vector3(blanketSize.x / 2f, 0f, -blanketSize.y / 2f);
            m_cameraPlane.position = center;
            m_cursorPlane.position = center;
        }

        /// <summary>
        /// The body is empty, so the base clearing does not run and the planes stay in place.
        /// </summary>
        public override void Clear()
        {
        }
    }
}

/*
 * Places corner and wall props around base-grid tiles that have content. Each tile is compared
 * against 3x3 neighbourhood patterns in the base grid data; the centre entry is the tile itself. A
 * matching pattern picks a snap point and rotation for the faction's corner or wall asset. Bridges
 * found on the positions layer change the wall choice: bridge walls go on the two sides along the
 * bridge, and no walls go on the other two sides.
 */
using Assets.LevelManager.EditorSharedClasses;
using Data.Arena;
using Game.Data;
using UnityEngine;

namespace Game.Arena
{

    public class CGridBaseLayerWallParser : CGridLayerParser
    {
        //pattern to check for corners
        int[] patternTL = new int[] { 0, 0, -1,
                                      0, 1, -1,
                                     -1, -1, -1 };

        int[] patternTL2 = new int[] { 0, 1, -1,
                                       1, 1, -1,
                                      -1, -1, -1 };

        int[] patternBR = new int[] { -1, -1, -1,
                                     -1, 1, 0,
                                     -1, 0, 0 };

        int[] patternBR2 = new int[] { -1, -1, -1,
                                      -1, 1, 1,
                                      -1, 1, 0 };

        int[] patternTR = new int[] { -1, 0, 0,
                                     -1, 1, 0,
                                     -1, -1, -1 };

        int[] patternTR2 = new int[] { -1, 1, 0,
                                      -1, 1, 1,
                                      -1, -1, -1 };

        int[] patternBL = new int[] { -1, -1, -1,
                                      0, 1, -1,
                                      0, 0, -1 };

        int[] patternBL2 = new int[] { -1, -1, -1,
                                      1, 1, -1,
                                      0, 1, -1 };

        //pattern to check for walls
        int[] patternT = new int[] { -1, 0, -1,
                                     -1, 1, -1,
                                     -1, -1, -1 }; //cross pattern with wall on top

        int[] patternR = new int[] { -1, -1, -1,
                                     -1, 1, 0,
                                     -1, -1, -1 }; //cross pattern with wall on right

        int[] patternB = new int[] { -1, -1, -1,
                                     -1, 1, -1,
                                     -1, 0, -1 }; //cross pattern with wall on bottom

        int[] patternL = new int[] { -1, -1, -1,
                                     0, 1, -1,
                                     -1, -1, -1 }; //cross pattern with wall on left

        /// <summary>
        /// Corners are placed before walls, and both read the same base grid data.
        /// </summary>
        protected override void ParseTileContent(string _content, int _row, int _column)
        {
            if (_content.NotNullOrEmpty())
            {
                GenerateCornersForTile(_content, _row, _column);
                GenerateWallsForTile(_content, _row, _column);
            }
        }

        private void GenerateCornersForTile(string _content, int _row, int _column)
        {
            // its hardcoded, because currently there are only corners of factory to be used
            GridData data = GridContainer.GetBaseGridData();
            CAssetDefinition assetDefinition = CArenaBuilder.Instance.ArenaFactionAssetDB.m_corners;

            // Without a corner asset no corners are placed, only a warning is logged, and wall
            // generation still runs.
            if (!assetDefinition)
            {
                StringExtensions.LogWarning("no corner assets defined");
                return;
            }

            // The four corner checks are independent, so one tile can receive several corners.
            // Rotations are 0° for top-left, 180° for bottom-right, 90° for top-right and −90° for
            // bottom-left.
            if (data.MatchesOneOfPatterns(_column, _row, patternTL, patternTL2))
            {
                assetDefinition.InstantiatePrefab(transform, _row, _column, ETileGridSnapPoint.TopLeft);
            }

            if (data.MatchesOneOfPatterns(_column, _row, patternBR, patternBR2))
            {
                Transform corner = assetDefinition.InstantiatePrefab(transform, _row, _column, ETileGridSnapPoint.BottomRight).transform;
                corner.rotation = Quaternion.Euler(0f, 180f, 0f);
            }

            if (data.MatchesOneOfPatterns(_column, _row, patternTR, patternTR2))
            {
                Transform corner = assetDefinition.InstantiatePrefab(transform, _row, _column, ETileGridSnapPoint.TopRight).transform;
                corner.rotation = Quaternion.Euler(0f, 90f, 0f);
            }

            if (data.MatchesOneOfPatterns(_column, _row, patternBL, patternBL2))
            {
                Transform corner = assetDefinition.InstantiatePrefab(transform, _row, _column, ETileGridSnapPoint.BottomLeft).transform;
                corner.rotation = Quaternion.Euler(0f, -90f, 0f);
            }
        }

        private void GenerateWallsForTile(string _content, int _row, int _column)
        {
            // its hardcoded, because currently there are only corners of factory to be used
            GridData data = GridContainer.GetBaseGridData();
            // All four sides start with the faction's standard wall asset; a bridge on this cell
            // may replace or clear them.
            CAssetDefinition assetDefinitionTop = CArenaBuilder.Instance.ArenaFactionAssetDB.m_walls;
            CAssetDefinition assetDefinitionRight = assetDefinitionTop;
            CAssetDefinition assetDefinitionBottom = assetDefinitionTop;
            CAssetDefinition assetDefinitionLeft = assetDefinitionTop;

            string resource = GridContainer.GetPositionsGridData().GetContent(_column, _row);
            if (!string.IsNullOrEmpty(resource))
            {
                EntityBase ground = GetGroundEntityForPosition(resource);
                if (ground != null 
                    && (ground.Type == EntityType.BreakableBridge || ground.Type == EntityType.SwitchableBridge))
                {
                    // This explicit cast throws InvalidCastException if the bridge entity does not
                    // implement IDirectionProvider.
                    EDirection direction = ((IDirectionProvider)ground).GetDirection();
                    // a the bridge is horizontally aligned
                    if (direction == EDirection.Right || direction == EDirection.Left)
                    {
                        // A horizontal bridge gets bridge walls on its left and right sides and
                        // nothing on top or bottom; a vertical bridge gets the reverse.
                        assetDefinitionTop = null;
                        assetDefinitionBottom = null;
                        assetDefinitionRight = assetDefinitionLeft = CArenaBuilder.Instance.ArenaFactionAssetDB.m_bridgeWalls;
                    }
                    // a the bridge is vertically aligned
                    else
                    {
                        assetDefinitionLeft = null;
                        assetDefinitionRight = null;
                        assetDefinitionTop = assetDefinitionBottom = CArenaBuilder.Instance.ArenaFactionAssetDB.m_bridgeWalls;
                    }
                }
            }

            ///---------------------------
            /// generate top wall
            ///---------------------------
            if (assetDefinitionTop != null
                && (assetDefinitionTop != CArenaBuilder.Instance.ArenaFactionAssetDB.m_walls
                    || data.MatchesPattern(_column, _row, patternT)))
            {
                assetDefinitionTop.InstantiatePrefab(transform, _row, _column, ETileGridSnapPoint.TopCenter);
            }

            ///---------------------------
            /// generate right wall
            ///---------------------------
            if (assetDefinitionRight != null
                && (assetDefinitionRight != CArenaBuilder.Instance.ArenaFactionAssetDB.m_walls
                    || data.MatchesPattern(_column, _row, patternR)))
            {
                Transform wall = assetDefinitionRight.InstantiatePrefab(transform, _row, _column, ETileGridSnapPoint.RightCenter).transform;
                // Wall rotations follow the side: 0° for top, 90° for right, 180° for bottom and
                // −90° for left.
                wall.rotation = Quaternion.Euler(0f, 90f, 0f);
            }

            ///---------------------------
            /// generate bottom wall
            ///---------------------------
            if (assetDefinitionBottom != null
                && (assetDefinitionBottom != CArenaBuilder.Instance.ArenaFactionAssetDB.m_walls
                    || data.MatchesPattern(_column, _row, patternB)))
            {
                Transform wall = assetDefinitionBottom.InstantiatePrefab(transform, _row, _column, ETileGridSnapPoint.BottomCenter).transform;
                wall.rotation = Quaternion.Euler(0f, 180f, 0f);
            }

            ///---------------------------
            /// generate left wall
            ///---------------------------
            if (assetDefinitionLeft != null
                && (assetDefinitionLeft != CArenaBuilder.Instance.ArenaFactionAssetDB.m_walls
                    || data.MatchesPattern(_column, _row, patternL)))
            {
                Transform wall = assetDefinitionLeft.InstantiatePrefab(transform, _row, _column, ETileGridSnapPoint.LeftCenter).transform;
                wall.rotation = Quaternion.Euler(0f, -90f, 0f);
            }
        }
    }
}

/*
 * Builds floor tile objects for each grid cell and keeps track of how tall they are. Each cell
 * with content gets a tile unless the positions layer puts a ground entity there. The tile comes
 * from a per-arena, per-cell prefab in Resources when one exists, and from the serialized default
 * prefab otherwise. Tiles are parented to this layer, centred on their cell and given the layer's
 * height. GetTileMaxHeight reads the tiles recorded in m_grid to report their top height.
 */
using UnityEngine;

namespace Game.Arena
{
    public class CGridBaseLayerFloorParser : CGridLayerParser
    {
        [SerializeField]
        private CMassiveFloorTile m_floorTilePrefab;
        private const string TILE_NAME_PATTERN = "MassiveFloorTile_{0}_{1}";

        private CMassiveFloorTile[,] m_grid;

        protected override void ParseTileContent(string _content, int _row, int _column)
        {
            // The positions layer is read with column before row, the reverse of this method's
            // parameter order.
            string positionContent = GridContainer.GetPositionsGridData().GetContent(_column, _row);
            // Cells whose position content resolves to a ground entity get no floor tile, so that
            // entity provides the ground there.
            if (!string.IsNullOrEmpty(positionContent)
                && GetGroundEntityForPosition(positionContent) != null)
            {
                return;
            }
            if (_content.NotNullOrEmpty())
            {
                GenerateFloorGridTile(_content, _row, _column);
            }
        }

        private void GenerateFloorGridTile(string _content, int _row, int _column)
        {
            // Resources.Load returns null when nothing exists at the path, which selects the
            // default prefab on the next line.
            CMassiveFloorTile res = LoadResource<CMassiveFloorTile>(GetFolder(true), TILE_NAME_PATTERN.ReplaceTags(_row, _column));
            CMassiveFloorTile go = res != null ? res.Instantiate(null) : m_floorTilePrefab.Instantiate(null);
            go.Initialize(_row, _column, TILE_NAME_PATTERN);
            go.transform.SetParent(transform);
            // calc tile position in world space
            Vector3 worldPositionOfGridElem = ArenaGridHelper.GridCenterTo3DPos(_row, _column);
            // The cell centre supplies x and z, but the height is taken from this layer's
            // transform.
            worldPositionOfGridElem.y = transform.position.y;
            go.transform.position = worldPositionOfGridElem;
            // Tiles are only recorded for height lookups when the array has been allocated.
            if (m_grid != null)
            {
                m_grid[_row, _column] = go;
            }
        }

        private string GetTilePath(int _row, int _column, bool _resourcesAsRoot)
        {
            string name = TILE_NAME_PATTERN.ReplaceTags(_row, _column);
            // With the Resources root the path has no extension, as Resources.Load expects; with
            // the asset root ".prefab" is appended.
            return GetFolder(_resourcesAsRoot) + name + (_resourcesAsRoot ? "" : ".prefab");
        }

        private string GetFolder(bool _resourcesAsRoot)
        {
            string packageId = CArenaBuilder.Instance.CurrentArenaId.m_packageId;
            int arenaIdx = CArenaBuilder.Instance.CurrentArenaId.m_arenaIdx;
            string rootPath = _resourcesAsRoot ? "Data/LevelData/" : "Assets/Data/Resources/Data/LevelData/";
            // Example: package "pkgA", arena index 3 and the Resources root give
            // "Data/LevelData/pkgA/assets/floortiles/3/".
            return string.Format("{0}{1}/assets/floortiles/{2}/", rootPath, packageId, arenaIdx);
        }

        private T LoadResource<T>(string _resourceBasedPath, string _fileName) where T : Object
        {
            return Resources.Load<T>(_resourceBasedPath + _fileName);
        }

        public float GetTileMaxHeight(SGridCoord _coord)
        {
            // Out-of-bounds coordinates, an unallocated grid and empty cells all report a height
            // of 0.
            if (!ArenaGridHelper.IsGridPosInBounds(_coord) || m_grid == null)
            {
                return 0;
            }
            else
            {
                CMassiveFloorTile tile = m_grid[_coord.Row, _coord.Column];
                if (!tile)
                {
                    return 0f;
                }

                else if (tile.m_highestRenderer)
                {
                    // A designated highest renderer, when set, decides the height without scanning
                    // children.
                    return tile.m_highestRenderer.bounds.max.y;
                }
                else
                {
                    Renderer[] rs = tile.GetComponentsInChildren<Renderer>();

                    // The scan starts from 0, so renderers lying wholly below y=0 report 0.
                    // Example: child tops at 0.4 and 1.2 give 1.2; tops at -0.3 only give 0.
                    float max = 0f;
                    float current = 0f;
                    for (int i = 0; i < rs.Length; i++)
                    {
                        current = rs[i].bounds.max.y;
                        if (current > max)
                        {
                            max = current;
                        }
                    }
                    return max;
                }
            }
        }
    }
}

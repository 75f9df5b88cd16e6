/*
 * Places one floor tile visual on every cell with content. It then shifts each tile by an offset
 * worked out from the tile's bounds, then resets its height to 0.
 */
using UnityEngine;

namespace Game.Arena
{

    public class CGridBaseLayerParser : CGridLayerParser
    {
        public const string BLOCKED = "baseBlock";

        [SerializeField]
        private CFloorTileVisual m_floorTile;

        protected override void ParseTileContent(string _content, int _row, int _column)
        {
            if (_content.NotNullOrEmpty())
            {
                GenerateVirtualGridTile(_content, _row, _column);
            }
        }

        private void GenerateVirtualGridTile(string _content, int _row, int _column)
        {
            CFloorTileVisual tile = m_floorTile.Instantiate(null);
            tile.transform.position = ArenaGridHelper.GridTo3DPos(_row, _column);
            tile.transform.SetParent(transform);
            tile.Initialize(_row, _column, null);

            // this is a special offset for the floor tile visual (because of no real corner represenation)
            Vector3 fix = new Vector3();
            Vector3 min = tile.GetBounds().min;
            // x becomes 2·position.x − min.x, while z becomes min.z. Example: position (4, _, -2)
            // with bounds min (3.5, _, -2.5) moves to (4.5, 0, -2.5).
            fix.x = tile.transform.position.x + (tile.transform.position.x - min.x);
            fix.z = tile.transform.position.z - (tile.transform.position.z - min.z);
            fix.y = 0;
            tile.transform.position = fix;
        }
    }
}

/*
 * Tracks a tile's height as the highest value reported by the entities registered on it, plus a
 * method marked obsolete that reads the floor parser's maximum for the tile instead. Both
 * computations start again from zero, so neither stores a value below zero.
 */
using UnityEngine;

namespace Game.Arena
{
    public class CGridTileStateHeights : CGridTileState, ISimpleSessionAccess
    {
        public float Height { get; set; }

        CGridBaseLayerFloorParser m_massiveFloorHolder;

        protected override void Initialized()
        {
            // Each tile searches the scene for the floor parser once, during initialization; if no
            // parser exists, the field stays null and the obsolete recalculation leaves Height at
            // zero.
            m_massiveFloorHolder = Object.FindObjectOfType<CGridBaseLayerFloorParser>();
        }

        [System.Obsolete("cursor intersection should be allowed now")]
        internal void ReCalculateHeightByBlockables()
        {
            Height = 0;

            if(m_massiveFloorHolder)
            {
                var maxHeight = m_massiveFloorHolder.GetTileMaxHeight(Coord);
                if (maxHeight > Height)
                {
                    Height = maxHeight;
                }
            }
        }

        internal void ReCalculateHeight()
        {
            Height = 0;

            var entityIds = this.GridController().GetEntityIds(Coord, false);

            float entityHeight = 0;

            for (int i = 0; i < entityIds.Count; i++)
            {
                var curEntityId = entityIds[i];

                entityHeight = this.EntityController()
                    .GetEntity(curEntityId)
                    .GetMaxHeight();

                if (entityHeight > Height)
                {
                    Height = entityHeight;
                }
            }
        }
    }
}

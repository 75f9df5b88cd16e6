/*
 * After base initialization, puts the faction's first floor-tile material on a renderer. It uses
 * the assigned highest renderer if set, otherwise this object's own renderer. Nothing changes if
 * no renderer or no material is found.
 */
using Game.Arena;
using UnityEngine;
public class CMassiveFloorTile : LevelPlacable
{
    public Renderer m_highestRenderer;
    public override void Initialize(int _row, int _col, string _namePattern = null)
    {
        base.Initialize(_row, _col, _namePattern);
        Renderer renderer = this.m_highestRenderer;
        if (renderer == null)
        {
            renderer = base.GetComponent<Renderer>();
        }
        if (renderer)
        {
            Material material = CArenaBuilder.Instance.ArenaFactionAssetDB.m_floorTiles.GetMaterial(0);
            if (material)
            {
                renderer.material = material;
            }
        }
    }
}

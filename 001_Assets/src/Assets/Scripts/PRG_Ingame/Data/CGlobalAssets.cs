/*
 * ScriptableObject, creatable from the asset menu, that bundles shared references: tile colours,
 * damage indicator, faction asset databases, effect and pointer prefabs, and mini UI sprites.
 * GetFactionDatabase resolves a faction through the mapping.
 */
using UnityEngine;

namespace Game
{
    [CreateAssetMenu(fileName = "GlobalAssets", menuName = "Global Assets/GlobalAssets")]
    public class CGlobalAssets : ScriptableObject
    {
        public CMappingTileStateToColor TileStateAppearance;
        public CDamageIndicator m_damageIndicator;
        public CMappingFactionToAssetDB FactionToAssetDBs;
        public GameObject FakerFx;
        public CMappingMiniTypeToSprite MiniUiSprites;
        public GameObject GridTilePointer;

        public CFactionAssetDatabase GetFactionDatabase(CTypes.EFaction _faction)
        {
            return FactionToAssetDBs.GetValue(_faction);
        }
    }
}

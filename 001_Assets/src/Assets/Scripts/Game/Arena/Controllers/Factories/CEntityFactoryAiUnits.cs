/*
 * Creates AI-controlled units. It picks the unit prefab from the faction's database by the
 * entity's unit type, instantiates it under the ForeignUnitsLayer container and sets owner id 1
 * before the shared unit setup. The faction is chosen in this order: cheat override, the entity's
 * own override, the World1 mirror rule, and finally the arena's faction theme.
 */
using Data.Arena;
using Game.Data;
using UnityEngine;

namespace Game.Arena
{
    public class CEntityFactoryAiUnits : CEntityFactoryUnits
    {
        #region OVERRIDES

        protected override ConcreteEntity DoCreate()
        {
            var data = Data as AIUnitEntity;
            var prefab = CGlobalAssetsProvider.Instance.GetFactionDatabase(GetFaction()).m_units.GetValue(data.m_unitType);
            var instance = prefab.InstantiatePrefab(GetParent(), Coords);
            return instance.GetOrAddComponent<ConcreteEntityAIUnit>();
        }

        protected override void OnEntityCreationCompleted(ConcreteEntity _entity)
        {
            (_entity as ConcreteEntityAIUnit).OwnerId = 1;
            // The owner is assigned before the base setup runs, so RegisterUnit in
            // CEntityFactoryUnits already sees owner 1.
            base.OnEntityCreationCompleted(_entity);
        }

        protected override string GetContainerTag()
        {
            return "ForeignUnitsLayer";
        }

        protected override CTypes.EFaction GetFaction()
        {
            if (CHEATS.OVERRIDE_OPPONENT_FACTION.IsActive())
            {
                return CheatManager.Instance.m_activeCheats.m_overrideOpponentFaction;
            }

            var unitData = Data as AIUnitEntity;

            if (unitData.m_overrideFaction != CTypes.EFaction.NONE)
            {
                return unitData.m_overrideFaction;
            }

            // World 1 is special case where the AI can have the opposite faction of the player (because of story)
            var session = this.Session();

            // In World1 the AI gets the opposite of the player's faction: a LAVA player faces
            // JUNGLE, and any other player faction faces LAVA.
            if (session.LevelData.ArenaId.m_packageId == "World1")
            {
                var faction = CZaltetixPlayerDataManager.Instance.PlayerFaction == CTypes.EFaction.LAVA 
                    ? CTypes.EFaction.JUNGLE
                    : CTypes.EFaction.LAVA;
                return faction;
            }

            return CArenaBuilder.Instance.FactionTheme;
        }

        #endregion
    }
}

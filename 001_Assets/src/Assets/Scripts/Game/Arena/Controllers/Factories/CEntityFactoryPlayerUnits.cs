/*
 * Creates the player's units in deck order. The deck is read once at construction, and each new
 * unit takes the deck entry at the index equal to the number of player units already present. A
 * unit-type override in the data fills an empty deck and allows creation past the deck's end;
 * without it, spawns past the end return null. Owner id is 0 and the faction is the player's.
 */
using UnityEngine;
using System.Collections.Generic;
using Data.Arena;

namespace Game.Arena
{
public class CEntityFactoryPlayerUnits : CEntityFactoryUnits
    {
        #region MEMBERS

        List<CTypes.EUnitType> m_deckBuffer;

        #endregion

        #region OVERRIDES

        public CEntityFactoryPlayerUnits()
        {
            // The list is fetched once per factory. The Add below writes into whatever list this
            // call returned.
            m_deckBuffer = CZaltetixPlayerDataManager.Instance.GetCurrentDeck();
        }

        protected override ConcreteEntity DoCreate()
        {
            var unitData = Data as PlayerUnitEntity;

            // An empty deck gets one entry: the override type if set, otherwise STARTER.
            if (m_deckBuffer.Count == 0)
            {
                var newUnitType = unitData.m_overrideUnitType == CTypes.EUnitType.NONE
                    ? CTypes.EUnitType.STARTER
                    : unitData.m_overrideUnitType;

                m_deckBuffer.Add(newUnitType);
            }

            // Example: deck [A, B] with one player unit present gives B. With two units present,
            // index 2 is out of bounds, so the result is null without an override and the override
            // type with one.
            var playerUnitCount = this.UnitController().GetPlayerUnitCount(CUnitController.EFilter.None);
            var isOutsideArenaCreationBounds = m_deckBuffer.IsOutsideBounds(playerUnitCount);
            var isOverridenByData = unitData.m_overrideUnitType != CTypes.EUnitType.NONE;
            
            if (isOutsideArenaCreationBounds && !isOverridenByData)
                return null;

            var unitType = m_deckBuffer.IsInsideBounds(playerUnitCount)
                ? m_deckBuffer[playerUnitCount]
                : unitData.m_overrideUnitType;

            
            var db = CGlobalAssetsProvider.Instance.FactionToAssetDBs.GetValue(GetFaction());
            var prefab = db.m_units.GetValue(unitType);
            var instance = prefab.InstantiatePrefab(GetParent(), Coords);
            var unit = instance.GetOrAddComponent<ConcreteEntityPlayerUnit>();
            unit.SetUnitType(unitType);
            return unit;
        }

        protected override void OnEntityCreationCompleted(ConcreteEntity _entity)
        {
            (_entity as ConcreteEntityPlayerUnit).OwnerId = 0;
            base.OnEntityCreationCompleted(_entity);
        }

        protected override string GetContainerTag()
        {
            return "OwnUnitsLayer";
        }

        protected override CTypes.EFaction GetFaction()
        {
            return CZaltetixPlayerDataManager.Instance.PlayerFaction;
        }

        #endregion
    }
}

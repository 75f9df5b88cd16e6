/*
 * Creates faker copies of an existing unit. The base unit is found through the copied entity id,
 * and the faker takes over its faction, unit type, owner and entity id. After the shared unit
 * setup, the creature config is replaced by one with 1 health. For enemy fakers, the base unit's
 * state is injected two updates later.
 */
using UnityEngine;
using Data.Arena;
using Game.Data;

namespace Game.Arena
{
    public class CEntityFactoryFakerUnits : CEntityFactoryUnits
    {
        /// <summary>
        /// Looks the base unit up again on every call. An entity that is not a ConcreteEntityUnit
        /// yields null here, and every caller then dereferences that null.
        /// </summary>
        ConcreteEntityUnit GetBaseUnit()
        {
            var unitData = Data as FakerUnitEntity;
            var baseUnitId = unitData.m_copiedEntityId;
            var baseUnit = this.EntityController().GetEntity(baseUnitId) as ConcreteEntityUnit;
            return baseUnit;
        }

        protected override ConcreteEntity DoCreate()
        {
            var baseUnit = GetBaseUnit();
            var db = CGlobalAssetsProvider.Instance.FactionToAssetDBs.GetValue(GetFaction());
            var prefab = db.m_units.GetValue(baseUnit.UnitType);
            var instance = prefab.InstantiatePrefab(GetParent(), Coords);
            var faker = instance.GetOrAddComponent<ConcreteEntityFakerUnit>();
            // m_fakeId records which entity this faker copies.
            faker.m_fakeId = baseUnit.EntityId;
            faker.OwnerId = baseUnit.OwnerId;
            faker.SetUnitType(baseUnit.UnitType);
            return faker;
        }

        protected override void OnEntityCreationCompleted(ConcreteEntity _entity)
        {
            // The base setup runs first and assigns the real config and full hp; the lines below
            // then overwrite both.
            base.OnEntityCreationCompleted(_entity);

            var unit = _entity as ConcreteEntityFakerUnit;
            var fakeConfig = new CCreatureData();
            fakeConfig.m_health = 1;
            unit.CreatureConfig = fakeConfig;
            unit.Hp = unit.MaxHp;  /// This is on purpose, we need to initialize the hp to max but as the config's hp is lower we got 1 as a result
            
            var baseUnit = GetBaseUnit();
            // The base unit is captured now. Its state is injected after two updates through the
            // timer manager, and only for enemy-owned fakers.
            if (unit.OwnerId == Constants.ENEMY_ID) // Only for enemy
                CTimerManager.Instance.AddWaitForUpdates(string.Empty, 2, _t => unit.InjectBaseUnitState(baseUnit));
        }

        protected override string GetContainerTag()
        {
            return "FakerUnitsLayer";
        }

        protected override CTypes.EFaction GetFaction()
        {
            return GetBaseUnit().Faction;
        }
    }
}

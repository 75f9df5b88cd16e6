/*
 * Shared setup for every unit factory once a unit exists. It assigns the creature config for the
 * unit's type and faction, fills hp to max, sets the faction, picks a special attack behaviour and
 * registers the unit with the unit controller. Subclasses supply the faction through GetFaction,
 * which is called several times here and so must give the same answer each time.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Game.Data;

namespace Game.Arena
{
    public abstract class CEntityFactoryUnits : CEntityFactoryBase, ISimpleSessionAccess
    {
        #region MEMBERS

        /// <summary>
        /// Special types that have their own behaviour class. Any other type falls back to
        /// CUnitSpecialAttackBehaviourDefault, built with that type.
        /// </summary>
        private Dictionary<ESpecialAttackType, Func<CUnitSpecialAttackBehaviour>> m_specialAttackFactories = new Dictionary<ESpecialAttackType, Func<CUnitSpecialAttackBehaviour>>
        { 
            { ESpecialAttackType.COMBAT_MODE, CUnitSpecialAttackBehaviourCombatMode.Create },
            { ESpecialAttackType.ENERGY_TRANSFER, CUnitSpecialAttackBehaviourEnergyTransfer.Create },
            { ESpecialAttackType.CREATE_FAKER, CUnitSpecialAttackBehaviourFaker.Create },
        };

        #endregion

        #region ABSTRACT

        protected abstract CTypes.EFaction GetFaction();

        #endregion

        #region OVERRIDES

        protected override void OnEntityCreationCompleted(ConcreteEntity _entity)
        {
            base.OnEntityCreationCompleted(_entity);

            var unit = _entity as ConcreteEntityUnit;
            unit.CreatureConfig = CStaticDataManager.Instance.GetCreatureConfig(unit.UnitType, GetFaction());
            unit.Hp = unit.MaxHp;
            unit.Faction = GetFaction();
            var specialType = CStaticDataManager.Instance.GetSpecialAttackData(unit.UnitType, unit.Faction).m_type;

            // The cheat replaces the data's special type, but the result still goes through the
            // same factory table.
            if (CHEATS.OVERRIDE_UNITS_SPECIAL.IsActive())
            {
                specialType = CheatManager.Instance.m_activeCheats.m_overrideSpecial;
            }

            Func<CUnitSpecialAttackBehaviour> factory = m_specialAttackFactories.GetValueOrNull(specialType);

            if (factory != null)
            {
                unit.SpecialAttackBehaviour = factory();
            }
            else
            {
                unit.SpecialAttackBehaviour = CUnitSpecialAttackBehaviourDefault.Create(specialType);
            }

            // Behaviours use ConcreteUnit in their checks and execution, so the back-reference is
            // set here, before the unit is registered.
            unit.SpecialAttackBehaviour.ConcreteUnit = unit;
            this.UnitController().RegisterUnit(unit);
        }

        #endregion
    }
}

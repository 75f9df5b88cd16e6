/*
 * Defines the arena entity data types built on EntityBase. These are abstract bases for
 * destructible and grid-snapping entities, plus concrete units, gates, triggers, walls, bridges
 * and traps. Most concrete types implement IDirectionProvider, and their GetDirection swaps an
 * unset direction (None) for a type-specific default. Types override EntityBase properties such as
 * BlocksPosition, ReplacesGround, Dimension and TileGridSnapPoint to describe how they sit on the
 * grid. Some also extend Equals to compare their own state fields.
 */
using System;
using Assets.GameScripts.Helpers.ExtensionMethods;
using Assets.LevelManager.EditorSharedClasses;
using Game.Arena;
using static Game.CTypes;
using UnityEngine;

namespace Data.Arena
{
    #region ABSTRACT
    /// <summary>
    /// Base for entities whose destruction state runs from MaxState down to 0.
    /// </summary>
    public abstract class DestructableEntity : EntityBase
    {
        public int m_destructionState;

        protected abstract int MaxState { get; }
        /// <summary>
        /// Only a state of exactly 0 counts as destroyed; a breakable bridge at 1 is damaged but
        /// not destroyed.
        /// </summary>
        public bool Destroyed => m_destructionState == 0;

        protected DestructableEntity()
        {
            // The base constructor calls the derived MaxState override, so each subclass starts at
            // its own maximum: 1 for a wall and 2 for a breakable bridge. MaxState must not rely
            // on anything a subclass constructor body sets, because that body has not run yet.
            m_destructionState = MaxState;
        }

        public override bool Equals(EntityBase _other)
        {
            var entity = _other as DestructableEntity;

            // Equal only if the base comparison holds and both have the same destruction state.
            return base.Equals(_other) && m_destructionState == entity.m_destructionState;
        }
    }

    public class GridSnapableEntityBase : EntityBase
    {
        /// <summary>
        /// Returned by the TileGridSnapPoint override, so each instance picks its own snap point.
        /// </summary>
        public ETileGridSnapPoint m_snapPoint;

        public override ETileGridSnapPoint TileGridSnapPoint
        {
            get { return m_snapPoint; }
        }
    }

    public class MovableEntityBase : GridSnapableEntityBase
    {
        public float m_speed = 5f;
    }
    #endregion

    #region CONCRETE

    public class PlayerUnitEntity : EntityBase, IDirectionProvider
    {
        public EUnitFlags m_flags;
        public EDirection m_direction = EDirection.Right;
        public EUnitType m_overrideUnitType = EUnitType.NONE;

        /// <summary>
        /// Falls back to Right when no direction was set.
        /// </summary>
        public EDirection GetDirection()
        {
            if (m_direction == EDirection.None)
                return EDirection.Right;

            return m_direction;
        }
    }

    public class AIUnitEntity : EntityBase, IDirectionProvider
    {
        public EDirection m_direction = EDirection.Left;
        public EUnitType m_unitType;
        public int m_hp = -1;
        public int m_spotRange = 10;
        public ESpotRangeBehaviour m_spotRangeBehaviour;
        public EAIBehaviour m_aiBehaviour;
        public EFaction m_overrideFaction = EFaction.NONE;

        /// <summary>
        /// AI units fall back to Left, the opposite of player units.
        /// </summary>
        public EDirection GetDirection()
        {
            if (m_direction == EDirection.None)
                return EDirection.Left;

            return m_direction;
        }
    }

    public class GateEntity : EntityBase, IDirectionProvider
    {
        public EDirection m_direction;
        public bool m_open = false;

        /// <summary>
        /// Gates always occupy a 1 by 2 footprint, whatever their direction.
        /// </summary>
        public override Vector2Int Dimension
        {
            get { return new Vector2Int(1, 2); }
        }

        public EDirection GetDirection()
        {
            // Unset gates face Down.
            if (m_direction == EDirection.None)
                return EDirection.Down;

            return m_direction;
        }

        public override bool Equals(EntityBase _other)
        {
            var entity = _other as GateEntity;

            // Adds the open state to the base comparison.
            return base.Equals(entity) && m_open == entity.m_open;
        }
    }

    public class TriggerEntity : EntityBase
    {
        public enum TriggerType
        {
            OneTimeTrigger,
            StayTrigger,
        }

        /// <summary>
        /// Defaults to a one-shot trigger. Each instance gets its own TimeLinesNavVO objects, so
        /// editing one trigger's navigation does not touch another's.
        /// </summary>
        public TriggerType m_switchType = TriggerType.OneTimeTrigger;
        public TimeLinesNavVO m_triggerTimelineNav = new TimeLinesNavVO();
        public TimeLinesNavVO m_noTriggerTimelineNav = new TimeLinesNavVO();

        public override bool BlocksPosition
        {
            get
            {
                return false;
            }
        }
    }

    public class FakerUnitEntity : EntityBase, IDirectionProvider
    {
        public string m_copiedEntityId;
        public EDirection m_direction = EDirection.Left;
        public int m_hp = 1;

        public EDirection GetDirection()
        {
            if (m_direction == EDirection.None)
                return EDirection.Left;

            return m_direction;
        }
    }

    /// <summary>
    /// Destructable walls, that block a grid position
    /// </summary>
    public class WallEntity : DestructableEntity, IDirectionProvider
    {
        /// <summary>
        /// entity can be in 2 states: destroyed / not-destroyed
        /// </summary>
        protected override int MaxState
        {
            get
            {
                // MaxState 1 gives two states: 1 while standing and 0 once destroyed.
                return 1;
            }
        }

        public EDirection m_direction = EDirection.Right;

        public EDirection GetDirection()
        {
            if (m_direction == EDirection.None)
                return EDirection.Right;

            return m_direction;
        }
    }

    /// <summary>
    /// A bridge that can be broken by characters.
    /// </summary>
    public class BreakableBridgeEntity : DestructableEntity, IDirectionProvider
    {
        public enum EDestructionState { A, B, C }

        public EDirection m_direction = EDirection.Right;

        public EDirection GetDirection()
        {
            if (m_direction == EDirection.None)
                return EDirection.Right;

            return m_direction;
        }

        /// <summary>
        /// The bridge reports that it replaces the ground tile of its position.
        /// </summary>
        public override bool ReplacesGround
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// entity can be in 3 states:
        /// (1st) intact
        /// (2nd) 1 hit -> cracks progress
        /// (3rd) 2nd hit -> breaks, destroys the field on the arena
        /// </summary>
        protected override int MaxState
        {
            get
            {
                // MaxState 2 gives the states 2, 1 and 0, matching the three stages above;
                // Destroyed becomes true at 0.
                return 2;
            }
        }
    }

    public class SwitchableBridgeEntity : EntityBase, IDirectionProvider
    {
        /// <summary>
        /// Starts inactive, and m_active is part of the Equals comparison below.
        /// </summary>
        public bool m_active = false;
        public EDirection m_direction = EDirection.Right;

        public override bool ReplacesGround
        {
            get
            {
                return true;
            }
        }

        public EDirection GetDirection()
        {
            if (m_direction == EDirection.None)
                return EDirection.Right;

            return m_direction;
        }

        public override bool Equals(EntityBase _other)
        {
            var entity = _other as SwitchableBridgeEntity;

            return base.Equals(_other) && m_active == entity.m_active;
        }
    }

    public class MovingTrapEntity : EntityBase
    {
        public override bool Equals(EntityBase _other)
        {
            // Adds nothing to the base comparison.
            return base.Equals(_other);
        }
    }

    public class StaticTrapEntity : EntityBase
    {
        public override bool BlocksPosition
        {
            get
            {
                return false;
            }
        }
    }
    #endregion
}

/*
 * Describes what an action aims at. STargetDesc ties a target to an entity, its entity id and a
 * grid coordinate. STargetCollection gathers those targets for one action and exposes their
 * coordinates through ICoordCollection. SContextDesc bundles a target with the acting unit, a
 * coordinate, a mini-modifier and a context action. Targets are added with AddTarget, reset with
 * Clear and read back as coordinates with GetCoords.
 */
using UnityEngine; 
using System.Collections;
using Game.Arena;
using static Game.CTypes;
using System.Collections.Generic;
using Game.Data;
using Game;

namespace Data.Arena
{
    public struct SContextDesc
    {
        public STargetDesc Target { get; set; }
        public ConcreteEntityUnit Unit { get; set; }
        public SGridCoord Coord { get; set; }

        public EMiniModifierType MiniModifier { get; set; }
        public EContextAction ContextAction { get; set; }
    }

    // this list contains all the targets selected for an action
    public class STargetCollection : ICoordCollection
    {
        // the actual targets
        public List<STargetDesc> m_targets;
        // an attached list of coordinates, used to be queried for ICoordCollection
        List<SGridCoord> m_coordsBuffer;

        /// <summary>
        /// The list is created on first use with room for 10, and duplicates are kept.
        /// </summary>
        public void AddTarget(STargetDesc _target)
        {
            if(m_targets == null)
            {
                m_targets = new List<STargetDesc>(10);
            }
            m_targets.Add(_target);
        }

        /// <summary>
        /// Empties the list but keeps it allocated, so a later AddTarget reuses its capacity.
        /// </summary>
        internal void Clear()
        {
            if (m_targets != null)
            {
                m_targets.Clear();
            }
        }

        /// <summary>
        /// Returns the same buffer instance on every call and refills it each time, so a list held
        /// from an earlier call changes under the caller. Targets with invalid coordinates are
        /// skipped: three targets with one invalid coord give two entries. With no targets yet it
        /// returns an empty list.
        /// </summary>
        public IList<SGridCoord> GetCoords()
        {
            if (m_coordsBuffer == null)
            {
                m_coordsBuffer = new List<SGridCoord>(m_targets != null ? m_targets.Count : 0);
            }
            else
            {
                m_coordsBuffer.Clear();
            }
            if (m_targets == null)
            {
                return m_coordsBuffer;
            }
            foreach(STargetDesc targetDesc in m_targets)
            {
                if(targetDesc.TargetCoord.IsValid)
                {
                    m_coordsBuffer.Add(targetDesc.TargetCoord);
                }
            }
            return m_coordsBuffer;
        }
    }

    public struct STargetDesc
    {
        public SGridCoord TargetCoord { get; private set; }
        public string TargetEntityId { get; private set; }

        public ConcreteEntity TargetEntityInstance { get; private set; }

        /// <summary>
        /// Copies the coordinate and entity id from the entity at the moment of the call, so a
        /// later move of the entity is not reflected in TargetCoord.
        /// </summary>
        public void SetEntity(ConcreteEntity _entity)
        {
            TargetEntityInstance = _entity;
            SetCoord(TargetEntityInstance.GridPos);
            TargetEntityId = TargetEntityInstance.m_staticData.m_entityId;
        }

        public void SetCoord(SGridCoord _coord)
        {
            TargetCoord = _coord;
        }

        internal static STargetDesc FromUnit(ConcreteEntityUnit _unit)
        {
            // STargetDesc is a struct, so SetEntity mutates this local copy, which is then
            // returned by value.
            STargetDesc desc = new STargetDesc();
            desc.SetEntity(_unit);
            return desc;
        }

        internal static STargetDesc FromEntity(ConcreteEntity _entity)
        {
            STargetDesc desc = new STargetDesc();
            desc.SetEntity(_entity);
            return desc;
        }

        /// <summary>
        /// A target counts as valid if any one of entity instance, entity id or coordinate is set,
        /// so a target with only a coordinate is valid too.
        /// </summary>
        public bool IsValid
        {
            get
            {
                // who is more valid? a guy with invalid coords?
                return (TargetEntityInstance != null) || TargetEntityId.NotNullOrEmpty() || TargetCoord.IsValid;
            }
        }
    }
}

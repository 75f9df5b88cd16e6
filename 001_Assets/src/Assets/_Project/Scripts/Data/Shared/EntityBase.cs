/*
 * Base for serializable entity records. It stores a class id, an id string and a numeric type. It
 * also provides grid-placement defaults that subclasses override: the entity blocks its cell, does
 * not replace the ground, is one by one in size and snaps to the middle centre.
 */
using System;
using UnityEngine;

namespace Data.Arena
{
    /// <summary>
    /// Static level data of an arena entity, read from the level JSON (see LevelJsonDataWrapper).
    /// </summary>
    [Serializable]
    public abstract class EntityBase
    {
        // "[Full.Type.Name]": LevelJsonDataWrapper reads the entity's type from it
        public string m_classId;
        public string m_entityId;
        public int m_entityType;

        protected EntityBase()
        {
            // GetType() gives the runtime subclass, so a subclass Foo.Bar writes "[Foo.Bar]",
            // including the namespace.
            m_classId = "[" + GetType() + "]";
        }

        public EntityType Type
        {
            // Cast without a range check: a number with no enum member gives an unnamed EntityType
            // value.
            get { return (EntityType)m_entityType; }
        }

        public virtual bool BlocksPosition
        {
            get { return true; }
        }

        public virtual bool ReplacesGround
        {
            get { return false; }
        }

        public virtual Vector2Int Dimension
        {
            get { return Vector2Int.one; }
        }

        public virtual ETileGridSnapPoint TileGridSnapPoint
        {
            get { return ETileGridSnapPoint.MiddleCenter; }
        }

        public EntityBase Clone()
        {
            // Shallow copy: reference-type fields are shared with the original.
            return (EntityBase)MemberwiseClone();
        }

        public virtual bool Equals(EntityBase _other)
        {
            // Compares only the runtime type and m_entityType. m_entityId and m_classId are
            // ignored, so two entities with different ids can be equal.
            return _other != null && _other.GetType() == GetType() && m_entityType == _other.m_entityType;
        }
    }
}

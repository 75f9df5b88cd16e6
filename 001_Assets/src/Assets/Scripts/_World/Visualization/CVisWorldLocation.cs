/*
 * Scene component for one location marker on the world map. The State setter shows exactly one of
 * the locked, current and unlocked objects. SetStars shows the first N star objects, and
 * SetSelected toggles a highlight. FetchIdFromGameObject reads a location id from the last
 * '_'-separated part of the GameObject's name.
 */
using System;
using Dralavia;
using UnityEngine;

namespace Game
{
    public class CVisWorldLocation : MonoBehaviour
    {
        public enum EState
        {
            LOCKED = 0,
            CURRENT,
            UNLOCKED
        }

        public GameObject GOLocked;
        public GameObject GOCurrent;
        public GameObject GOUnlocked;
        public GameObject GOSelected;
        public GameObject UnlockEffect;
        public GameObject[] Stars = new GameObject[3];

        /// <summary>
        /// Both stay -1 until assigned.
        /// </summary>
        private int m_LocationId = -1;
        private int m_SequenceIdx = -1;

        private EState m_State = EState.LOCKED;

        private CVisWorldContinent m_Continent;

        public int LocationId
        {
            get
            {
                return m_LocationId;
            }
            set
            {
                m_LocationId = value;
            }
        }

        public int SequenceIdx
        {
            get { return m_SequenceIdx; }
            set { m_SequenceIdx = value; }
        }

        public EState State
        {
            get
            {
                return m_State;
            }
            set
            {
                m_State = value;
                // Setting State always refreshes all three objects, even when the value is
                // unchanged, so it also resyncs the visuals.
                GOLocked.SetActive(m_State == EState.LOCKED);
                GOCurrent.SetActive(m_State == EState.CURRENT);
                GOUnlocked.SetActive(m_State == EState.UNLOCKED);
            }
        }

        public CVisWorldContinent Continent
        {
            get
            {
                return m_Continent;
            }
            set
            {
                m_Continent = value;
            }
        }

        public void PlayUnlockEffect()
        {
            // Only activates the effect object, which nothing here deactivates again.
            if (UnlockEffect != null)
            {
                UnlockEffect.SetActive(true);
            }
        }

        public void SetStars(int _count)
        {
            for (int i = 0; i < Stars.Length; i++)
            {
                // Null slots are skipped. A count of 2 shows stars 0 and 1 and hides star 2; a
                // count of 0 hides all of them.
                if (Stars[i])
                {
                    Stars[i].SetActive(_count > i);
                }
            }
        }

        public void SetSelected(bool _selected)
        {
            GOSelected.SetActive(_selected);
        }

        public int FetchIdFromGameObject()
        {
            try
            {
                // For example, "Location_12" yields "12". A name without '_' uses the whole name.
                string[] nameParts = gameObject.name.Split('_');
                return CNumberParser.ParseInt(nameParts[nameParts.Length - 1]);
            }
            catch (Exception)
            {
                // Any parse failure is rethrown as GameConfigException carrying the object's name.
                throw new GameConfigException(
                        "Could not parse locationId from CVisWorldLocation GameObject name " + gameObject.name);
            }
        }
    }
}

/*
 * Keeps a reference to the current save slot's overview data and routes money and skill changes
 * into it, marking the slot dirty so it is written out. When another slot is selected, the
 * reference is swapped and OnMoneyChanged is raised with that slot's money. OnAddManager reads the
 * current slot at once, so CSaveDataManager must already have one.
 */
using System;

using Game.Save.Data;

using UnityEngine;
using UnityEngine.Events;


namespace Game
{
	///<summary>
	/// A manager for the overview data, which contains money, acquired badges and unlockables. 
	///</summary>
	public class COverviewManager : CDralaviaManagerBase
    {
        public CDralaviaGenericDelegate<Action<int/*new money*/, int/*offset*/>> OnMoneyChanged; // you typically don't care for the delta here

		/// Member Data
		/// -----------
		private static COverviewManager s_Instance;
		public static COverviewManager Instance { get { return s_Instance; } }

        private CSlotOverview m_slotOverview;


        /// Methods
        /// -------
        protected override void OnAddManager()
		{
            COverviewManager.s_Instance = this;

            m_slotOverview = CSaveDataManager.Instance.GetCurrentSlot().GetOverview();

            CSaveDataManager.Instance.OnSlotSelected += OnSaveDataSlotSelected;
        }

		protected override void OnRemoveManager()
		{
			base.OnRemoveManager();

			COverviewManager.s_Instance = null;
		}

        public int Money {
            get {
                return m_slotOverview.Money;
            }
            set {
                // Setting the same value does nothing: no dirty flag and no event. Example: money
                // of 100 set to 150 stores 150 and raises (150, 50).
                if (m_slotOverview.Money != value) {
                    int offset = value - m_slotOverview.Money;

                    m_slotOverview.Money = value;
                    CSaveDataManager.Instance.GetCurrentSlot().Dirty = true;
                    if (OnMoneyChanged != null && OnMoneyChanged.Valid) {
                        OnMoneyChanged.Invoke(value, offset);
                    }
                }
            }
        }

        public bool IsSkillUnlocked(CTypes.EAdvSkill skill)
        {
            // Skills are bit flags; the result is true when any bit of the given value is set in
            // the stored mask.
            return (m_slotOverview.UnlockedAdvSkills & (int)skill) > 0;
        }

        public void SetSkillUnlocked(CTypes.EAdvSkill skill, bool unlocked)
        {
            if (unlocked) {
                m_slotOverview.UnlockedAdvSkills |= (int)skill;
            } else {
                // Clears only this skill's bits and leaves the others as they are.
                m_slotOverview.UnlockedAdvSkills &= ~(int)skill;
            }

            CSaveDataManager.Instance.GetCurrentSlot().Dirty = true;
        }


        private void OnSaveDataSlotSelected()
        {
            m_slotOverview = CSaveDataManager.Instance.GetCurrentSlot().GetOverview();

            // Broadcast money differently after slot is loaded
            if (OnMoneyChanged != null && OnMoneyChanged.Valid) {
                // Raised with offset 0, because the amount is loaded from the newly selected slot
                // rather than earned or spent.
                OnMoneyChanged.Invoke(Money, 0);
            }
        }
    }
}

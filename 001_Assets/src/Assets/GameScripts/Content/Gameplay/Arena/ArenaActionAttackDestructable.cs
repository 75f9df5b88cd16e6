/*
 * Queue action that lowers a destructable entity's destruction state, optionally played out as a
 * base attack by a unit whose damage value then sets the amount.
 */
using System;
using Data.Arena;


namespace Game.Arena {
    public class CArenaActionAttackDestructable : CArenaAction {
        private ConcreteEntityUnit m_own;
        private ConcreteEntity     m_destructable;
        private int m_damageVal = 1;

        public CArenaActionAttackDestructable(ConcreteEntity _destructable, ConcreteEntityUnit _own = null) {
            if(_own) {
                m_own = _own;
                m_damageVal = m_own.DamageValue;
            }
            m_destructable = _destructable;
        }

        protected override void OnExecute() {
			if(m_own) {
				m_own.DoBaseAttack(STargetDesc.FromEntity(m_destructable), ProcessDestruction, 1);
			} else {
				ProcessDestruction();
			}
        }
		
		/// <summary>
		/// Works on a clone of the static data, clamped at 0: state 2 with damage 3 becomes 0; the
		/// entity applies the new state, then completes.
		/// </summary>
		void ProcessDestruction() {
			var destructEnt = ((m_destructable.m_staticData as DestructableEntity).Clone() as DestructableEntity);
			destructEnt.m_destructionState = Math.Max(0, destructEnt.m_destructionState - m_damageVal);
			m_destructable.OnEntityStateChange(destructEnt, CallComplete);
		}
    }
}

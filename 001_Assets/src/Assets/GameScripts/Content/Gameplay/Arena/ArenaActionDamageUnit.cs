/*
 * Queue action that deals a fixed amount of damage to a unit, optionally crediting a source unit.
 */
using Game.Data;

namespace Game.Arena {
	public class CArenaActionDamageUnit : CArenaAction {
		private int m_damageVal;
		private ConcreteEntityUnit m_sourceUnit;
		private ConcreteEntityUnit m_target;

		public CArenaActionDamageUnit(ConcreteEntityUnit _target, int _damage, ConcreteEntityUnit _sourceUnit = null) {
			m_damageVal  = _damage;
			m_sourceUnit = _sourceUnit;
			m_target     = _target;
		}

		protected override void OnExecute() {
			
			// When the hit would bring HP to 0 or below, the unit first runs its about-to-die game
			// action before the damage is applied.
			if(m_target.GetHpAfterAttackValue(m_damageVal) <= 0) {
				m_target.ProcessGameAction(ERequestedGameAction.UNIT_ABOUT_TO_DIE, _res => {
					m_target.ApplyDamage(m_damageVal, CallComplete, m_sourceUnit);
				});	
			} else {
				m_target.ApplyDamage(m_damageVal, CallComplete, m_sourceUnit);
			}

			
			
		}
	}
}

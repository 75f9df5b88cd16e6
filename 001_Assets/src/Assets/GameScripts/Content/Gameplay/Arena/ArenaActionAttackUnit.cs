/*
 * Queue action for one unit attacking another: it announces the attack, plays the base attack, and
 * applies the attacker's damage when the hit lands.
 */
using Game.Data;
using Data.Arena;

namespace Game.Arena {
	using static CTypes;
    public class CArenaActionAttackUnit : CArenaAction {
        private ConcreteEntityUnit m_own;
        private ConcreteEntityUnit m_other;
        private int m_damageVal = 1;

		public CArenaActionAttackUnit(ConcreteEntityUnit _own, ConcreteEntityUnit _other) {
			m_own = _own;
			m_damageVal = m_own.DamageValue;
			m_other = _other;
		}

		protected override void OnExecute() {
			m_own.ProcessGameAction(ERequestedGameAction.UNIT_ABOUT_TO_ATTACK,  (ERequestedGameActionResults _result) => {
					m_own.DoBaseAttack(STargetDesc.FromEntity(m_other), ProcessHitAction, m_damageVal);
				}
			);
		}

		/// <summary>
		/// The action completes only after the target has processed the damage.
		/// </summary>
		void ProcessHitAction() {			
			m_other.ApplyDamage(m_damageVal, () => CallComplete(), m_own);
		}
    }
}

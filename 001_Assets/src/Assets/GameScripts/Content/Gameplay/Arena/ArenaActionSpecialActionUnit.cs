/*
 * Queue action that runs the acting unit's special attack behaviour on a target with the given
 * payload, completing when that behaviour invokes the passed callback.
 */
using Data.Arena;
using Game;

namespace Game.Arena {
    public class CArenaActionSpecialActionUnit : CArenaAction {
        private ConcreteEntityUnit m_own;
        private STargetDesc        m_other;

        private SInteractionPayload m_payload;


		public CArenaActionSpecialActionUnit(ConcreteEntityUnit _own, STargetDesc _other, SInteractionPayload _payload) {
			m_own     = _own;
			m_other   = _other;
			m_payload = _payload;
		}

		protected override void OnExecute() {
			m_own.SpecialAttackBehaviour.ExecuteOn(m_other, CallComplete, m_payload);
		}

    }
}

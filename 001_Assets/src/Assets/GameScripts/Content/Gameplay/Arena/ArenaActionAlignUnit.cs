/*
 * Queue action that rotates a unit to face a grid coordinate and completes when the rotation
 * callback fires.
 */
using Game.Data;

namespace Game.Arena {
	public class CArenaActionAlignUnit : CArenaAction {
		private ConcreteEntityUnit m_entity;
		private SGridCoord         m_target;
	

		public CArenaActionAlignUnit(ConcreteEntityUnit _entity, SGridCoord _target) {
			m_entity = _entity;
			m_target = _target;
		}

		protected override void OnExecute() {
			if(!m_target.IsValid) {
				StringExtensions.LogError("Invalid Pos");
				// Completing here keeps the queue moving.
				CallComplete();
				return;
			}
			m_entity.RotateTowards(m_target, CallComplete);
		}
	}
}

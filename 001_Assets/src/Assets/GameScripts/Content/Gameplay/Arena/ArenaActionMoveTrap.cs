/*
 * Queue action that focuses the camera on a moving trap, moves the trap to its prepared target,
 * and damages any unit standing there.
 */
namespace Game.Arena {
	public class CArenaActionMoveTrap : CArenaAction {
		ConcreteEntityMovingTrap m_trap;

		public CArenaActionMoveTrap(ConcreteEntityMovingTrap _trap) {
			m_trap = _trap;
		}

		protected override void OnExecute() {
			
			CSimpleSessionAccessProvider.UIController(this).FocusGridTile(m_trap.GridPos, () => {
				CSimpleSessionAccessProvider.UIController(this).FocusMovingTarget(m_trap);
				m_trap.MoveToPreparedTarget(OnTrapMoved);
			}, 1f);
		}

		void OnTrapMoved() {
			var hitUnit = CSimpleSessionAccessProvider.GridController(this).GetEntityOfType<ConcreteEntityUnit>(m_trap.GridPos);
			if(hitUnit) {
				int damageVal = CStaticDataManager.Instance.GetInt("MovingTrapDamage");
				// Damage comes from the MovingTrapDamage static value and runs as a nested damage
				// action whose completion completes this one.
				CSimpleSessionAccessProvider.ActionController(this).RequestDamageUnitAction(hitUnit, damageVal).Process(CallComplete);
			} else {
				CallComplete();
			}
		}
	}
}

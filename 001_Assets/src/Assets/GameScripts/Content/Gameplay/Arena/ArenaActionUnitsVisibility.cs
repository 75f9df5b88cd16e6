/*
 * Queue action that shows or hides every living unit, with an optional exception list that gets
 * the opposite visibility, then completes immediately.
 */
using Game.Data;

namespace Game.Arena {
	using static CArenaActionUnitsVisibility.EVisibility;
	public class CArenaActionUnitsVisibility : CArenaAction {
		public enum EVisibility { HIDE_ALL_BUT, SHOW_ALL_BUT }


		EVisibility              m_mode;
        ConcreteEntityUnit[]     m_exceptions;
		

		public CArenaActionUnitsVisibility(EVisibility _mode, ConcreteEntityUnit[] _exceptions = null) {
			m_mode = _mode;
			m_exceptions = _exceptions;
		}

		protected override void OnExecute() {			
			var alive = CSimpleSessionAccessProvider.UnitController(this).GetCombinedLivingUnits();
            foreach(var item in alive) {              
                bool mode = m_mode == SHOW_ALL_BUT;
                bool isException = m_exceptions != null && m_exceptions.IndexOf(item) != -1;

                // SHOW_ALL_BUT shows non-exceptions and hides exceptions; HIDE_ALL_BUT does the
                // reverse. A null exception list treats every unit as a non-exception.
                item.Show((mode && !isException) || (!mode && isException));
            }
			CallComplete();
		}
	}
}

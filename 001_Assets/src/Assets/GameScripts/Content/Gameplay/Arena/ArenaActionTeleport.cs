/*
 * Queue action that moves a unit instantly to a tile, then dispatches a left-tile event for the
 * old position followed by an entered-tile event for the new one.
 */
using Game.Data;

namespace Game.Arena {
	public class CArenaActionTeleport : CArenaAction {
		private ConcreteEntityUnit m_entity;
		private SGridCoord         m_target;

		public CArenaActionTeleport(ConcreteEntityUnit _entity, SGridCoord _target) {
			m_entity = _entity;
			m_target = _target;
		}

		protected override void OnExecute() {
			// Read before the teleport so the left-tile event targets the old tile.
			var previousPos = m_entity.GridPos;
			m_entity.TeleportToTile(m_target);
			CArenaSession.Instance.GridController.DispatchTileEvent(previousPos, EGridTileEvent.CREATURE_LEFT_TILE, () => {

								CArenaSession.Instance.GridController.DispatchTileEvent(m_target, EGridTileEvent.CREATURE_ENTERED_TILE, CallComplete, SGridTileEventParams.CreateWithUnit(m_entity));

						
						},
						SGridTileEventParams.CreateWithUnit(m_entity)
					);
		}
	}
}

/*
 * Queue action that plays a unit's defeat animation, shrinks and shakes it, removes it from the
 * session, then either ends the game or dispatches a left-tile event for its position.
 */
using DG.Tweening;
using Game.Data;
using UnityEngine;

namespace Game.Arena {
	public class CArenaActionDie : CArenaAction {
		private ConcreteEntityUnit m_entity;

		public CArenaActionDie(ConcreteEntityUnit _unit) {
			m_entity = _unit;
		}
		protected override void OnExecute() {
			m_entity.SetAnimTrigger("Flee", "Defeat", () =>  {
				m_entity.gameObject.transform.DOScale(Vector3.one * .1f, .48f);
				m_entity.gameObject.transform.DOShakeRotation(.5f, 70, 8, 90).OnComplete(() => { 
					CSimpleSessionAccessProvider.Session(this).EntityController.DestroyEntity(m_entity.EntityId);
					CheckForGameEndOrContinue();
				});
			});
		}


		/// <summary>
		/// Ending the game returns without CallComplete, so the queue stops here; otherwise the
		/// action completes after the tile event's listeners finish.
		/// </summary>
		void CheckForGameEndOrContinue() {

			if(CSessionDataProviderGameState.IsGameEndConditionMet(CSimpleSessionAccessProvider.Session(this))) {
				CSimpleSessionAccessProvider.PhaseController(this).CompleteGameInstant(false);
				return;
			}
			

			CArenaSession.Instance.GridController.DispatchTileEvent(m_entity.GridPos, EGridTileEvent.CREATURE_LEFT_TILE, CallComplete, SGridTileEventParams.CreateWithUnit(m_entity));
		}
		
	}
}

/*
 * Queue action that walks a unit along a grid path, firing left and entered tile events and
 * stopping early when the next tile is blocked. OnExecute finds the path, runs the about-to-move
 * game action, and starts movement with OnWayPointReached and OnDestinationReached as callbacks.
 * Those callbacks share m_cachedPath and m_startPos to map waypoint indices back to tiles. The
 * action completes after the stopped-on-tile event, or earlier on cancellation or death.
 */
using System;
using Game.Data;

namespace Game.Arena {
	public class CArenaActionFollowPath : CArenaAction {
		private ConcreteEntityUnit m_entity;
		private SGridCoord         m_target;
		private SGridPath          m_cachedPath;
		/// <summary>
		/// Tile the unit stood on when movement began; it serves as the left tile for the first
		/// step.
		/// </summary>
		private SGridCoord         m_startPos;


		public CArenaActionFollowPath(ConcreteEntityUnit _entity, SGridCoord _target) {
			m_entity = _entity;
			m_target = _target;
		}


		CGridController GridController => CArenaSession.Instance.GridController;
		

		protected override void OnExecute() {
            CGridController gridCon = CArenaSession.Instance.GridController;
            m_cachedPath            = gridCon.FindPath(m_entity.GridPos, m_target);

            // An invalid path completes the action at once so the queue is not blocked.
            if(!m_cachedPath.IsValid) {
                StringExtensions.LogError("Invalid Path");
                CallComplete();
                return;
            }

            m_entity.ProcessGameAction(ERequestedGameAction.UNIT_ABOUT_TO_MOVE, (ERequestedGameActionResults _result) => {
              m_startPos = m_entity.GridPos;

              // slice overlapping cached path
              if(m_entity.GridPos.Equals(m_cachedPath.First)) {
                // Drops the start tile when the path includes it, so waypoint indices refer only
                // to tiles still to be entered.
                m_cachedPath.ClipFromStart(1);
              }

              CSimpleSessionAccessProvider.UIController(this).FocusMovingTarget(m_entity);
              m_entity.MoveAlongPath(m_cachedPath, OnDestinationReached, OnWayPointReached);
            });                       
		}

		void OnDestinationReached() {
            m_entity.ProcessGameAction(ERequestedGameAction.UNIT_DID_MOVE, (ERequestedGameActionResults _res) => {
                GridController.DispatchTileEvent(m_target, EGridTileEvent.CREATURE_STOPPED_ON_TILE, CallComplete, SGridTileEventParams.CreateWithUnit(m_entity));
            });
		}

		void OnWayPointReached(int _wayPointIdx) {
            CGridController gridContr = CArenaSession.Instance.GridController;            

            // Waypoint index n means path tile n-1 was entered. Example: index 2 entered Path[1]
            // and left Path[0]; index 1 entered Path[0] and left m_startPos.
            if(_wayPointIdx == 0) {
                return;
            }

            int enteredIdx = _wayPointIdx - 1;
            int leftIdx    = enteredIdx - 1;

            SGridCoord left    = leftIdx < 0 ? m_startPos : m_cachedPath.Path[leftIdx];
            SGridCoord entered = m_cachedPath.Path[enteredIdx];
            
            
            
            // Movement pauses only when either tile has listeners, so their events finish before
            // the unit moves on.
            if(gridContr.HasTileAnyEventListener(left) || gridContr.HasTileAnyEventListener(entered)) {
                m_entity.PauseMovement();

                GridController.DispatchTileEvent(left, EGridTileEvent.CREATURE_LEFT_TILE, 
                    () => {                        
                        GridController.DispatchTileEvent(entered, EGridTileEvent.CREATURE_ENTERED_TILE, 
                         () => {
                             if(!ProcessNextTileWalkable(_wayPointIdx)) {
                                return;
                             }

                             // Completes if the unit died during the events, or if movement cannot
                             // resume before the last waypoint; otherwise OnDestinationReached
                             // completes later.
                             if(m_entity.IsDead || (!m_entity.ResumeMovement() && _wayPointIdx < m_cachedPath.PathCost)) {
                                 CallComplete();
                             } 

                        }, 
                        SGridTileEventParams.CreateWithUnit(m_entity)
                    );
                }, 
                SGridTileEventParams.CreateWithUnit(m_entity)
               );
            } else {
                ProcessNextTileWalkable(_wayPointIdx);
            }
        }

        bool ProcessNextTileWalkable(int _wayPointIdx) {
            int enteredIdx =  _wayPointIdx - 1;
            // The last waypoint (index equal to PathCost) needs no look-ahead; otherwise
            // Path[index] is the next tile and must be walkable, or movement is cancelled and the
            // action completes.
            bool walkable = _wayPointIdx == m_cachedPath.PathCost;

            if(!walkable) { // process next from i + 1
                var nextWayPoint = m_cachedPath.Path[enteredIdx + 1];
                walkable = CArenaSession.Instance.GridController.IsTileWalkable(nextWayPoint.Row, nextWayPoint.Column, false, false, false);
            }

            if(!walkable) {
                m_entity.CancelMovement();
                CallComplete();
                return false;
            }
            return true;
        }
    }
}

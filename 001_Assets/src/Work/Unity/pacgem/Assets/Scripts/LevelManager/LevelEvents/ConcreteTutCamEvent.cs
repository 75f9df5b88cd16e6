/*
 * Tutorial level event that points the camera at a grid tile while player move input is locked.
 * The tile comes either from an entity's position or from a grid position id. CallComplete lifts
 * the lock, either after an animated pan or right after an instant jump.
 */
using static Data.Arena.ArenaEvents;
using Game;
using Game.Arena;

namespace Assets.LevelManager.LevelEvents
{
    public class ConcreteTutCamEvent : ConcreteLevelEvent, ISimpleSessionAccess
    {
        new public TutCamEvent DataPro { get { return base.DataPro as TutCamEvent; } set { base.DataPro = value; } }

        public override void Execute()
        {
            SGridCoord _targetCoord;
            // m_targetPosition is looked up as an entity id or as a grid position, depending on
            // m_targetType.
            if (this.DataPro.m_targetType == TutCamEvent.ETarget.Entity)
            {
                _targetCoord = CSimpleSessionAccessProvider.EntityController(this).GetEntity(this.DataPro.m_targetPosition).GridPos;
            }
            else
            {
                _targetCoord = CSimpleSessionAccessProvider.GridController(this).GetPositionCoord(this.DataPro.m_targetPosition);
            }

            CArenaInputManager.Instance.SetMoveInputEnabled(false, EArenaInputLockReason.TUTORIAL_ACTION);
            if (this.DataPro.m_animated)
            {
                CSimpleSessionAccessProvider.UIController(this).FocusGridTile(_targetCoord, CallComplete);
            }
            else
            {
                CSimpleSessionAccessProvider.UIController(this).FocusGridTileInstant(_targetCoord);
                this.CallComplete();
            }
        }

        protected override void CallComplete()
        {
            // Releases the same lock reason that Execute set, before completion is reported.
            CArenaInputManager.Instance.SetMoveInputEnabled(true, EArenaInputLockReason.TUTORIAL_ACTION);
            base.CallComplete();
        }
    }
}

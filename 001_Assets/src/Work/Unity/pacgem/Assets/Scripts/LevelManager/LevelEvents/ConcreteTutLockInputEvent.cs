/*
 * Tutorial level event that sets the GUI and arena grid input locks from the flags in m_lockMode,
 * then completes immediately.
 */
using static Data.Arena.ArenaEvents;

using Game;
using Game.Arena;

using DRALAVIA;

namespace Assets.LevelManager.LevelEvents
{
    public class ConcreteTutLockInputEvent : ConcreteLevelEvent, ISimpleSessionAccess
    {
        new public TutLockInputEvent DataPro { get { return base.DataPro as TutLockInputEvent; } set { base.DataPro = value; } }

        public override void Execute()
        {
            bool _guiLocked = this.DataPro.m_lockMode.HasFlagDRALAVIA(TutLockInputEvent.ELockMode.GUI);
            bool _gridLocked = this.DataPro.m_lockMode.HasFlagDRALAVIA(TutLockInputEvent.ELockMode.GRID);

            // Both layers are always written, so a layer whose flag is absent gets unlocked rather
            // than keeping its previous state.
            CTutorialManager.Instance.SetInputLock(CTutorialManager.ETutorialInputLockLayer.LOCK_GUI, _guiLocked);
            CTutorialManager.Instance.SetInputLock(CTutorialManager.ETutorialInputLockLayer.LOCK_ARENA_GRID, _gridLocked);
            this.CallComplete();
        }
    }
}

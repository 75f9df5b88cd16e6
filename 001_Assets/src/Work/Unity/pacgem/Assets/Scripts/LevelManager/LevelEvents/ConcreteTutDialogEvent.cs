/*
 * Tutorial level event that shows a dialog by id with move input locked, and completes when the
 * dialog's callback fires.
 */
using static Data.Arena.ArenaEvents;
using Game;
using Game.Arena;

namespace Assets.LevelManager.LevelEvents
{
    public class ConcreteTutDialogEvent : ConcreteLevelEvent, ISimpleSessionAccess
    {
        new public TutDialogEvent DataPro { get { return base.DataPro as TutDialogEvent; } set { base.DataPro = value; } }

        public override void Execute()
        {
            CArenaInputManager.Instance.SetMoveInputEnabled(false, EArenaInputLockReason.TUTORIAL_ACTION);
            CSimpleSessionAccessProvider.UIController(this).ShowTutorialDialog(this.DataPro.m_dialogId, CallComplete);
        }

        /// <summary>
        /// Move input is unlocked under the same lock reason before the base notifies listeners of
        /// completion.
        /// </summary>
        protected override void CallComplete()
        {
            CArenaInputManager.Instance.SetMoveInputEnabled(true, EArenaInputLockReason.TUTORIAL_ACTION);
            base.CallComplete();
        }
    }
}

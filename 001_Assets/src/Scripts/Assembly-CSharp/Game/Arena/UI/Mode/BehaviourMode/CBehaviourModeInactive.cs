/*
 * Mode used when nothing is active. Paused always reads true, so pausing only records layer bits,
 * and resuming runs only for the Default layer.
 */
namespace Game.Arena
{
    public class CBehaviourModeInactive : CBehaviourMode
    {
        public override EBehaviourMode Mode
        {
            get { return EBehaviourMode.None; }
        }

        public override bool Paused
        {
            get { return true; }
        }

        protected override void OnReset()
        {
        }

        /// <summary>
        /// A Tutorial release returns false without clearing its bit. A Default release calls the
        /// base with cursor and free cam forced off.
        /// </summary>
        protected override bool ContinueInteraction(bool _activateCursor = true, bool _activateFreeCam = true, EInteractionBlockLayer _deblockLayer = EInteractionBlockLayer.Default)
        {
            return _deblockLayer == EInteractionBlockLayer.Default && base.ContinueInteraction(false, false, _deblockLayer);
        }
    }
}

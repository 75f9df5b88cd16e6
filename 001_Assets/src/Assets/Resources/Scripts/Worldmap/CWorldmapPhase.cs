/*
 * Base for the world-map phases that CWorldMapLogic runs one at a time from a queue. Initialize
 * gives a phase the logic, the visual controller and the HUD, then runs its OnInitialize hook.
 * BeginPhase and EndPhase bracket its time at the front of the queue, and CompletePhase makes the
 * logic end it and begin the next queued phase.
 */
namespace Game.Worldmap {
    public abstract class CWorldMapPhase {
        protected CWorldMapLogic m_Logic;
        protected CVisWorldMapController m_VisCtrl;
        protected CWorldMapHUD m_HUD;

        public EWorldMapPhase Phase = EWorldMapPhase.UNDEFINED;

        /// <summary>
        /// Both flags default to true and subclass constructors clear them. Each frame the logic
        /// reads them through PauseAllowed and InputAllowed for the front phase only.
        /// </summary>
        protected bool m_bPauseAllowed = true;
        protected bool m_bInputAllowed = true;

        protected abstract void OnInitialize(); 
        protected abstract void OnBeginPhase();
        protected abstract void OnEndPhase();

        public CWorldMapPhase( EWorldMapPhase _phase ) {
            Phase = _phase;
        }

        public void Initialize( CWorldMapLogic _logic, CVisWorldMapController _visCtrl, CWorldMapHUD _hud ) {
            m_Logic = _logic;
            m_VisCtrl = _visCtrl;
            m_HUD = _hud;

            OnInitialize();
        }

        public bool PauseAllowed => m_bPauseAllowed;
        public bool InputAllowed => m_bInputAllowed;

        public void BeginPhase() {
            CDralaviaDebug.Log( "Beginning Phase: " + Phase );
            OnBeginPhase();
        }

        public void EndPhase() {
            CDralaviaDebug.Log( "Ending Phase: " + Phase );
            OnEndPhase();
        }

        public bool HandleInput() {
            return OnHandleInput();
        }

        public void Update() {
            OnUpdate();
        }

        public void HandleLocationConfirmed() {
            OnLocationConfirmed();
        }

        public void HandleContinentConfirmed() {
            OnContinentConfirmed();
        }

        protected virtual void OnUpdate() { }
        /// <summary>
        /// Returning true tells the logic that the input was consumed, so its default map
        /// navigation is skipped for that frame.
        /// </summary>
        protected virtual bool OnHandleInput() { return false; }
        protected virtual void OnLocationConfirmed() { }
        protected virtual void OnContinentConfirmed() { }


        protected void CompletePhase() {
            m_Logic.OnPhaseCompleted( this );
        }
    }
}

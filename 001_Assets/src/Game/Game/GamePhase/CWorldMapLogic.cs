/*
 * Loads the WorldMap scene, sets up the visual controller and HUD, and drives a queue of phase
 * objects whose front entry is the active phase. OnPostStart initialises the controller and
 * requests the HUD. OnBulkLoaderFinished then creates the phases and, after a timer, queues the
 * opening sequence chosen from the initial phase in the parameters. Each frame OnUpdate refreshes
 * HUD buttons and updates the front phase. When input is allowed, it sends gamepad and mouse input
 * to that phase or to the controller's location and continent navigation. A phase finishes through
 * OnPhaseCompleted, which ends it and begins the next in line.
 */
using Game.Data;
using Game.Hud;
using Game.Input;
using Game.Menu;
using Game.Save;
using Game.Sound;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Worldmap {
    public class CWorldMapLogic : CBaseLogic {

        /// <summary>
        /// Reusable hit buffer for the mouse raycast, so no array is allocated per frame; a ray
        /// reports at most 8 hits.
        /// </summary>
        RaycastHit[] m_MouseRaycastHits = new RaycastHit[8];

        /// <summary>
        /// Holds one instance per phase kind, created once in InstantiatePhases and reused; queued
        /// entries refer to these instances.
        /// </summary>
        private Dictionary<EWorldMapPhase, CWorldMapPhase> m_PhaseInstances = new Dictionary<EWorldMapPhase, CWorldMapPhase>();
        /// <summary>
        /// The front of this queue is the active phase, and only it receives updates, input and
        /// confirm events.
        /// </summary>
        private Queue<CWorldMapPhase> m_PhaseQueue = new Queue<CWorldMapPhase>();

        private CWorldMapLogicParams m_Params;

        private CVisWorldMapController m_VisCtrl;
        private CWorldMapHUD m_HUD;

        private EWorldMapTutorialStep m_TutorialStep = EWorldMapTutorialStep.NONE;
        public float TutorialTimer { get => m_TutorialTimer; set => m_TutorialTimer = value; }
        public EWorldMapTutorialStep TutorialStep {
            get => m_TutorialStep;
            // Setting a step also pushes it to the HUD. OnUpdate shows the submit button for any
            // step other than NONE.
            set {
                m_TutorialStep = value;
                m_HUD.SetupTutorialStep( m_TutorialStep );
                Debug.Log( "WorldMap TutorialStep: " + m_TutorialStep );
            }
        }

        // Phases
        public CWorldMapLogicParams Params => m_Params;
        public EWorldMapPhase Phase { get {
                CWorldMapPhase normalPhase = m_PhaseQueue.Peek();
                if( normalPhase == null )
                    return EWorldMapPhase.UNDEFINED;
                else
                    return normalPhase.Phase;
            }
        }

        public CWorldMapLogic() : base( Game.Input.InputHandler.CID_CATEGORY_WORLDMAP, "WorldMap - Load Scene" ) {
            // Starts at -1 and is set to 0 only in the final loading stage of
            // OnBulkLoaderFinished, when the loading screen's target progress moves from 0.75 to
            // 1.
            m_ticksUntilHidingLoadingScreen = -1;
            if( m_LoadingScreen != null )
                m_LoadingScreen.TargetProgress = 0.75f;
        }

        /*\
|*| Logic Base implementations
\*/
        public override void OnParams( CLogicParams _Params ) {
            base.OnParams( _Params );
            m_Params = (CWorldMapLogicParams)_Params;
            // Scene names both the scene to wait for and the one OnSceneLoaded matches against.
            WaitForSceneLoaded = Scene = "WorldMap";

            m_MenuBackScreen = CDralaviaMenuScreen.MenuScreens.CREDITS;
        }

        /*\
|*| Scene State - Overriden
\*/
        protected override void OnIntroFinished() {

        }

        protected override void OnLoadDone() {

        }


/*\
|*| Phase Helpers
\*/
        private void InstantiatePhases() {
            m_PhaseInstances[EWorldMapPhase.INGAME] = new CWorldMapPhaseIngame();
            m_PhaseInstances[EWorldMapPhase.INTRO] = new CWorldMapPhaseIntro();
            m_PhaseInstances[EWorldMapPhase.SELECT_FACTION] = new CWorldMapPhaseSelectFaction();
            m_PhaseInstances[EWorldMapPhase.PRESENT_NEXT_LOCATION] = new CWorldMapPhasePresentNextLocation();
            m_PhaseInstances[EWorldMapPhase.PRESENT_NEXT_CONTINENT] = new CWorldMapPhasePresentNextContinent();
            m_PhaseInstances[EWorldMapPhase.OUTRO] = new CWorldMapPhaseOutro();

            // The loop looks up every value from 0 to MAX minus 1, so each of those values needs
            // an entry registered above, or the dictionary indexer throws. It runs after m_VisCtrl
            // and m_HUD are set because Initialize copies those references.
            for( int i = 0; i < (int)EWorldMapPhase.MAX; ++i ) {
                m_PhaseInstances[(EWorldMapPhase)i].Initialize( this, m_VisCtrl, m_HUD );
            }
        }

        private CWorldMapPhase GetPhaseInstance( EWorldMapPhase _phase ) {
            return m_PhaseInstances[_phase];
        }

        private void BeginPhases() {
            // A fresh start queues INTRO, SELECT_FACTION, INGAME. A return in INGAME queues OUTRO
            // alone when the final location was just completed. Otherwise it queues a presentation
            // phase then INGAME when a new location is unlocked, or INGAME alone. For example, an
            // unlocked location with IsNextContinentUnlocked false gives PRESENT_NEXT_LOCATION
            // then INGAME. Any other initial phase queues nothing.
            switch( m_Params.InitialPhase ) {
            case EWorldMapPhase.INTRO:
                EnqueuePhase( EWorldMapPhase.INTRO );
                EnqueuePhase( EWorldMapPhase.SELECT_FACTION );
                EnqueuePhase( EWorldMapPhase.INGAME );
                break;

            case EWorldMapPhase.INGAME:

                if( m_VisCtrl.IsFinalLocationNewlyCompleted() ) {
                    EnqueuePhase( EWorldMapPhase.OUTRO );
                } else if( m_VisCtrl.IsNextLocationUnlocked() ) {
                    if( m_VisCtrl.IsNextContinentUnlocked() )
                        EnqueuePhase( EWorldMapPhase.PRESENT_NEXT_CONTINENT );
                    else
                        EnqueuePhase( EWorldMapPhase.PRESENT_NEXT_LOCATION );
                    EnqueuePhase( EWorldMapPhase.INGAME );
                } else {
                    EnqueuePhase( EWorldMapPhase.INGAME );
                }
                break;
            }
        }

        internal void EnqueuePhase( EWorldMapPhase _phase ) {
            CWorldMapPhase phaseInstance = GetPhaseInstance( _phase );
            // Each phase instance may sit in the queue at most once.
            CDralaviaDebug.Assert( !m_PhaseQueue.Contains( phaseInstance ), "Phase already enqueued: " + _phase );
            m_PhaseQueue.Enqueue( phaseInstance );

            // Only a phase that lands at the front, that is one added to an empty queue, begins
            // here; later ones wait for DequeuePhase. In BeginPhases the first call begins its
            // phase and the rest only queue.
            if( m_PhaseQueue.Peek().Phase == _phase )
                m_PhaseQueue.Peek().BeginPhase();

        }

        /// <summary>
        /// Ends the front phase, removes it and begins the new front, so EndPhase always precedes
        /// the next BeginPhase. The caller must be the front phase, and at least one phase must
        /// remain after removal. Every sequence BeginPhases builds ends with INGAME, which never
        /// calls CompletePhase, or with OUTRO, which loads the credits menu instead.
        /// </summary>
        private void DequeuePhase( CWorldMapPhase _phaseInstance ) {
            CWorldMapPhase normalPhase = m_PhaseQueue.Peek();
            CDralaviaDebug.Assert( m_PhaseQueue.Count > 0, "Cannot dequeue from empty queue." );
            CDralaviaDebug.Assert( normalPhase == _phaseInstance, "Phase to dequeue " + _phaseInstance.Phase + " not first element in queue: " + m_PhaseQueue.Peek().Phase );
            normalPhase.EndPhase();
            m_PhaseQueue.Dequeue();

            CDralaviaDebug.Assert( m_PhaseQueue.Count > 0, "At least one Phase must always be available!" );
            m_PhaseQueue.Peek().BeginPhase();
        }

        internal void OnPhaseCompleted( CWorldMapPhase _phaseInstance ) {
            DequeuePhase( _phaseInstance );
        }

/*\
|*| Game State - Overriden
\*/
        protected override void OnPause( bool _bEnabled ) {
        }

        protected override void OnPostStart() {
            m_VisCtrl = UnityEngine.Object.FindObjectOfType<CVisWorldMapController>();

            // The controller starts zoomed in only when the initial phase is INGAME, and zoomed
            // out otherwise.
            m_VisCtrl.Init( this, 
                m_Params.LastCompletedLocationId, 
                m_Params.InitialPhase == EWorldMapPhase.INGAME ? CVisWorldMapController.EZoomState.IN : CVisWorldMapController.EZoomState.OUT
                );

            AddToBulkLoader( typeof( CWorldMapHUD ), null );
        }

        protected override void OnBulkLoaderFinished() {
            m_HUD = CLogicManager.Instance.GetLogic<CWorldMapHUD>();

            // Phases are created only now, when both the controller and the HUD they copy are
            // available.
            InstantiatePhases();

            CSoundManager.PlayWorldmapMusic();

            // final stage
            if( m_LoadingScreen != null ) {
                // The final stage runs after the eight-update wait. It enables only the world-map
                // input map, finishes the loading progress and then starts the phase queue, so
                // phases begin only here.
                CTimerManager.Instance.AddWaitForUpdates( "", 8, ( CTimerManager.STimer t ) => {
                    InputHandler.Instance.SetSingleMapEnabeldByCategoryId( InputMapId );
                    m_LoadingScreen.TargetProgress = 1.0f;
                    m_LoadingScreen.SetProgressDebugText( Scene + " - Init Scene" );
                    m_ticksUntilHidingLoadingScreen = 0;

                    BeginPhases();
                }
                );
            }

        }

        protected override bool OnSceneLoaded( UnityEngine.SceneManagement.Scene _loadedScene, UnityEngine.SceneManagement.LoadSceneMode _mode ) {
            if( _loadedScene.name == Scene ) {

                return true; // yes
            }
            return false; // no
        }


        protected override void OnSceneUnloaded( UnityEngine.SceneManagement.Scene _unloadedScene ) {
        }


        /// <summary>
        /// Input is blocked while a HUD popup is open, while the game is paused, while the
        /// controller has revoked map control, or when the front phase disallows input.
        /// </summary>
        private bool IsInputAllowed() {
            CWorldMapPhase normalPhase = m_PhaseQueue.Peek();
            return !m_HUD.IsPopupOpen() && !PauseEnabled && !m_VisCtrl.IsMapControlRevoked &&
                ( normalPhase==null||normalPhase.InputAllowed );
        }

        private bool IsPauseAllowed() {
            CWorldMapPhase normalPhase = m_PhaseQueue.Peek();
            return ( normalPhase == null || normalPhase.PauseAllowed );
        }

        /// <summary>
        /// Cached navigation direction: the raw vector, its squared length, and the cosines of the
        /// normalized vector with up and left. For example, (0, 1) gives fLenSq 1, fDotUp 1 and
        /// fDotLeft 0.
        /// </summary>
        public struct SStickMoveData {
            public Vector2 vMoveVec;
            public float fLenSq;
            public float fDotUp, fDotLeft;

            public void Compute( Vector2 _vMoveVec ) {
                vMoveVec = _vMoveVec;
                fLenSq = _vMoveVec.sqrMagnitude;

                Vector3 vNorm = _vMoveVec.normalized;
                fDotUp = Vector2.Dot( vNorm, Vector2.up );
                fDotLeft = Vector2.Dot( vNorm, Vector2.left );
            }
        }

        private SStickMoveData m_StickMoveData;
        private float m_TimeLastStickNavigation;

        private float m_TutorialTimer;
        public override void OnUpdate() {
            base.OnUpdate();
            if( !LoadFinished )
                return;

            bool bInputAllowed = IsInputAllowed();
            bool bPauseAllowed = IsPauseAllowed();

            m_HUD.UpdateActionBarVisibility( bInputAllowed );

            // Zoom out is offered only when zoomed in. Jump-to-current needs zoom-in with a
            // selection other than the current location, and submit shows during any tutorial
            // step.
            bool bCanZoomOut = ( m_VisCtrl.ZoomState == CVisWorldMapController.EZoomState.IN );
            bool bCanJumpToCurrent = bCanZoomOut && m_VisCtrl.CurrentLocation!= m_VisCtrl.SelectedLocation;
            bool bHaveToSubmit = m_TutorialStep != EWorldMapTutorialStep.NONE;
            m_HUD.ActionSelectionComponent.ZoomOutButtonVisible = bCanZoomOut;
            m_HUD.ActionSelectionComponent.JumpToCurrentButtonVisible = bCanJumpToCurrent;
            m_HUD.ActionSelectionComponent.SubmitButtonVisible = bHaveToSubmit;

            if( m_TutorialTimer > 0 )
                m_TutorialTimer -= Time.deltaTime;

            if( bPauseAllowed ) {
                HandlePauseEnable( m_MenuBackScreen );
            }

            // The front phase is updated every frame, regardless of the input gate.
            if( m_PhaseQueue.Peek() != null )
                m_PhaseQueue.Peek().Update();

            if( bInputAllowed ) {
                HandleInput();

                if( InputHandler.PlayerInput.LastInputWasMouse() )
                    HandleMouseInput();
            }
        }

        private void HandleInput() {
            // The front phase gets the first look, and if it consumes the input the default
            // navigation below is skipped.
            if( m_PhaseQueue.Peek()!=null && m_PhaseQueue.Peek().HandleInput() )
                return;

            if( m_VisCtrl.ZoomState == CVisWorldMapController.EZoomState.IN ) {
                // While Next or Prev is pressed, no other zoomed-in action is taken this frame.
                if( !InputHandler.PlayerInput.Worldmap_Next() && !InputHandler.PlayerInput.Worldmap_Prev() ) {
                    if( InputHandler.PlayerInput.Worldmap_Confirm() ) {
                        HandleLocationConfirmed();
                        return;
                    } else if( InputHandler.PlayerInput.Worldmap_ZoomOut() ) {
                        m_VisCtrl.ZoomOut();
                        return;
                    } else if( InputHandler.PlayerInput.Worldmap_Up() ) {
                        // Digital directions pass unit vectors straight to
                        // SelectLocationByDirection, with no repeat delay.
                        m_StickMoveData.Compute( new Vector2( 0, 1 ) );
                        m_VisCtrl.SelectLocationByDirection( m_StickMoveData );
                        return;
                    } else if( InputHandler.PlayerInput.Worldmap_Down() ) {
                        m_StickMoveData.Compute( new Vector2( 0, -1 ) );
                        m_VisCtrl.SelectLocationByDirection( m_StickMoveData );
                        return;
                    } else if( InputHandler.PlayerInput.Worldmap_Left() ) {
                        m_StickMoveData.Compute( new Vector2( -1, 0 ) );
                        m_VisCtrl.SelectLocationByDirection( m_StickMoveData );
                        return;
                    } else if( InputHandler.PlayerInput.Worldmap_Right() ) {
                        m_StickMoveData.Compute( new Vector2( 1, 0 ) );
                        m_VisCtrl.SelectLocationByDirection( m_StickMoveData );
                        return;
                    } else {
                        Vector2 stickMove = InputHandler.PlayerInput.Worldmap_Move();
                        // Releasing the stick resets the timer to 0, so the next push does not
                        // wait. A held stick repeats every 0.8 s, and only when its squared length
                        // exceeds 0.8, a length above about 0.894. For example, (0.6, 0.6) gives
                        // 0.72 and is ignored, while (0.7, 0.7) gives 0.98 and moves.
                        if( stickMove == Vector2.zero ) {
                            m_TimeLastStickNavigation = 0.0f;
                        } else if( Time.time - m_TimeLastStickNavigation < 0.8f ) {
                            // wait
                        } else {
                            m_StickMoveData.Compute( stickMove );
                            if( m_StickMoveData.fLenSq > 0.8f ) {
                                m_VisCtrl.SelectLocationByDirection( m_StickMoveData );
                                m_TimeLastStickNavigation = Time.time;
                            }
                        }
                    }
                }
            } else if( m_VisCtrl.ZoomState == CVisWorldMapController.EZoomState.OUT ) {
                if( InputHandler.PlayerInput.Worldmap_Confirm() ) {
                    HandleContinentConfirmed();
                    return;
                } else if( InputHandler.PlayerInput.Worldmap_Up() ) {
                    // Zoomed out, up maps to a continent y step of -1 and down to +1.
                    m_VisCtrl.NavigateContinents( 0, -1 );
                    return;
                } else if( InputHandler.PlayerInput.Worldmap_Down() ) {
                    m_VisCtrl.NavigateContinents( 0, 1 );
                    return;
                } else if( InputHandler.PlayerInput.Worldmap_Left() ) {
                    m_VisCtrl.NavigateContinents( -1, 0 );
                    return;
                } else if( InputHandler.PlayerInput.Worldmap_Right() ) {
                    m_VisCtrl.NavigateContinents( 1, 0 );
                    return;
                } else {
                    Vector2 stickMove = InputHandler.PlayerInput.Worldmap_Move();
                    if( stickMove == Vector2.zero ) {
                        m_TimeLastStickNavigation = 0.0f;
                    } else if( Time.time - m_TimeLastStickNavigation < 0.33f ) {
                        // wait
                    } else {
                        // The stick must be almost fully deflected, with squared length above
                        // 0.98, and repeats every 0.33 s. Within about 25.8 degrees of an axis
                        // (cosine above 0.9) it moves along that axis only; otherwise it moves
                        // diagonally by the signs of both dots. For example, (0.75, 0.66) gives
                        // fDotUp about 0.66 and fDotLeft about -0.75, so navX 1 and navY -1.
                        m_StickMoveData.Compute( stickMove );
                        if( m_StickMoveData.fLenSq > 0.98f ) {
                            int navX = 0, navY = 0;
                            if( m_StickMoveData.fDotUp > 0.9f ) {
                                navY = -1;
                            } else if( m_StickMoveData.fDotUp < -0.9f ) {
                                navY = 1;
                            } else if( m_StickMoveData.fDotLeft > 0.9f ) {
                                navX = -1;
                            } else if( m_StickMoveData.fDotLeft < -0.9f ) {
                                navX = 1;
                            } else {
                                navX = -(int)Mathf.Sign( m_StickMoveData.fDotLeft );
                                navY = -(int)Mathf.Sign( m_StickMoveData.fDotUp );
                            }

                            m_VisCtrl.NavigateContinents( navX, navY );
                            m_TimeLastStickNavigation = Time.time;
                        }
                    }
                }
            }
        }

        private void HandleMouseInput() {
            Camera camera = m_VisCtrl.Camera;
            CVisWorldMapController.EZoomState zoomState = m_VisCtrl.ZoomState;

            Vector3 screenMousePos = InputHandler.PlayerInput.CoreMousePosition();
            // Casts from the camera through the mouse position up to 10000 units, hitting only
            // colliders on the clickable world-map layer.
            int hitNum = Physics.RaycastNonAlloc( camera.ScreenPointToRay( screenMousePos ), m_MouseRaycastHits, 10000, 1 << Constants.LAYER_WORLDMAP_CLICKABLE );
            for( int i = 0; i < hitNum; ++i ) {
                Collider hitCollider = m_MouseRaycastHits[i].collider;

                // Zoomed out, the first hit with a continent component is selected and a
                // left-click trigger confirms it; the loop stops at that first match.
                if( zoomState == CVisWorldMapController.EZoomState.OUT ) {
                    CVisWorldContinent continent = hitCollider.GetComponent<CVisWorldContinent>();
                    if( continent ) {
                        if( TutorialStep == EWorldMapTutorialStep.NONE && continent != m_VisCtrl.SelectedContinent && m_TutorialTimer <= 0 )
                            TutorialStep = EWorldMapTutorialStep.NONE;

                        m_VisCtrl.SelectContinent( continent );

                        if( InputHandler.PlayerInput.Gui_MouseLeft( FetchType.TRIG ) ) {
                            HandleContinentConfirmed();
                            return;
                        }
                        break;
                    }
                } else if( zoomState == CVisWorldMapController.EZoomState.IN ) {
                    CVisWorldLocation location = hitCollider.GetComponent<CVisWorldLocation>();
                    // Zoomed in, only locations on the selected continent count. The hover sound
                    // plays only when the selection changes, so resting on the same location stays
                    // silent.
                    if( location && location.Continent == m_VisCtrl.SelectedContinent ) {

                        if( location != m_VisCtrl.SelectedLocation )
                            CSoundManager.PlaySfx( "sfx_me_worldmap_hover" );

                        m_VisCtrl.SelectLocation( location );

                        if( InputHandler.PlayerInput.Gui_MouseLeft( FetchType.TRIG ) ) {
                            HandleLocationConfirmed();
                            return;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Confirm events go to the front phase. The base phase ignores them, and of the phases
        /// here only INGAME overrides them.
        /// </summary>
        private void HandleLocationConfirmed() {
            if( m_PhaseQueue.Peek() != null )
                m_PhaseQueue.Peek().HandleLocationConfirmed();
        }

        private void HandleContinentConfirmed() {
            if( m_PhaseQueue.Peek() != null )
                m_PhaseQueue.Peek().HandleContinentConfirmed();
        }
    }
}

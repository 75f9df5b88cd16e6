/*
 * Interactive phase where the player browses the map and picks a location. Pause and input are
 * allowed, and because it never calls CompletePhase it remains the active phase once reached.
 * Besides the jump-to-current shortcut, it handles the confirm events the logic forwards. A
 * continent confirm selects that continent's current location and zooms in, and a location confirm
 * tries to load the arena for the selected location.
 */
using Game.Data;
using Game.Hud;
using Game.Input;
using Game.Menu;
using Game.Save;
using Game.Sound;
using UnityEngine;

namespace Game.Worldmap {
    public class CWorldMapPhaseIngame : CWorldMapPhase {
        public CWorldMapPhaseIngame() : base( EWorldMapPhase.INGAME ) {
            m_bPauseAllowed = true;
            m_bInputAllowed = true;
        }

        protected override void OnInitialize() {
        }

        protected override void OnBeginPhase() {
        }

        protected override void OnEndPhase() {
        }

        protected override bool OnHandleInput() {
            // Consumes input only when zoomed in with a selection other than the current location,
            // the same condition under which the logic shows the jump button. Otherwise false lets
            // the default navigation handle the frame.
            if( InputHandler.PlayerInput.Worldmap_JumpToCurrent() ) {
                if( m_VisCtrl.ZoomState == CVisWorldMapController.EZoomState.IN && m_VisCtrl.CurrentLocation != m_VisCtrl.SelectedLocation ) {
                    CSoundManager.PlaySfx( "sfx_me_worldmap_rthumb_clickback" );
                    m_VisCtrl.JumpToCurrentLocation();
                    return true;
                }
            }

            return false;
        }

        protected override void OnContinentConfirmed() {
            ZoomInOnSelectedContinent();
        }

        protected override void OnLocationConfirmed() {
            TryStartSelectedLocation();
        }

        private void ZoomInOnSelectedContinent() {
            CVisWorldContinent Continent = m_VisCtrl.SelectedContinent;
            m_VisCtrl.SelectCurrentLocationOnContinent( Continent );
            m_VisCtrl.ZoomIn( Continent );
        }

        private void TryStartSelectedLocation() {
            CVisWorldLocation Location = m_VisCtrl.SelectedLocation;
            if( Location == null ) return;

            bool bCanStart = false;
            int locationId = Location.LocationId;
            // A location starts if the player data records more than zero stars for it or if it is
            // the current location; any other location returns without loading.
            if( CZaltetixPlayerDataManager.Instance.GetLocationStars( locationId ) > 0 ) {
                bCanStart = true;
            } else if( Location == m_VisCtrl.CurrentLocation ) {
                bCanStart = true;
            }

            if( !bCanStart ) {
                CSoundManager.PlaySfx( "TODO location locked" );
                return;
            }

            CSoundManager.PlaySfx( "sfx_me_worldmap_stage_select" );

            global::Data.Arena.SArenaId arenaData;
            CTypes.EFaction playerFaction = CZaltetixPlayerDataManager.Instance.PlayerFaction;
            // The arena depends on both the location and the player's faction.
            arenaData = CStaticDataManager.Instance.GetArenaForFaction( locationId, playerFaction );

            CLogicStarter.DebugStart = false;
            CLogicStarter.LoadArenaScene( m_Logic, "Arena", arenaData, locationId );
        }
    }
}

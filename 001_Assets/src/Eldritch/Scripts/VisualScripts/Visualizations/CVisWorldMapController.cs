/*
 * Drives a world map view: it gathers continent and location objects from the scene, orders and
 * filters them by the player faction's sequence data, and handles selection, zooming and the
 * fading of track and location materials. Init must run first. It builds the location and
 * continent lists, and when a faction is set it also sorts them and picks the current location.
 * The selection methods then move a single selected location and continent. ZoomIn and ZoomOut
 * move the polar camera and start an alpha fade, which Update advances each frame while also
 * watching for the camera to stop so it can report the end of a zoom. Track splines show progress
 * and can be filled in by a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Data;
using DG.Tweening;
using Game.Sound;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Cinemachine;
using UnityEngine.Playables;
using System.Linq;
using Game.Worldmap;
using Vector3 = UnityEngine.Vector3;
using Vector2 = UnityEngine.Vector2;
using Rect = UnityEngine.Rect;
using Random = UnityEngine.Random;

namespace Game
{
public class CVisWorldMapController: MonoBehaviour
{
    /// <summary>
    /// NONE is the starting state, so the first ZoomIn or ZoomOut call from Init is never skipped
    /// by the early return on an unchanged state.
    /// </summary>
    public enum EZoomState
    {
        NONE = -1,
        IN,
        OUT
    };
    
    public CDralaviaGenericDelegate<Action> DelegateIntroFinished;

    [SerializeField] private CPolarCam m_PolarCam;
    [SerializeField] private CPolarSystem m_PolarSystem;
    [SerializeField] private CinemachineBrain m_CinemachineBrain;
    [SerializeField] private PlayableDirector m_PlayableDirector;
    [SerializeField] private Animator m_OutroAnimator;
    [SerializeField] private GameObject m_ContinentsRoot;
    [SerializeField] private GameObject m_LocationsRoot;
    [SerializeField] private GameObject m_TracksRoot;
    [SerializeField] private Material m_TrackMaterialFull;
    [SerializeField] private Material m_TrackMaterialEmpty;
    [SerializeField] private float m_fCamMoveTime = 1.5f;
    [SerializeField] private float m_fAlphaFadeTime = 1f;
    [SerializeField] private float m_fUnlockAnimationSpeed = 1f;
    [SerializeField] private Vector2Int m_ContinentsNavGridSize = new Vector2Int(3,3);
    
    /// <summary>
    /// Per-renderer copies created by FillTrackRoutine. They are kept here so UpdateAlphaFade fades
    /// them together with the two shared track materials.
    /// </summary>
    private List<Material> m_TrackUniqueMaterials = new List<Material>();

    /// <summary>
    /// Built in scene order by InitLocationsAndContinents. InitForPlayerFaction then replaces it
    /// with only the locations in the faction's sequence, sorted by SequenceIdx, so list index
    /// order matches sequence order for next, previous and current lookups.
    /// </summary>
    private List<CVisWorldLocation> m_Locations;
    private List<CVisWorldContinent> m_Continents;

    private bool m_bInitialized;
    private bool m_bInitializedForPlayerFaction;
    private EZoomState m_zoomState = EZoomState.NONE;
    private bool m_bPolarCamWasAnimating;
    private float m_TimeZoomStarted;

    private CVisWorldLocation m_CurrentLocation;
    private CVisWorldLocation m_SelectedLocation;
    private CVisWorldLocation m_LastCompletedLocation;
    private CVisWorldContinent m_SelectedContinent;
    /// <summary>
    /// Indexed by each continent's NaviGridPos. If two continents share a cell, the one enumerated
    /// later overwrites the earlier one.
    /// </summary>
    private CVisWorldContinent[,] m_continentsNavGrid;
    public CPolarCam PolarCam => m_PolarCam;
    public CinemachineBrain CinemachineBrain => m_CinemachineBrain;
    public Camera Camera => m_Camera;
    public CVisWorldLocation CurrentLocation
    {
        get => m_CurrentLocation;
        set => m_CurrentLocation = value;
    }
    public CVisWorldLocation SelectedLocation => m_SelectedLocation;
    public CVisWorldLocation LastCompletedLocation
    {
        get => m_LastCompletedLocation;
        set => m_LastCompletedLocation = value;
    }
    public CVisWorldContinent SelectedContinent => m_SelectedContinent;
    public EZoomState ZoomState => m_zoomState;

    /// <summary>
    /// Fade progress in the range 0..1. Update steps the current value toward the destination (1
    /// while zooming in, 0 while zooming out), and UpdateAlphaFade turns it into an alpha value.
    /// </summary>
    private float m_fCurFadeValue;
    private float m_fDestFadeValue;
    private CWorldMapLogic m_Logic;
    private List<Material> m_locationMaterials;
    private List<Material> m_continentMaterials;
    private float m_fLastLocationStickNavSelectTime;
    private Camera m_Camera;

    private void Awake()
    {
        // The intro timeline stays inactive until PlayIntroDirector enables it, and the outro
        // animator stays hidden until PlayOutroSword.
        m_PlayableDirector.playOnAwake = false;
        m_PlayableDirector.gameObject.SetActive(false);
        m_OutroAnimator.gameObject.SetActive(false);
    }

    /// <summary>
    /// The order of steps matters. FetchFadeableMaterials reads m_Locations[0], so the lists must
    /// exist first. InitTrackSplines reads m_CurrentLocation, which InitForPlayerFaction sets.
    /// Without a player faction, m_CurrentLocation stays null, so the initial location is null
    /// unless an explicit id is passed.
    /// </summary>
    public void Init(CWorldMapLogic _logic, int _initialLocationId, 
                     EZoomState _initialZoomState)
    {
        m_Logic = _logic;
        m_PolarCam.PolarSystem = m_PolarSystem;
        m_PolarSystem.Init();
        m_Camera = Camera.main;
        CDralaviaDebug.Assert(m_Camera, "A camera must be enabled and tagged as MainCamera.");
        
        InitLocationsAndContinents();
        if (m_Logic.Params.LastCompletedLocationId != -1)
        {
            m_LastCompletedLocation = FindLocationById(m_Logic.Params.LastCompletedLocationId);
        }
        FetchFadeableMaterials();

        // Faction-dependent setup is skipped when no faction is chosen yet. The faction-only
        // queries below throw until InitForPlayerFaction has run.
        if (CZaltetixPlayerDataManager.Instance.IsPlayerFactionSet)
        {
            InitForPlayerFaction();
            InitTrackSplines();
        }

        CVisWorldLocation initLoc = null;
        if (_initialLocationId != -1)
        {
            initLoc = FindLocationById(_initialLocationId);
        }
        else
        {
            initLoc = m_CurrentLocation;
        }

        CVisWorldContinent initContinent = null;
        if (initLoc)
        {
            initContinent = initLoc.Continent;
        }

        // The location is selected before the zoom, so a ZoomOut here picks the continent of that
        // location rather than the first one.
        SelectLocationInternal(initLoc);
        SelectContinent(initContinent);

        if (_initialZoomState == EZoomState.IN)
        {
            CDralaviaDebug.Assert(initContinent, "Can only begin zoomed in when initialLocation is given, "+
                                            "and for that, a PlayerFaction must have been regularly selected!");
            // Immediate zooms pass -1 as the camera move time and set the alpha at once.
            ZoomIn(initContinent, true);
        }
        else
        {
            ZoomOut(true);
        }
    }

    /// <summary>
    /// Location materials come from every renderer, inactive ones included, under the first entry
    /// of m_Locations only. Continent materials are gathered from every continent. A null shared
    /// material triggers an assert but is still added to the list.
    /// </summary>
    private void FetchFadeableMaterials()
    {
        m_locationMaterials = new List<Material>();
        foreach (Renderer locationRenderer in m_Locations[0].GetComponentsInChildren<Renderer>(true))
        {
            Material material = locationRenderer.sharedMaterial;
            if (!material)
            {
                CDralaviaDebug.Assert(false, "Location "+m_Locations[0].gameObject.name+
                                        " sharedMaterial must not be null in "+locationRenderer.gameObject.name);
            }
            m_locationMaterials.Add(material);
        }
        m_continentMaterials = new List<Material>();
        foreach (CVisWorldContinent continent in m_Continents)
        {
            foreach (Renderer continentRenderer in continent.GetComponentsInChildren<Renderer>(true))
            {
                Material material = continentRenderer.sharedMaterial;
                if (!material)
                {
                    CDralaviaDebug.Assert(false, "Continent "+continent.gameObject.name+" sharedMaterial must not be null in "
                                     +continentRenderer.gameObject.name);
                }
                m_continentMaterials.Add(material);
            }
        }
    }

    /// <summary>
    /// Toggles the collider of the first continent whose faction is MAX or NONE, then stops. Later
    /// matches are left unchanged.
    /// </summary>
    public void SetCenterContinentSelectable(bool _selectable)
    {
        foreach (CVisWorldContinent continent in m_Continents)
        {
            if (continent.Faction == CTypes.EFaction.MAX || continent.Faction == CTypes.EFaction.NONE)
            {
                continent.GetComponent<Collider>().enabled = _selectable;
                break;
            }
        }
    }

    public void PlayIntroDirector()
    {
        m_PlayableDirector.gameObject.SetActive(true);
        m_PlayableDirector.Play();
        // Handles the director's stopped event, which fires once the intro timeline ends. The
        // handler then hides the director and raises DelegateIntroFinished.
        m_PlayableDirector.stopped += OnIntroPlayableDirectorStopped;
    }

    private void OnIntroPlayableDirectorStopped(PlayableDirector _director)
    {
        m_PlayableDirector.gameObject.SetActive(false);
        // The delegate is invoked only when it exists and reports itself valid.
        if (DelegateIntroFinished != null && DelegateIntroFinished.Valid)
            DelegateIntroFinished.Invoke();
    }

    public void PlayOutroSword()
    {
        m_OutroAnimator.gameObject.SetActive(true);
    }

    public void PlayOutroSwordTakenAndWhiteFade()
    {
        m_OutroAnimator.SetTrigger("Trigger");
    }

    /// <summary>
    /// Map input is treated as blocked for as long as the polar camera runs a move.
    /// </summary>
    public bool IsMapControlRevoked => m_PolarCam.IsAnimating;
    
    public void InitLocationsAndContinents()
    {
        // The capacity is only a preallocation hint. The list holds one entry per child location
        // that has a CVisWorldLocation component.
        m_Locations = new List<CVisWorldLocation>(Constants.NUM_WORLDMAP_LOCATIONS);
        m_Continents = new List<CVisWorldContinent>();            
        foreach (Transform continentTrans in m_ContinentsRoot.transform)
        {
            var continentVis = continentTrans.GetComponent<CVisWorldContinent>();
            if (continentVis)
            {
                m_Continents.Add(continentVis);
                foreach (Transform locationTrans in continentVis.Locations)
                {
                    var locationVis = locationTrans.GetComponent<CVisWorldLocation>();
                    if (locationVis)
                    {
                        // Each location's id and owning continent are assigned here. Later lookups
                        // by id, track names and per-continent filters all depend on these values.
                        locationVis.LocationId = locationVis.FetchIdFromGameObject();
                        locationVis.Continent = continentVis;
                        m_Locations.Add(locationVis);
                    }
                }
            }
        }

        m_continentsNavGrid = new CVisWorldContinent[m_ContinentsNavGridSize.x, m_ContinentsNavGridSize.y];
        foreach (CVisWorldContinent continent in m_Continents)
        {
            Vector2Int pos = continent.NaviGridPos;
            m_continentsNavGrid[pos.x, pos.y] = continent;
        }

        m_bInitialized = true;
    }

    /// <summary>
    /// Runs after InitLocationsAndContinents. It assigns sequence indices, deactivates and drops
    /// locations absent from the faction's sequence, and sorts both lists by sequence index. It
    /// then sets the current location and the visual states.
    /// </summary>
    public void InitForPlayerFaction()
    {
        //sort and remove locations/continents not found in player-faction-config
        CTypes.EFaction playerFaction = CZaltetixPlayerDataManager.Instance.PlayerFaction;
        var continentSeq = CStaticDataManager.Instance.GetWorldContinentSequence(playerFaction);
        var locationSeq = CStaticDataManager.Instance.GetWorldLocationSequence(playerFaction);
        
        foreach (CVisWorldContinent continent in m_Continents)
        {
            // Continents are not removed when absent from the sequence. They keep whatever index
            // IndexOfContinent returns.
            int idx = continentSeq.IndexOfContinent(continent.Faction) ;
            continent.SequenceIdx = idx;
        }

        var keptLocations = new List<CVisWorldLocation>();
        foreach (CVisWorldLocation location in m_Locations)
        {
            int idx = locationSeq.IndexOfLocation(location.LocationId);
            if (idx == -1)
            {
                location.gameObject.SetActive(false);
            }
            else
            {
                location.SequenceIdx = idx;
                keptLocations.Add(location);
            }
        }

        m_Locations = keptLocations;

        // The subtraction comparator gives ascending SequenceIdx. For example, indices 3, 0 and 1
        // sort to 0, 1, 3.
        m_Locations.Sort((CVisWorldLocation a, CVisWorldLocation b) =>
             a.SequenceIdx - b.SequenceIdx
        );
        m_Continents.Sort((CVisWorldContinent a, CVisWorldContinent b) => 
            a.SequenceIdx - b.SequenceIdx);


        // FindCurrentLocation depends on the sort just done, because it stops at the first
        // unplayed location in list order. The log line that follows assumes a location was found.
        m_CurrentLocation = FindCurrentLocation();
        CDralaviaDebug.Log("CurrentLocation: "+m_CurrentLocation.gameObject.name);

        UpdateLocationsVisualStates();

        m_bInitializedForPlayerFaction = true;
    }

    /// <summary>
    /// States are chosen in priority order: the current location always shows CURRENT, even when it
    /// has stars. Any other location with at least one star is UNLOCKED, and one with zero stars is
    /// LOCKED.
    /// </summary>
    public void UpdateLocationsVisualStates()
    {
        foreach (var location in m_Locations)
        {
            int stars = CZaltetixPlayerDataManager.Instance.GetLocationStars(location.LocationId);
            location.SetStars(stars);
            if (location == m_CurrentLocation)
            {
                location.State = CVisWorldLocation.EState.CURRENT;
            } 
            else if (stars > 0)
            {
                location.State = CVisWorldLocation.EState.UNLOCKED;
            } 
            else 
            {
                location.State = CVisWorldLocation.EState.LOCKED;
            }
        }
    }

    public bool IsNextLocationUnlocked()
    {
        if (!m_bInitializedForPlayerFaction)
        {
            throw new GameLogicException("Must not call IsNextLocationUnlocked() " +
                                      "before player faction was initialized!");
        }

        // True when the last played location was newly completed and the last completed location
        // is not the current one.
        return m_Logic.Params.IsLastPlayedLocationNewlyCompleted() && m_LastCompletedLocation != m_CurrentLocation;
    }

    public bool IsFinalLocationNewlyCompleted()
    {
        if (!m_bInitializedForPlayerFaction)
        {
            throw new GameLogicException("Must not call IsNextLocationUnlocked() " +
                                      "before player faction was initialized!");
        }

        // Same check as IsNextLocationUnlocked, except the last completed location must equal the
        // current one.
        return m_Logic.Params.IsLastPlayedLocationNewlyCompleted() && m_LastCompletedLocation == m_CurrentLocation;
    }

    public bool IsNextContinentUnlocked()
    {
        if (!m_bInitializedForPlayerFaction)
        {
            throw new GameLogicException("Must not call IsNextContinentUnlocked() " +
                                      "before player faction was initialized!");
        }

        // Extends IsNextLocationUnlocked by also requiring the last completed location and the
        // current location to lie on different continents. It dereferences both locations, so both
        // must be set.
        return IsNextLocationUnlocked() && m_LastCompletedLocation.Continent != m_CurrentLocation.Continent;
    }

    private CSplineBehaviour GetTrack(int _fromId, int _toId, bool _bCheck)
    {
        // Tracks are looked up by child name built from the two location ids. For example, ids 4
        // and 5 give "Track_4_5" under m_TracksRoot.
        string name = "Track_" + _fromId + "_" + _toId;
        CSplineBehaviour track = CUnityUtils.FindScript<CSplineBehaviour>(m_TracksRoot, name, false);
        if (!track && _bCheck)
        {
            CDralaviaDebug.LogError("IMPORTANT: The required Track Spline " + name + " is missing!");
        }

        return track;
    }

    /// <summary>
    /// Track i joins Sequence[i-1] to Sequence[i]. It gets the full material when i is at most the
    /// current location's SequenceIdx, otherwise the empty one. With a current index of 2, tracks 1
    /// and 2 are full and track 3 onward are empty. A missing track is skipped without logging,
    /// since the check flag is false.
    /// </summary>
    private void InitTrackSplines()
    {
        CTypes.EFaction playerFaction = CZaltetixPlayerDataManager.Instance.PlayerFaction;
        var seqData = CStaticDataManager.Instance.GetWorldLocationSequence(playerFaction);
        int currentIndex = m_CurrentLocation.SequenceIdx;
        
        for (int i = 1; i < seqData.Sequence.Count; ++i)
        {
            int fromId = seqData.Sequence[i - 1];
            int toId = seqData.Sequence[i];
            CSplineBehaviour trackBehaviour = GetTrack(fromId, toId, false);
            if (trackBehaviour)
            {
                if (i <= currentIndex)
                {
                    trackBehaviour.GetComponent<Renderer>().sharedMaterial = m_TrackMaterialFull;
                }
                else
                {
                    trackBehaviour.GetComponent<Renderer>().sharedMaterial = m_TrackMaterialEmpty;
                }
            }
        }
    }

    /// <summary>
    /// Returns early when already zoomed in, which is why a continent change must zoom out first.
    /// Only the chosen continent's locations and tracks stay active.
    /// </summary>
    public void ZoomIn(CVisWorldContinent _continent, bool _Immediate = false)
    {
        if (m_zoomState == EZoomState.IN)
        {
            return;
        }

        if (_continent == null)
        {
            return;
        }

        foreach (CVisWorldContinent continent in m_Continents)
        {
            continent.Locations.gameObject.SetActive(continent == _continent);
            if (continent.Tracks != null)
            {
                continent.Tracks.gameObject.SetActive(continent == _continent);
            }
        }

        var target = _continent.CameraTarget;
        Vector2 polarCoords = m_PolarSystem.FetchPolarCoords2(target.gameObject);
        m_PolarCam.MoveTo2(polarCoords, _Immediate ? -1 : m_fCamMoveTime, 
                           _continent.OverrideCamRadius, _continent.OverrideCamRoll);
        m_zoomState = EZoomState.IN;
        // The zoom-start event fires at once. For an animated zoom, the matching end event comes
        // from Update when the camera stops.
        OnZoomEvent(EZoomState.IN, true);
        if (_Immediate)
        {
            SetAlphaFade(1);
            OnZoomEvent(EZoomState.IN, false);
        }
        else
        {
            CSoundManager.PlaySfx("sfx_me_worldmap_zoom_in", false);
            m_bPolarCamWasAnimating = true;
            m_TimeZoomStarted = Time.time;
            m_fCurFadeValue = 0;
            m_fDestFadeValue = 1;
            // The fade starts at 0 and Update raises it toward 1, so track and location materials
            // fade in as the camera moves in.
            UpdateAlphaFade();
        }
    }

    public void ZoomOut(bool _Immediate = false)
    {
        if (m_zoomState == EZoomState.OUT)
        {
            return;
        }

        // Defaults to the first continent in the list when nothing is selected. Otherwise the
        // continent of the selected location stays highlighted after zooming out.
        CVisWorldContinent continent = m_Continents[0];
        if (m_SelectedLocation)
        {
            continent = m_SelectedLocation.Continent;
        }
        SelectContinent(continent);
        
        m_PolarCam.SetToInitialView(_Immediate ? -1 : m_fCamMoveTime);
        m_zoomState = EZoomState.OUT;
        OnZoomEvent(EZoomState.OUT, true);
        if (_Immediate)
        {
            SetAlphaFade(0);
            OnZoomEvent(EZoomState.OUT, false);
        }
        else
        {
            CSoundManager.PlaySfx("sfx_me_worldmap_zoom_out", false);
            m_bPolarCamWasAnimating = true;
            m_TimeZoomStarted = Time.time;
            // The reverse of ZoomIn: the fade runs from 1 down to 0, so track and location
            // materials fade out.
            m_fCurFadeValue = 1;
            m_fDestFadeValue = 0;
            UpdateAlphaFade();
        }
    }

    /// <summary>
    /// Calls _OnFinished whether or not the track exists, so callers can chain on it either way.
    /// The renderer gets a new material copied from the empty material, and the copy is registered
    /// for alpha fading.
    /// </summary>
    public IEnumerator FillTrackRoutine(CVisWorldLocation _from, CVisWorldLocation _to, Action _OnFinished)
    {
        var track = GetTrack(_from.LocationId, _to.LocationId, true);
        if (!track)
        {
            _OnFinished?.Invoke();
            yield break; 
        }
        
        float fFullValue = track.MeshParameters.m_UVScale;
        var renderer = track.GetComponent<Renderer>();
        renderer.material = new Material(m_TrackMaterialEmpty);
        m_TrackUniqueMaterials.Add(renderer.material);

        float fCurValue = 0.0f;
        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        // Progress grows by fFullValue times the speed per second, so the duration is about
        // 1/m_fUnlockAnimationSpeed seconds whatever the UV scale. With m_UVScale 8 and speed 1,
        // it adds 8 per second and ends after about one second. The last value set can overshoot
        // fFullValue slightly.
        while (fCurValue < fFullValue)
        {
            yield return wait;
            fCurValue += Time.deltaTime * (fFullValue * m_fUnlockAnimationSpeed);
            renderer.material.SetFloat("_Progress", fCurValue);
        }
        
        _OnFinished?.Invoke();
    }

    /// <summary>
    /// Selects the current location and zooms in on its continent if the map was not already zoomed
    /// in. The zoom state is read before selecting, because SelectLocation may itself start a
    /// continent change.
    /// </summary>
    public void JumpToCurrentLocation()
    {
        bool bNotZoomedIn = m_zoomState != EZoomState.IN;
        SelectCurrentLocation();
        if (m_SelectedLocation != null)
        {
            if (bNotZoomedIn)
            {
                ZoomIn(m_SelectedLocation.Continent, false);
            }
        }
    }

    private class CStickLocationNavData
    {
        public CVisWorldLocation Location;
        public float fDot;
        public float fDistance;
    }
    /// <summary>
    /// Works in screen space. Only locations on the selected continent are candidates, and only
    /// those within about 45 degrees of the stick direction (a dot product of at least 0.7). Among
    /// those, the one with the smallest squared screen distance is chosen.
    /// </summary>
    public void SelectLocationByDirection(CWorldMapLogic.SStickMoveData _stickData)
    {
        if (m_SelectedLocation == null)
            return;
        if (m_SelectedContinent == null)
            return;
        Vector2 srcPos = Camera.WorldToScreenPoint(m_SelectedLocation.transform.position);
        var navDatas = new List<CStickLocationNavData>();
        foreach (CVisWorldLocation location in m_Locations)
        {
            if (location.Continent != m_SelectedContinent ||
                location.SequenceIdx == -1)
                continue;
            Vector2 locPos = Camera.WorldToScreenPoint(location.transform.position);
            Vector2 toLoc = locPos - srcPos;
            float distance = toLoc.sqrMagnitude;
            toLoc.Normalize();
            // Example: with the stick pointing straight right, (1,0), a location up and to the
            // right at (1,1) gives a normalized dot of about 0.707 and qualifies, while (1,2)
            // gives about 0.447 and is ignored.
            float dot = Vector2.Dot(toLoc, _stickData.vMoveVec.normalized);
            if (dot >= 0.7f)
            {
                var navData = new CStickLocationNavData
                {
                    Location = location,
                    fDistance = distance,
                    fDot = dot
                };
                navDatas.Add(navData);
            }
        }

        // When no location lies in the stick direction, the selection stays unchanged and no hover
        // sound plays.
        if (navDatas.Count == 0)
            return;
        //sort for nearest
        navDatas.Sort((CStickLocationNavData a, CStickLocationNavData b) =>
            (int) Mathf.Sign(a.fDistance-b.fDistance));

        //highlight nearest
        SelectLocation(navDatas[0].Location);
        
        CSoundManager.PlaySfx("sfx_me_worldmap_hover", false);
    }

    public void SelectCurrentLocation()
    {
        SelectLocation(m_CurrentLocation);
    }

    /// <summary>
    /// Selects the first unplayed location on the given continent, or its last played one. If the
    /// continent has no location with a sequence index, this selects null, which clears the
    /// continent selection.
    /// </summary>
    public void SelectCurrentLocationOnContinent(CVisWorldContinent _continent)
    {
        var highlight = FindCurrentLocation(_continent);
        SelectLocation(highlight);
    }
    
    /// <summary>
    /// Stops at the ends of the sorted list and does not wrap around. With no selected location,
    /// IndexOf returns -1, so nothing changes.
    /// </summary>
    public void SelectNextLocation()
    {
        var next = FindNextLocation(m_SelectedLocation);
        if (next)
        {
            SelectLocation(next);
        }
    }

    public void SelectPrevLocation()
    {
        var prev = FindPrevLocation(m_SelectedLocation);
        if (prev)
        {
            SelectLocation(prev);
        }
    }
    
    /// <summary>
    /// Keeps the continent selection in step with the location. When the map is zoomed in and the
    /// new location lies on another continent than the previous one, the camera is moved there
    /// through a zoom-out/zoom-in coroutine.
    /// </summary>
    public void SelectLocation(CVisWorldLocation _location)
    {
        var lastLocation = m_SelectedLocation;
        SelectLocationInternal(_location);
        if (m_SelectedLocation)
        {
            SelectContinent(m_SelectedLocation.Continent);
            if (ZoomState == EZoomState.IN
                && lastLocation && (lastLocation.Continent != m_SelectedLocation.Continent))
            {
                StartCoroutine(ContinentChangeRoutine());
            }
        }
        else
        {
            SelectContinent(null);
        }
    }

    /// <summary>
    /// Sets the selection flag on every location so at most one shows as selected. It does not
    /// touch the continent selection.
    /// </summary>
    public void SelectLocationInternal(CVisWorldLocation _location)
    {
        m_SelectedLocation = _location;
        foreach (CVisWorldLocation location in m_Locations)
        {
            location.SetSelected(location == _location);
        }
    }

    /// <summary>
    /// Defaults to the selected location's continent. It waits for the zoom-out camera move to
    /// finish before zooming in, because ZoomIn is ignored only while the state is already IN, and
    /// the camera move must not be interrupted. _onComplete runs only after the zoom-in move has
    /// also finished.
    /// </summary>
    public IEnumerator ContinentChangeRoutine(CVisWorldContinent _continent = null, Action _onComplete = null)
    {
        if (_continent == null)
        {
            _continent = m_SelectedLocation.Continent;
        }
        ZoomOut(false);
        while (m_PolarCam.IsAnimating)
        {
            yield return null;
        }
        ZoomIn(_continent, false);
        if (_onComplete != null)
        {
            while (m_PolarCam.IsAnimating)
            {
                yield return null;
            }
            _onComplete();
        }
    }

    /// <summary>
    /// Wraps around in sequence order. With four continents, index 3 moves to 0. This changes only
    /// the highlight, not the camera or the selected location.
    /// </summary>
    public void SelectNextContinent()
    {
        if (m_SelectedContinent == null)
            return;
        int idx = m_Continents.IndexOf(m_SelectedContinent);
        if (idx == -1)
            return;
        int nextIdx = (idx + 1) % m_Continents.Count;
        var continent = m_Continents[nextIdx];
        SelectContinent(continent);
    }
    
    /// <summary>
    /// Wraps the other way. With four continents, index 0 moves to 3.
    /// </summary>
    public void SelectPrevContinent()
    {
        if (m_SelectedContinent == null)
            return;
        int idx = m_Continents.IndexOf(m_SelectedContinent);
        if (idx == -1)
            return;
        int prevIdx = idx-1;
        if (prevIdx < 0)
        {
            prevIdx = m_Continents.Count - 1;
        }

        var continent = m_Continents[prevIdx];
        SelectContinent(continent);
    }

    /// <summary>
    /// Every continent's highlight is refreshed, so passing null clears them all.
    /// </summary>
    public void SelectContinent(CVisWorldContinent _continent)
    {
        foreach (var continent in m_Continents)
        {
            continent.SetSelected(continent == _continent);
        }
        m_SelectedContinent = _continent;
    }

    /// <summary>
    /// Linear search over the filtered list. Locations removed by InitForPlayerFaction are no
    /// longer found and give null.
    /// </summary>
    public CVisWorldLocation FindLocationById(int _locationId)
    {
        foreach (var location in m_Locations)
        {
            if (location.LocationId == _locationId)
            {
                return location;
            }
        }

        return null;
    }

    public CVisWorldLocation GetLocationByIndex(int _idx)
    {
        if (_idx < 0 || _idx >= m_Locations.Count)
            return null;
        return m_Locations[_idx];
    }

    /// <summary>
    /// Walks locations in list order and returns the first one with zero stars. If every considered
    /// location has stars, it returns the last one seen. For example, stars of 3, 2, 0, 0 return
    /// the third location, and stars of 3, 3, 1 return the third as well. It returns null when no
    /// location passes the filters.
    /// </summary>
    private CVisWorldLocation FindCurrentLocation(CVisWorldContinent _continent=null)
    {
        CVisWorldLocation firstUnplayedLoc = null;
        CVisWorldLocation lastPlayedLoc = null;
        for (int i = 0; i < m_Locations.Count; ++i)
        {
            CVisWorldLocation loc = m_Locations[i];
            if (_continent != null && loc.Continent != _continent)
            {
                continue;
            }
            int sequenceIdx = loc.SequenceIdx;
            // Locations without a sequence index are ignored here, neither counted as played nor
            // as unplayed.
            if (sequenceIdx != -1)
            {
                int locStars = CZaltetixPlayerDataManager.Instance.GetLocationStars(loc.LocationId);
                if (locStars == 0)
                {
                    firstUnplayedLoc = loc;
                    break;
                }

                lastPlayedLoc = loc;
            }
        }

        if (firstUnplayedLoc == null)
        {
            firstUnplayedLoc = lastPlayedLoc;
        }
        return firstUnplayedLoc;
    }

    private CVisWorldLocation FindNextLocation(CVisWorldLocation _location)
    {
        int idx = m_Locations.IndexOf(_location);
        if (idx == -1)
        {
            return null;
        }
        int nextIdx = idx+1;
        if (nextIdx >= m_Locations.Count)
        {
            return null;
        }
        return m_Locations[nextIdx];
    }

    private CVisWorldLocation FindPrevLocation(CVisWorldLocation _location)
    {
        int idx = m_Locations.IndexOf(_location);
        if (idx == -1)
        {
            return null;
        }
        int prevIdx = idx-1;
        if (prevIdx < 0)
        {
            return null;
        }
        return m_Locations[prevIdx];
    }
    
    /// <summary>
    /// The NOFADE layer is shown only once a zoom-in has finished and is hidden as soon as a
    /// zoom-out starts. Its objects therefore appear only while the camera is fully zoomed in.
    /// </summary>
    private void OnZoomEvent(EZoomState _newState, bool _bZoomStarted)
    {
        CDralaviaDebug.Log("WorldMap ZoomEvent: to: "+_newState+" started: "+_bZoomStarted);
        if (_newState == EZoomState.IN && !_bZoomStarted)
        {
            m_Camera.cullingMask |= (1 << Constants.LAYER_WORLDMAP_NOFADE);
        }
        else if (_newState == EZoomState.OUT && _bZoomStarted)
        {
            m_Camera.cullingMask &= ~(1 << Constants.LAYER_WORLDMAP_NOFADE);
        }
    }

    private void Update()
    {
        if (!m_bInitialized)
            return;
        
        bool bIsAnimating = m_PolarCam.IsAnimating;
        // The camera-stopped check waits until more than one second has passed since the zoom
        // began. For example, a zoom started at 10.0 s is not checked at 10.5 s. At the first
        // frame after 11.0 s where the camera is idle, the end event fires and the flag clears, so
        // the event fires once per zoom.
        if (m_bPolarCamWasAnimating && Time.time-m_TimeZoomStarted > 1)
        {
            if (m_bPolarCamWasAnimating && !bIsAnimating)
            {
                OnZoomEvent(m_zoomState, false);
            }

            m_bPolarCamWasAnimating = bIsAnimating;
        }
        
        if (m_fCurFadeValue != m_fDestFadeValue)
        {
            // Moves at a constant rate of 1/m_fAlphaFadeTime per second toward the destination,
            // clamped to 0..1. With the default of 1 second and 60 frames per second, each frame
            // steps by about 0.0167, so the fade completes in about one second and the loop stops
            // once the value equals the target.
            float increment = (m_fDestFadeValue == 0) ? -1 : 1;
            m_fCurFadeValue += (1/m_fAlphaFadeTime)*Time.deltaTime*increment;
            m_fCurFadeValue = Mathf.Clamp01(m_fCurFadeValue);
            UpdateAlphaFade();
        }
    }

    /// <summary>
    /// Jumps straight to a value by setting both the current and the destination fade, so Update
    /// does not animate it further.
    /// </summary>
    public void SetAlphaFade(float _fFadeValue)
    {
        m_fCurFadeValue = _fFadeValue;
        m_fDestFadeValue = _fFadeValue;
        UpdateAlphaFade();
    }

    private void UpdateAlphaFade()
    {
        // Applies an InQuart ease, which is t to the fourth power. A fade of 0.5 gives an alpha of
        // 0.0625, so materials stay faint for most of a fade-in. Track materials get a white
        // colour with this alpha, and location materials keep their base colour and take only the
        // new alpha.
        float value = DOVirtual.EasedValue(0, 1,m_fCurFadeValue, Ease.InQuart);
        Color color = new Color(1,1,1, value);
        m_TrackMaterialEmpty.SetColor("_Color", color);
        m_TrackMaterialFull.SetColor("_Color", color);
        foreach (var material in m_TrackUniqueMaterials)
        {
            material.SetColor("_Color", color);
        }

        foreach (var material in m_locationMaterials)
        {
            Color materialColor = material.GetColor("_BaseColor");
            materialColor.a = value;
            material.SetColor("_BaseColor", materialColor);
        }
    }

    /// <summary>
    /// Steps across the nav grid in the given direction, skipping empty cells and cells holding the
    /// selected continent, until it finds another continent or leaves the grid. Leaving the grid
    /// keeps the current selection. For example, with a 3x3 grid, moving right from (0,1) past an
    /// empty (1,1) lands on (2,1) if a continent is there.
    /// </summary>
    public void NavigateContinents(int moveX, int moveY)
    {
        Vector2Int navPos = m_SelectedContinent.NaviGridPos;
        CVisWorldContinent nextContinent;
        while (true) // skip empty ones
        {
            navPos.x += moveX;
            navPos.y += moveY;
            if (navPos.x < 0 || navPos.x >= m_ContinentsNavGridSize.x || navPos.y < 0 || navPos.y >= m_ContinentsNavGridSize.y)
            {
                break;
            }
            nextContinent = m_continentsNavGrid[navPos.x, navPos.y];
            if (nextContinent && nextContinent != m_SelectedContinent)
            {
                // A successful continent move resets the tutorial step to NONE before the new
                // selection is applied.
                m_Logic.TutorialStep = EWorldMapTutorialStep.NONE;
                SelectContinent(nextContinent);
                break;
            }
        }
    }
}

}//end namespace

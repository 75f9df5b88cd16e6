using Cinemachine;
using Data.Arena;
using static Data.Arena.ArenaEvents;
using Data;
using Game.Data;
using UnityEngine;
using Assets.LevelManager.LevelDataModel;
using Game.Sound;
using Assets.LevelManager.EditorSharedClasses;

namespace Game.Arena
{
    public class CArenaSession : CLogic
    {
        public CGridController GridController { get; private set; }
        public CUnitController UnitController { get; private set; }
        public CPhaseController PhaseController { get; private set; }
        public CUserInterfaceController UIController { get; private set; }
        public CActionController ActionController { get; private set; }
        public CEntityController EntityController { get; private set; }
        public CEventController EventController { get; private set; }
       
        /// <summary>
        /// The data package defined by the "CArenaLogicParamCreator". It should mirror how the builder
        /// puts up the session within the map builder. Main target is the map editor preview
        /// However, this params object can be used to set up the level whatever way wanted.
        /// </summary>
        internal CArenaLogicParams Params { get; private set; }
        internal LevelData LevelData { get; private set; }

        public int WorldmapLocationId { get; private set; }


        public static CArenaSession Instance { get; private set; }
        public bool IsSessionActiveInternal { get; private set; }
        public static bool IsSessionActive { get { return Instance != null && Instance.IsSessionActiveInternal; } }

        /// <param name="_params">A params object to flexibly set up the arena environment with. Usually, the map editor is using this to set up the session.</param>
        internal void Initialize(CArenaLogicParams _params)
        {
           
            // Instance is set before the controllers are added, so anything they run while being
            // created can already reach the session through Instance.
            Instance = this;
            IsSessionActiveInternal = true;

            Params = _params;
            LevelData = LevelDataModel.Instance.GetArenaData(Params.ArenaId);
            WorldmapLocationId = Params.WorldmapLocationId;

            // Initialize the cores
            GridController = CLogicManager.Instance.AddLogic<CGridController>(_params);
            EventController = CLogicManager.Instance.AddLogic<CEventController>(_params);
            EntityController = CLogicManager.Instance.AddLogic<CEntityController>(_params);
            UnitController = CLogicManager.Instance.AddLogic<CUnitController>(_params);
            PhaseController = CLogicManager.Instance.AddLogic<CPhaseController>(_params);
            UIController = CLogicManager.Instance.AddLogic<CUserInterfaceController>(_params);
            ActionController = CLogicManager.Instance.AddLogic<CActionController>(_params);
        }

        public override void OnStart()
        {
            base.OnStart();
            // The level is processed only after five updates have passed. The first phase starts
            // from ProcessLevel's trigger, not directly from here.
            CTimerManager.Instance.AddWaitForUpdates("startdelay", 5 , _t =>
            {
                EventController.ProcessLevel(StartFirstPhase);
            });
        }

        private void StartFirstPhase()
        {
            CSoundManager.PlaySfx("sfx_ing_gui_roundmatch_start", false);
            // The phase controller is initialised before the turn list is shown and the default
            // circle is processed. SESSION_STARTED is dispatched last.
            PhaseController.Initialize();
            CIngameHUD.CurrentInstance.ActivateTurnList(true);
            PhaseController.ProcessDefaultCircle();
            EventBusExtensions.Dispatch(INGAME_EVENT.SESSION_STARTED);
        }
       
        public override void OnEnd()
        {
            base.OnEnd();
            // After this, IsSessionActive reports false, although Instance still refers to this
            // session.
            IsSessionActiveInternal = false;
            // This clears every listener on the shared event bus, not only those this session
            // registered.
            CEventBus.Instance.ClearAllListeners();
            // The timer manager may already be gone during teardown, so it is checked before it is
            // cleared.
            if (CTimerManager.Instance != null)
            {
                CTimerManager.Instance.Clear();
            }
        }

        public void SpawnEntityRequest(EntitySpawnEvent _spawnEvent, EntityBase _customEntityData = null)
        {
            EntityController.SpawnEntityRequest(_spawnEvent, _customEntityData);
        }
    }
}

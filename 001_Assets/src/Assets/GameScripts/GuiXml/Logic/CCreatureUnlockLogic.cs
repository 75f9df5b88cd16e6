/*
 * Shows a creature unlock screen. It fills in the title, profile card and faction background for
 * the unit type in its params. It then builds a reward arena and places that unit's model on the
 * P1 grid position, playing its attack animation. Creature data is looked up in OnParams from the
 * unit type and the player's faction, and OnStart uses it, so params must arrive before start. On
 * end it stops the atmosphere and audio and calls the optional finish callback.
 */
using System;
using Assets.GameScripts.Helpers.ExtensionMethods;
using Assets.LevelManager.LevelDataModel;
using Data.Arena;
using Game.Arena;
using Game.Data;
using Game.Input;
using Game.Menu;
using Game.Sound;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /////////////////////////////////
    // CCreatureUnlockLogicParams
    public class CCreatureUnlockLogicParams : CLogicParams
    {
        public string SceneName = "Demo";
        public int WorldmapLocationId = -1;
        public SArenaId LastArenaId;
        public CTypes.EUnitType UnitType;
        public CDralaviaGenericDelegate<Action> OnGameFinished;
    }

    public class CCreatureUnlockLogic : CGuiLogicBase
    {
        //
        // Static
        //
        public static CCreatureUnlockLogic Current = null;
        
        //
        // DRALAVIA
        //
        
        CCreatureUnlockLogicParams m_Params;
        Game.Arena.CArenaBuilder m_arenaBuilder;
        SArenaId m_arenaId;
        CCreatureData m_creatureData;

        public string GetSceneName()
        {
            return m_Params.SceneName;
        }

        //
        // Implementation
        //

        public CCreatureUnlockLogic()
        {
            Current = this;
            // The scene is fixed and does not depend on SceneName in the params.
            Scene = "CreatureUnlock";
        }
        
        public override void OnSceneLoaded()
        {
            base.OnSceneLoaded();
            var loadingScreen = CLogicManager.Instance.GetLogic<CLoadingScreen>();
            if(loadingScreen != null)
            {
                // After 8 updates, the loading screen target goes to 1 and the loading screen is
                // hidden.
                CTimerManager.Instance.AddWaitForUpdates( "", 8, t =>
                {
                    loadingScreen.TargetProgress = 1.0f;
                    loadingScreen.SetProgressDebugText( Scene + " - Init Scene" );
                    loadingScreen.HideLoading();
                } );
            }
        }
        
        public override void OnParams( CLogicParams _Params )
        {
            base.OnParams( _Params );
            m_Params = _Params as CCreatureUnlockLogicParams;
            m_creatureData = CStaticDataManager.Instance.GetCreatureConfig(
                m_Params.UnitType, 
                CZaltetixPlayerDataManager.Instance.PlayerFaction);
        }

        public override void OnStart()
        {
            base.OnStart();
            FindElement<TextAssignerDRALAVIA>("txt_CreatureTitle").Text = m_creatureData.GetCreatureName();
            FindElement<CProfileCard>("ProfileCard").InitializeFromCreature(m_Params.UnitType);
            FindElement<CThemedImage>("Background").Faction = CZaltetixPlayerDataManager.Instance.PlayerFaction;
            BuildArenaGrid();
            InstantiateCreature();
            PlayAtmo();
        }

        private void InstantiateCreature()
        {
            // Reads the grid cell tagged P1 from the reward arena data. m_arenaId must already be
            // set, which is why OnStart calls BuildArenaGrid before this.
            SGridCoord p1Pos = LevelDataModel.Instance.GetArenaData(m_arenaId).Contents.
                GridDatasContainer.GetPositionsGridData().GetContent("P1");
            // The prefab comes from the player faction's asset table by unit type. It is placed
            // under the object tagged OwnUnitsLayer at the 3D center of that cell.
            var obj = CZaltetixPlayerDataManager.Instance.PlayerFaction.GetAssetDataBase().m_units
                .GetValue(m_Params.UnitType)
                .InstantiatePrefab(GameObject.FindGameObjectWithTag("OwnUnitsLayer").transform,
                    ArenaGridHelper.GridCenterTo3DPos(p1Pos));
            // Turns the model to face the negative z axis.
            obj.transform.rotation = Quaternion.LookRotation(Vector3.back);
            var player = obj.GetOrAddComponent<ConcreteEntityPlayerUnit>();
            // The animator is taken from the model's children and assigned before the trigger is
            // set.
            player.m_animator = player.GetComponentInChildren<Animator>();
            player.SetAnimTrigger("BaseAttack");
        }

        public override void OnEnd()
        {
            CSoundManager.PlayPrototypeAtmo( false );
            if(CAudioManager.Instance != null)
            {
                CAudioManager.Instance.Clear();
            }
            if(m_Params.OnGameFinished != null && m_Params.OnGameFinished.Valid)
            {
                m_Params.OnGameFinished.Invoke();
            }

            Current = null;
            base.OnEnd();
        }
        
        private void BuildArenaGrid()
        {
            m_arenaBuilder = GameObject.FindObjectOfType<CArenaBuilder>();
            // Reward arena index 0 uses the last arena's theme, or LAVA when no last arena id is
            // given.
            m_arenaId = new SArenaId("Reward", 0, m_Params.LastArenaId != null ? m_Params.LastArenaId.m_theme : CTypes.EFaction.LAVA);
            m_arenaBuilder.Build(m_arenaId);
        }

        private void PlayAtmo()
        {

        }
    }
}

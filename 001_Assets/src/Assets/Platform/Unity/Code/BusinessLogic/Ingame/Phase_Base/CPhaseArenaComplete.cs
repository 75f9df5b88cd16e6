/*
 * The final arena phase decides between a win and a loss. On a win it rolls mini rewards, applies
 * level completion actions, grants the rewards, records stars and saves. It then plays the result
 * sounds and opens the completion screen. The screen's confirm callback loads the main menu or the
 * world map, depending on whether a world map location is set. Stars held before completion are
 * captured in Initialize so the world map can compare them. CompletePhase is overridden empty, so
 * the processor is never notified and the session leaves by loading a scene.
 */
using UnityEngine;
using DRALAVIA;
using Game.Data;
using Game.Sound;
using Game.Menu;
using Game.Worldmap;

namespace Game.Arena
{
    //----------------------------------------------------------------------------------------------------


    public struct SArenaRewards
    {
        /// <summary>
        /// One entry per reward slot; entries may be NONE.
        /// </summary>
        public EMiniModifierType[] m_minis;

        public int GetMiniCount(EMiniModifierType _type)
        {
            // Null when no rewards were rolled, as after a loss.
            if (m_minis == null)
                return 0;

            // Example: {ATTACK_INSTANT, NONE, ATTACK_INSTANT} gives 2 for ATTACK_INSTANT and 1 for
            // NONE.
            int count = 0;
            foreach (EMiniModifierType mini in m_minis)
            {
                if (mini == _type)
                    ++count;
            }

            return count;
        }
    }


    //----------------------------------------------------------------------------------------------------


    public class CPhaseArenaComplete : CPhase
    {
        //
        // members
        //

        private int m_NumStarsBeforeCompletion;
        /// <summary>
        /// Kept for OnGameOverConfirmed, which runs later from the completion screen.
        /// </summary>
        private bool m_won;


        //
        // data init
        //

        public CPhaseArenaComplete(IQueueProcessor _phaseProcessor)
            : base(_phaseProcessor)
        { }


        //
        // CPhase implementation
        //

        internal override CTypes.EPhaseType PhaseType { get { return CTypes.EPhaseType.FINISH; } }
        internal override EBehaviourMode InteractionMode { get { return EBehaviourMode.None; } }

        /// <summary>
        /// When set, the arena counts as won regardless of IsGameWon.
        /// </summary>
        public bool ForceWin { get; set; }


        public override void Initialize()
        {
            base.Initialize();
            // A negative id means the arena was not started from the world map, so the stored star
            // count stays 0.
            int locationId = CSimpleSessionAccessProvider.Session(this).WorldmapLocationId;
            if(locationId >= 0)
            {
                m_NumStarsBeforeCompletion = CZaltetixPlayerDataManager.Instance.GetLocationStars(locationId);
            }
        }

        internal override void Execute(int _round)
        {
            base.Execute(_round);

            CTutorialManager.Instance.Clear();

            // On a loss the rewards stay default with a null mini array.
            m_won = ForceWin || CSimpleSessionAccessProvider.Session(this).IsGameWon();
            SArenaRewards rewards = new SArenaRewards();

            if (m_won)
            {
                // Rewards are rolled before the completion actions run, so a default pool unlocked
                // by this arena only affects later arenas.
                rewards = CalculateRewards();
                ProcessArenaCompletionActions();
                ProcessArenaRewards(rewards);
                ProcessStarResult(_round);

                // Saves once, after every progress change above.
                CSaveDataManager.Instance.SaveCurrentSlotIfDirty();
            }

            // play game over sound
            if (m_won)
            {
                CSoundManager.PlaySfx("sfx_ing_gui_roundmatch_win");
                CSoundManager.PlaySfx("msc_lvl_won");
            }
            else
            {
                CSoundManager.PlaySfx("sfx_ing_gui_roundmatch_loose");
                CSoundManager.PlaySfx("msc_lvl_lost");
            }

            CSimpleSessionAccessProvider.UIController(this).ClearInputLocks();

            // The arena is hidden only after the screen has faded in. Confirming leads to
            // OnGameOverConfirmed.
            CIngameHUD.CurrentInstance.ActivateCompletionScreen(new CMissionCompleteParams() { 
                Won = m_won, 
                ConfirmCallback = OnGameOverConfirmed, 
                Rewards = rewards,
                RequiredRounds = _round,
                FadeInCompleteCallback = HideArena
            });
        }

        private void HideArena()
        {
            CArenaBuilder.Instance.HideArena();
        }

        private void ProcessStarResult(int _round)
        {
            int locationId = CSimpleSessionAccessProvider.Session(this).WorldmapLocationId;
            if(locationId >= 0)
            {
                // The level settings map the number of rounds played to a star count.
                int levelStars = CSimpleSessionAccessProvider.Session(this).LevelData.Contents.GeneralLevelSettings.GetStars(_round);
                CZaltetixPlayerDataManager.Instance.SetLocationProgress(locationId, levelStars);

                CTypes.EFaction faction = CZaltetixPlayerDataManager.Instance.PlayerFaction;
                CLocationSequenceData worldmapSequence = CStaticDataManager.Instance.GetWorldLocationSequence(faction);
                // Reaching the last index of the faction's location sequence marks the whole game
                // won. For a ten-location sequence, that is index 9.
                if(worldmapSequence.IndexOfLocation(locationId) == (worldmapSequence.Sequence.Count -1))
                {
                    CZaltetixPlayerDataManager.Instance.MarkGameWon();
                }
            }
            else
            {
                "won stars will not be persisted since arena was not started via worldmap".LogWarning();
            }
        }

        private void ProcessArenaRewards(SArenaRewards _rewards)
        {
            // Empty slots are skipped, and each other slot grants one mini.
            foreach (EMiniModifierType mini in _rewards.m_minis)
            {
                if(mini != EMiniModifierType.NONE)
                {
                    CZaltetixPlayerDataManager.Instance.AdjustMinis(mini, 1);
                }
            }
        }

        private void ProcessArenaCompletionActions()
        {
            if(CSimpleSessionAccessProvider.Session(this).LevelData.Contents.GeneralLevelSettings.m_levelCompletionActions.HasFlagDRALAVIA(Assets.LevelManager.EditorSharedClasses.GeneralLevelSettings.ELevelCompletionActions.UnlockDefaultMiniPool))
            {
                CZaltetixPlayerDataManager.Instance.IsDefaultMiniPoolUnlocked = true;
            }
        }

        private SArenaRewards CalculateRewards()
        {
            CMiniRewardPool pool;
            Assets.LevelManager.EditorSharedClasses.GeneralLevelSettings generalSettings = CSimpleSessionAccessProvider.Session(this).LevelData.Contents.GeneralLevelSettings;
            // The level's override pool is used only while the default pool is still locked. Once
            // it is unlocked, the default pool always applies.
            if(false == CZaltetixPlayerDataManager.Instance.IsDefaultMiniPoolUnlocked && 
                generalSettings.m_arenaReward.OverrideDefaultPool)
            {
                pool = generalSettings.m_arenaReward.m_overrideMiniPool;
            }
            else
            {
                pool = CStaticDataManager.Instance.DefaultMiniPool;
            }

            SArenaRewards rewards = new SArenaRewards();
            int overrideRewardSlotCount = generalSettings.m_arenaReward.m_overrideRewardSlots;
            // A negative override falls back to the static "MiniRewardSlots". Example: an override
            // of -1 with a static value of 3 gives 3 rolls; an override of 0 gives none.
            int miniRewardSlots = overrideRewardSlotCount >= 0 ? overrideRewardSlotCount : CStaticDataManager.Instance.GetInt("MiniRewardSlots");
            rewards.m_minis = new EMiniModifierType[miniRewardSlots];
            for (int i = 0; i < miniRewardSlots; ++i)
            {
                // Each slot is rolled on its own, so the same mini can appear more than once.
                rewards.m_minis[i] = pool.GetRandomMini();
            }

            return rewards;
        }

        private void OnGameOverConfirmed()
        {
            CArenaLogic arenaLogic = CLogicManager.Instance.GetLogic<CArenaLogic>();
            if (CSimpleSessionAccessProvider.Session(this).WorldmapLocationId == -1)
            {
                // the arena was not started from zaltetix's worldmap
                CLogicStarter.LoadMenu(CDralaviaMenuScreen.MenuScreens.MAIN, arenaLogic);
            }
            else
            {
                // On a loss the world map receives -1 as the completed location.
                CLogicStarter.LoadWorldMapScene(new CWorldMapLogicParams()
                {
                    InitialPhase = EWorldMapPhase.INGAME,
                    LastCompletedLocationId = m_won ? CSimpleSessionAccessProvider.Session(this).WorldmapLocationId : -1,
                    NumStarsBeforeCompletion = m_NumStarsBeforeCompletion
                }, arenaLogic);
            }
        }

        /// <summary>
        /// Left empty: no PHASE_COMPLETED is sent and the processor is not advanced.
        /// </summary>
        protected override void CompletePhase()
        {
        }

        internal override bool IsPlayersTurn() { return false; }
    }
}

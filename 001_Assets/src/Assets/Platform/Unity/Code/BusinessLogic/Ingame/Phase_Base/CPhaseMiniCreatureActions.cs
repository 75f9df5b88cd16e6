/*
 * The phase in which the player places minis. When the level restricts player minis, Initialize
 * sets an overridden pool of 1. It also creates the placement mode, whose OnModeActionDone
 * completes the phase. Execute skips the phase after a 3-second timer when no minis are available.
 * Otherwise it focuses the UI on the first unit the highest-priority mini can target and then
 * activates placement. Counts come from the restricted pool or from the player's saved data.
 */
using UnityEngine;
using Data.Arena;

using Game.Data;
using Game.Sound;
using Rewired;

namespace Game.Arena
{
    //----------------------------------------------------------------------------------------------------
    

    public class CPhaseMiniCreatureActions : CPhase
    {
        private CBehaviourModeMiniPlacement m_miniPlacementMode;

        /// <summary>
        /// Stays 0 unless the level restricts player minis, in which case it starts at 1.
        /// </summary>
        public int OverriddenMiniPool {get; private set;}

        public CPhaseMiniCreatureActions(IQueueProcessor _phaseProcessor)
            : base(_phaseProcessor)
        { }

        internal override CTypes.EPhaseType PhaseType { get { return CTypes.EPhaseType.MINIS; } }
        /// <summary>
        /// Interaction follows the placement mode's current mode.
        /// </summary>
        internal override EBehaviourMode InteractionMode { get { return m_miniPlacementMode.Mode; } }

        public override void Initialize()
        {
            base.Initialize();

            if(LevelSettings.IsRestrictionSet(Assets.LevelManager.EditorSharedClasses.GeneralLevelSettings.ELevelRestrictions.RestrictPlayerMini))
            {
                OverriddenMiniPool = 1;
            }

            m_miniPlacementMode = new CBehaviourModeMiniPlacement(this);
            // Placing a mini therefore ends the phase through CompletePhase.
            m_miniPlacementMode.OnModeActionDone += CompletePhase;
        }


        public int GetMiniCount(EMiniModifierType miniType)
        {
            if (LevelSettings.IsRestrictionSet(Assets.LevelManager.EditorSharedClasses.GeneralLevelSettings.ELevelRestrictions.RestrictPlayerMini))
            {
                // Example: a level restricted to one mini type with a pool of 1 reports 1 for that
                // type and 0 for every other type.
                if (miniType == LevelSettings.m_restrictedToMini)
                    return OverriddenMiniPool;
                return 0;
            }

            return CZaltetixPlayerDataManager.Instance.GetMiniCount(miniType);
        }

        public int GetTotalMiniCount()
        {
            if (LevelSettings.IsRestrictionSet(Assets.LevelManager.EditorSharedClasses.GeneralLevelSettings.ELevelRestrictions.RestrictPlayerMini))
            {
                // Under a restriction the total is the pool alone, whatever the saved inventory
                // holds.
                return OverriddenMiniPool;
            }

            return CZaltetixPlayerDataManager.Instance.GetTotalMiniCount();
        }

        public void AdjustMinis(EMiniModifierType selectedMini, int _offset)
        {
            // While the pool is positive it absorbs the offset. Example: a pool of 1 with offset
            // -1 becomes 0, and later calls fall through to the player data.
            if(OverriddenMiniPool > 0)
            {
                OverriddenMiniPool += _offset;
                return;
            }

            CZaltetixPlayerDataManager.Instance.AdjustMinis(selectedMini, -1);
        }

        internal override void Execute(int _round)
        {
            base.Execute(_round);

            CSoundManager.PlaySfx("sfx_ing_gui_round_ministart");

            // if this happens, something is wrong in the pre game setup
            // so just skip this phase
            if (CSessionDataProviderMinis.GetTotalMiniCount() == 0)
            {
                // EndPhase runs the full CompletePhase, including the end sound and deactivation
                // of placement mode.
                CTimerManager.Instance.AddTimer(string.Empty, 3.0f, t =>
                {
                    EndPhase();
                });

                return;
            }

            SGridCoord target = GetFocusTarget();
            // Interaction starts only after the focus finishes, or at once when no unit qualifies.
            if(target.IsValid)
            {
                CSimpleSessionAccessProvider.UIController(this).FocusGridTile(target, () => 
                {
                    StartInteraction();
                });
            }
            else
            {
                StartInteraction();
            }
        }

        private void StartInteraction()
        {
            // The mode is initialized, activated and then bound to the UI, in that order.
            m_miniPlacementMode.Initialize(null, null, null);
            m_miniPlacementMode.Activate();
            CSimpleSessionAccessProvider.UIController(this).BindToBehaviourMode(m_miniPlacementMode);
        }

        /// <summary>
        /// Priority order used to pick which mini decides the focus target.
        /// </summary>
        private static readonly EMiniModifierType[] s_modifierOrder = new EMiniModifierType[]{
            EMiniModifierType.ATTACK_INSTANT,
            EMiniModifierType.SHIELD_BOOST,
            EMiniModifierType.MOVE_BOOST,
            EMiniModifierType.HEAL_INSTANT,
            EMiniModifierType.ATTACK_BOOST,
            EMiniModifierType.ATTACK_REDUCE};

        private SGridCoord GetFocusTarget()
        {
            // get first mini we find in the hierarchy
            EMiniModifierType type = EMiniModifierType.NONE;
            // Takes the first type in s_modifierOrder with a count above zero.
            foreach(var miniType in s_modifierOrder)
            {
                if(GetMiniCount(miniType) > 0)
                {
                    type = miniType;
                    break;
                }
            }

            CMiniData miniData = CStaticDataManager.Instance.GetMiniData(type);
            // UNIT_OWN targets owner 0, the player's side; any other target type uses owner 1.
            int targetOwner = miniData.m_targetType == EMiniTargetType.UNIT_OWN ? 0 : 1;
            
            // check all units of the target owner and return the first one that accepts the
            // mini request
            foreach(ConcreteEntityUnit unit in CSimpleSessionAccessProvider.PhaseController(this).ArenaCreaturesPhase.GetTurnQueue(false))
            {
                // The creature turn queue order decides the focus, so it lands on the earliest
                // queued living unit of the target side that accepts the mini.
                if(unit.IsDead || unit.OwnerId != targetOwner)
                    continue;

                if(false == unit.CanUnitReceiveModifier(miniData.m_modification, EModifierSource.MINI))
                    continue;

                return unit.GridPos;
            }

            return SGridCoord.Invalid;
        }

        protected override void CompletePhase()
        {
            // The mode is deactivated before the base call hands control to the processor.
            CSoundManager.PlaySfx("sfx_ing_gui_round_miniover");
            m_miniPlacementMode.Deactivate();
            base.CompletePhase();
        }

        public void EndPhase()
        {
            CompletePhase();
        }

        /// <summary>
        /// The whole phase counts as the player's turn, so GetEnemyUnitOnPosition treats AI units
        /// as enemies during it.
        /// </summary>
        internal override bool IsPlayersTurn() { return true; }

        /// convenience property
        Assets.LevelManager.EditorSharedClasses.GeneralLevelSettings LevelSettings { get { return CArenaSession.Instance.LevelData.Contents.GeneralLevelSettings; } }
    }
}

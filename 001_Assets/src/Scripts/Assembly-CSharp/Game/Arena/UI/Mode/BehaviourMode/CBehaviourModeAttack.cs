/*
 * The attack interaction mode. Whenever interaction resumes, it paints two circular ranges between
 * the unit's minimum and maximum attack range. One is a wider display range, and the other holds
 * the real targets, which are the only interactable tiles. It listens for cursor submits and
 * attacks an enemy unit or player-destructible entity on a submitted target tile. Each attack
 * consumes an ATTACK action, pauses the mode while it plays, then resumes and reports completion.
 */
using Game.Sound;

namespace Game.Arena
{
    public class CBehaviourModeAttack : CBehaviourMode
    {
        /// <summary>
        /// Real-target validator: enemy units or player-destructible entities, with walkable tiles
        /// excluded.
        /// </summary>
        private CTileValidatorAttack m_tileValidator = new CTileValidatorAttack(false, true);

        /// <summary>
        /// Display validator that also accepts walkable tiles, so the painted range covers open
        /// ground.
        /// </summary>
        private CTileValidatorAttack m_tileValidatorRangeInticator = new CTileValidatorAttack(true, true);

        public override EBehaviourMode Mode
        {
            get { return EBehaviourMode.Attack; }
        }
        public override void Activate()
        {
            base.Activate();
            CSoundManager.PlaySfx("sfx_ing_gui_activate_grid_attack");
        }
        public override void Deactivate()
        {
            base.Deactivate();
        }
        /// <summary>
        /// Paints the display range first as non-interactable ACTIVE_PASSIVE_AGRESSIVE, then adds
        /// the real targets without clearing. A tile in both ranges therefore ends as interactable
        /// ACTIVE_AGRESSIVE. When CanBeUsed fails, for example with no attack budget left, the grid
        /// is cleared instead.
        /// </summary>
        private void ExtractRange()
        {
            if (CanBeUsed)
            {
                SGridCoord unitPos = CurrentUnit.GridPos;

                SGridRange visualizeRange = Session.GridController.GetRange(
                    unitPos,
                    CurrentUnit.MinAttackRange,
                    CurrentUnit.MaxAttackRange,
                    m_tileValidatorRangeInticator,
                    ERangeType.Circular);

                SGridRange actualRange = Session.GridController.GetRange(
                    unitPos,
                    CurrentUnit.MinAttackRange,
                    CurrentUnit.MaxAttackRange,
                    m_tileValidator,
                    ERangeType.Circular);

                SetVirtualTiles(
                    visualizeRange,
                    EBehaviourGridTileState.ACTIVE_PASSIVE_AGRESSIVE,
                    true,
                    false);

                SetVirtualTiles(
                    actualRange,
                    EBehaviourGridTileState.ACTIVE_AGRESSIVE,
                    false);
            }
            else
            {
                ResetGridStates();
            }
        }

        public override INGAME_EVENT GetEventsOfInterest()
        {
            return base.GetEventsOfInterest() | INGAME_EVENT.CURSOR_GRIDPOS_SUBMIT;
        }

        /// <summary>
        /// Ranges are rebuilt only when interaction actually resumes. After each attack, the
        /// callback's ContinueInteraction repaints with the updated budget.
        /// </summary>
        protected override bool ContinueInteraction(bool _activateCursor = true, bool _activateFreeCam = true, EInteractionBlockLayer _deblockLayer = EInteractionBlockLayer.Default)
        {
            bool continued = base.ContinueInteraction(_activateCursor, _activateFreeCam, _deblockLayer);
            if (continued)
            {
                ExtractRange();
            }

            return continued;
        }

        /// <summary>
        /// Base handling runs first for tutorial events. Only submits on tiles painted
        /// ACTIVE_AGRESSIVE lead to an attack.
        /// </summary>
        public override void OnIngameEvent(INGAME_EVENT _event, CEventBusParams _params)
        {
            base.OnIngameEvent(_event, _params);
            if (!_event.HasFlag(INGAME_EVENT.CURSOR_GRIDPOS_SUBMIT))
            {
                return;
            }

            if (_params != null && _params.coordValue.IsValid)
            {
                SGridCoord target = _params.coordValue;

                if (GridStates.GetTile(target).State == EBehaviourGridTileState.ACTIVE_AGRESSIVE)
                {
                    // The enemy and destructible checks are independent. A tile holding both
                    // reaches each branch, and each branch consumes its own attack action.
                    ConcreteEntityUnit entityUnitTarget = CSessionDataProviderAttack.GetEnemyUnitOnPosition(Session, target);
                    if (entityUnitTarget != null)
                    {
                        if (TryConsumeAction())
                        {
                            // Pausing hides the cursor and clears the grid while the action plays.
                            // The Process callback resumes and reports BASE_ATTACK.
                            PauseInteraction();
                            Session.ActionController.RequestAttackEnemyAction(CurrentUnit, entityUnitTarget).Process(() =>
                            {
                                ContinueInteraction();
                                NotifyModeActionDone(EPlayerAction.BASE_ATTACK);
                            });
                        }
                    }
                    ConcreteEntity entityWithPropertyTarget = Session.GridController.GetEntityWithProperty(target, global::Data.Arena.EEntityProperty.DestructableByPlayer);
                    if (entityWithPropertyTarget != null)
                    {
                        if (TryConsumeAction())
                        {
                            PauseInteraction();
                            Session.ActionController.RequestAttackDestructableEntity(entityWithPropertyTarget, CurrentUnit).Process(() =>
                            {
                                ContinueInteraction();
                                NotifyModeActionDone(EPlayerAction.BASE_ATTACK);
                            });
                        }
                    }
                }
            }
        }

        protected override void OnReset()
        {
        }

        /// <summary>
        /// Attacks draw on the ATTACK budget, so CanBeUsed follows the remaining attacks.
        /// </summary>
        protected override EActionGroupType ConsumeActionGroupType
        {
            get { return EActionGroupType.ATTACK; }
        }
    }
}

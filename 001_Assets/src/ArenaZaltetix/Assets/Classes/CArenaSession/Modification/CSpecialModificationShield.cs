/*
 * A shield modification bound to a unit cancels all incoming damage and blocks a fixed set of
 * status modifications. It removes itself at the start of a unit's turn once its effect hit
 * counter is zero. Apply runs the base setup and then calls the completion callback at once. Game
 * actions reach InternalProcessGameAction, where each branch calls _input.Continue once: either
 * plainly or with SKIP_GAME_ACTION to cancel the pending damage or modifier.
 * CanUnitReceiveModification holds the blocking rule, and the modifier branch relies on it.
 */
using UnityEngine;
using System;
using Game.Data;
using Data.Arena;
using Game.Sound;

namespace Game.Arena
{
    //----------------------------------------------------------------------------------------------------


    public class CSpecialModificationShield : CSpecialModification
    {
        //
        // static content
        //

        public static EModificationFlags s_preventedMods = EModificationFlags.FOSSILIZED | EModificationFlags.SHIELDED | EModificationFlags.BURNING | EModificationFlags.FROZEN | EModificationFlags.POISONED;

        //
        // static methods
        //

        public static CSpecialModificationShield Create()
        {
            return new CSpecialModificationShield();
        }


        //
        // properties
        //

        public override ESpecialAttackType ModifierType { get { return ESpecialAttackType.SHIELD; } }


        //
        // CSpecialModification implementation
        //

        public override void Apply(ConcreteEntity _targetUnit, Action _onComplete, ConcreteEntityUnit _sourceUnit, SInteractionPayload _payload)
        {
            base.Apply(_targetUnit, _onComplete, _sourceUnit, _payload);

            // The callback runs synchronously with nothing awaited, so callers continue in the
            // same frame.
            _onComplete();
        }


        protected override void Unbind()
        {
            base.Unbind();
        }

        protected override void InternalProcessGameAction(SModificationInput _input)
        {
            base.InternalProcessGameAction(_input);

            switch (_input.GameAction)
            {
                case ERequestedGameAction.START_UNITS_TURN:
                    {
                        // The shield is dropped only when the counter is exactly zero. Continue is
                        // still called afterwards so the turn start goes ahead either way.
                        if (EffectHitCounter == 0)
                        {
                            Unbind();
                        }

                        _input.Continue();

                    } break;

                case ERequestedGameAction.UNIT_ABOUT_TO_RECEIVE_DAMAGE:
                    {
                        CSoundManager.PlaySfx("sfx_cre_stoneturtle_attack_sp_shieldhurt");

                        // Skipping the action cancels the damage entirely, and the sound is the
                        // only feedback.
                        _input.Continue(ERequestedGameActionResults.SKIP_GAME_ACTION);

                    } break;

                case ERequestedGameAction.UNIT_ABOUT_TO_RECEIVE_MODIFIER:
                    {
                        // Example: a BURNING request overlaps s_preventedMods, so it is skipped
                        // with the hurt sound; a modification outside the mask continues normally.
                        if (CanUnitReceiveModification(_input.Payload.Modification))
                        {
                            _input.Continue();
                        }
                        else 
                        {
                            CSoundManager.PlaySfx("sfx_cre_stoneturtle_attack_sp_shieldhurt");

                            _input.Continue(ERequestedGameActionResults.SKIP_GAME_ACTION);
                        }

                    } break;

                default:
                    {
                        _input.Continue();

                    } break;
            }
        }

        public override bool CanUnitReceiveModification(EModificationFlags _newModification)
        {
            // Any overlapping bit rejects the whole value, so a combined flag that contains one
            // prevented bit is refused.
            return (_newModification & s_preventedMods) == 0;
        }
    }
}

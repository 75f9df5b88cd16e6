/*
 * Builds short queues of arena actions for moves, teleports, attacks, special actions, deaths,
 * damage, minis and trap moves, and records what each request is about in a shared context. Every
 * Request method except the trap one first overwrites that context through AdjustContext. It then
 * creates a new CArenaActionQueue, pushes one or more actions and hands the queue back to the
 * caller. The context therefore describes the most recent request that set it, and nothing here
 * runs the queue itself.
 */
using UnityEngine;
using Data.Arena;
using Game.Data;

namespace Game.Arena
{
    public class CActionController : CSessionControllerBase
    {
        ////// Context Management////////////////////////////////////////////

        SContextDesc m_actionContext = new SContextDesc();

        /// <summary>
        /// All five fields are overwritten, so omitted arguments reset to their defaults: a call
        /// with only a unit clears any previous target, coordinate, mini modifier and action.
        /// </summary>
        public void AdjustContext(ConcreteEntityUnit _unit = null, STargetDesc _target = new STargetDesc(), SGridCoord _coord = new SGridCoord(), EMiniModifierType _mini = EMiniModifierType.NONE, CTypes.EContextAction _action = CTypes.EContextAction.NONE)
        {
            m_actionContext.Unit = _unit;
            m_actionContext.Coord = _coord;
            m_actionContext.Target = _target;
            m_actionContext.MiniModifier = _mini;
            m_actionContext.ContextAction = _action;
        }

        public SContextDesc ActionContext { get { return m_actionContext; } }


        ////// High level High Action Queue Requests////////////////////////////////////////////
        
        /// <summary>
        /// Move free to this target tile coordinates
        /// </summary>
        public CArenaActionQueue RequestMoveToTargetAction(ConcreteEntityUnit _entity, SGridCoord _target)
        {
            // The destination goes into Coord, and the target description stays empty because a
            // free move has no entity target.
            AdjustContext(_entity, new STargetDesc(), _target
                , EMiniModifierType.NONE
                , CTypes.EContextAction.NONE);

            CArenaActionQueue actionQueue = new CArenaActionQueue();
            // The whole move is a single follow-path action from the unit to the tile.
            actionQueue.PushAction(new CArenaActionFollowPath(_entity, _target));
            return actionQueue;
        }

        /// <summary>
        /// Move unit to this spot immediatly
        /// </summary>
        public CArenaActionQueue RequestTeleportToTargetAction(ConcreteEntityUnit _entity, SGridCoord _target)
        {
            AdjustContext(_entity, new STargetDesc(), _target
                , EMiniModifierType.NONE
                , CTypes.EContextAction.NONE);

            CArenaActionQueue actionQueue = new CArenaActionQueue();
            actionQueue.PushAction(new CArenaActionTeleport(_entity, _target));
            return actionQueue;
        }

        public CArenaActionQueue RequestAttackEnemyAction(ConcreteEntityUnit _own, ConcreteEntityUnit _enemy)
        {
            // The enemy is recorded as the target, and Coord is reset to a default coordinate.
            AdjustContext(_own, STargetDesc.FromUnit(_enemy)
                , new SGridCoord()
                , EMiniModifierType.NONE
                , CTypes.EContextAction.NONE);

            CArenaActionQueue actionQueue = new CArenaActionQueue();

            // The camera is framed on both the attacker's and the enemy's tiles before any turning
            // or striking is queued.
            SGridSpots contextArea = new SGridSpots();
            contextArea.Add(_own.GridPos);
            contextArea.Add(_enemy.GridPos);
            actionQueue.PushAction(new CArenaActionCamera(CArenaActionCamera.ECamMode.FOCUS_GRID_SPOTS, contextArea));

            // Pushed order is: focus the camera, turn the attacker toward the enemy's tile, then
            // attack.
            actionQueue.PushAction(new CArenaActionAlignUnit(_own, _enemy.GridPos));
            actionQueue.PushAction(new CArenaActionAttackUnit(_own, _enemy));

            return actionQueue;
        }

        public CArenaActionQueue RequestAttackDestructableEntity(ConcreteEntity _destructable, ConcreteEntityUnit _attacker = null)
        {
            AdjustContext(_attacker, STargetDesc.FromEntity(_destructable)
                , new SGridCoord()
                , EMiniModifierType.NONE
                , CTypes.EContextAction.NONE
                );

            CArenaActionQueue actionQueue = new CArenaActionQueue();
            // A null attacker skips alignment, so a destructable can be attacked with no unit
            // facing it; the attacker is still passed on to the attack action, possibly null.
            if (_attacker)
            {
                actionQueue.PushAction(new CArenaActionAlignUnit(_attacker, _destructable.GridPos));
            }
            actionQueue.PushAction(new CArenaActionAttackDestructable(_destructable, _attacker));
            return actionQueue;
        }

        public CArenaActionQueue RequestSpecialAction(ConcreteEntityUnit _sender, STargetDesc _receiver, SInteractionPayload _payload = new SInteractionPayload())
        {
            AdjustContext(_sender, _receiver
                , new SGridCoord()
                , EMiniModifierType.NONE
                , CTypes.EContextAction.NONE
                );

            CArenaActionQueue actionQueue = new CArenaActionQueue();

            // Alignment is added only when the receiver is not the sender itself and the sender's
            // special attack behaviour asks to align first, so a self-targeted action never turns
            // the unit. _sender is dereferenced here, so it must not be null.
            if (_sender != _receiver.TargetEntityInstance && _sender.SpecialAttackBehaviour.AlignUnitUpfront)
            {
                actionQueue.PushAction(new CArenaActionAlignUnit(_sender, _receiver.TargetCoord));
            }
            actionQueue.PushAction(new CArenaActionSpecialActionUnit(_sender, _receiver, _payload));

            return actionQueue;
        }

        public CArenaActionQueue RequestDeathAction(ConcreteEntityUnit _unitToDie)
        {
            // Only the unit is given, so the previous target, coordinate, mini modifier and action
            // are all reset.
            AdjustContext(_unitToDie);
            CArenaActionQueue actionQueue = new CArenaActionQueue();
            actionQueue.PushAction(new CArenaActionDie(_unitToDie));
            return actionQueue;
        }

        public CArenaActionQueue RequestDamageUnitAction(ConcreteEntityUnit _unitToDamage, int _damageValue, ConcreteEntityUnit _sourceUnit = null)
        {
            AdjustContext(_unitToDamage);
            CArenaActionQueue actionQueue = new CArenaActionQueue();
            actionQueue.PushAction(new CArenaActionDamageUnit(_unitToDamage, _damageValue, _sourceUnit));
            return actionQueue;
        }

        public CArenaActionQueue RequestMiniAction(EMiniModifierType _miniType, ConcreteEntity _target)
        {
            // Named arguments leave Unit null and Coord at its default; the context holds only the
            // mini type and its target.
            AdjustContext(_mini: _miniType, _target: STargetDesc.FromEntity(_target));
            CArenaActionQueue actionQueue = new CArenaActionQueue();

            ConcreteEntityUnit[] entityWhitelist = null;
            // Only a unit target is whitelisted; for any other entity the whitelist stays null and
            // is passed as null to the hide action.
            if (_target is ConcreteEntityUnit)
            {
                entityWhitelist = new[] { _target as ConcreteEntityUnit };
            }
            actionQueue.PushAction(new CArenaActionUnitsVisibility(CArenaActionUnitsVisibility.EVisibility.HIDE_ALL_BUT, entityWhitelist));
            actionQueue.PushAction(new CArenaActionCamera(CArenaActionCamera.ECamMode.ORBIT_ENTITY, _target));

            // The apply action is kept in a variable so that RemoveMini on this same instance can
            // be queued later as a callback.
            CArenaActionApplyMini actionApplyMini = new CArenaActionApplyMini(_miniType, _target);
            actionQueue.PushAction(actionApplyMini);
            // After the mini is applied, all units are shown again, the mini is removed and the
            // camera returns to free mode with the extra 0.5f argument.
            actionQueue.PushAction(new CArenaActionUnitsVisibility(CArenaActionUnitsVisibility.EVisibility.SHOW_ALL_BUT));
            actionQueue.PushAction(new CArenaActionCallback(actionApplyMini.RemoveMini));
            actionQueue.PushAction(new CArenaActionCamera(CArenaActionCamera.ECamMode.FREE_CAM, null, 0.5f));

            return actionQueue;
        }

        public CArenaActionQueue RequestMoveTrapAction(ConcreteEntityMovingTrap _trap)
        {
            // Unlike the other requests, this one does not touch the context, so it keeps whatever
            // the previous request set.
            CArenaActionQueue actionQueue = new CArenaActionQueue();
            actionQueue.PushAction(new CArenaActionMoveTrap(_trap));
            return actionQueue;
        }
    }
}

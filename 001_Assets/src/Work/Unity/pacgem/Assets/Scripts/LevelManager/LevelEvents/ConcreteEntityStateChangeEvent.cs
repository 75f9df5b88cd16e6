/*
 * Level event that moves an entity into the state stored in its data, optionally focusing the
 * camera on the entity first, and completes when the entity's state change calls back. If the data
 * asks for it, the event then hands flow control back, panning to the current active unit when
 * there is one.
 */
using static Data.Arena.ArenaEvents;
using Game.Arena;

namespace Assets.LevelManager.LevelEvents
{
    internal class ConcreteEntityStateChangeEvent : ConcreteLevelEvent, ISimpleSessionAccess
    {
        new public EntityStateChangeEvent DataPro { get { return base.DataPro as EntityStateChangeEvent; } set { base.DataPro = value; } }

        public override void Execute()
        {
            ConcreteEntity _entity = CSimpleSessionAccessProvider.EntityController(this).GetEntity(this.DataPro.m_entityId);
            // There is nothing to do when the entity is not initialized or is already in the
            // target state, so the event completes at once.
            if (!_entity.Initialized || _entity.IsStateEquals(this.DataPro.m_changedEntity))
            {
                this.CallComplete();
            }
            else if (this.DataPro.m_useDashCam)
            {
                CSimpleSessionAccessProvider.UIController(this).FocusGridTile(_entity.GridPos, () => { _entity.OnEntityStateChange(this.DataPro.m_changedEntity, CallComplete); });
            }
            else
            {
                _entity.OnEntityStateChange(this.DataPro.m_changedEntity, CallComplete);
            }
        }

        protected override void CallComplete()
        {
            // Completion is reported first. The RETURN_FLOW_CONTROL dispatch follows, and it waits
            // for the camera to reach the active unit when one exists.
            base.CallComplete();
            if (this.DataPro.m_returnFlowControlAfter)
            {
                ConcreteEntityUnit _activeUnit = CSessionDataProviderGameState.GetCurrentActiveUnit(CSimpleSessionAccessProvider.Session(this));
                if (_activeUnit)
                {
                    CSimpleSessionAccessProvider.UIController(this).FocusGridTile(_activeUnit.GridPos, () => { Game.EventBusExtensions.Dispatch(Game.INGAME_EVENT.RETURN_FLOW_CONTROL); });
                }
                else
                {
                    Game.EventBusExtensions.Dispatch(Game.INGAME_EVENT.RETURN_FLOW_CONTROL);
                }
            }
        }
    }
}

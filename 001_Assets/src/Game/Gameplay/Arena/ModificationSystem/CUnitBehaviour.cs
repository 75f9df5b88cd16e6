/*
 * Runs one unit's turn. HandleUnit stores the unit, focuses its grid tile, dispatches
 * CREATURE_STARTS_TURN on that tile, then sends START_UNITS_TURN through the unit. A dead unit or
 * a SKIP_GAME_ACTION result ends the turn at once. Otherwise the subclass's InternalHandleUnit
 * takes over and must finish through CallComplete, which sends END_UNITS_TURN and then fires the
 * constructor's callback.
 */
using System;
using Data.Arena;
namespace Game.Arena
{
    public abstract class CUnitBehaviour : ISimpleSessionAccess
    {
        protected ConcreteEntityUnit m_currentUnit;
        private Action m_completeCallback;
        /// <summary>
        /// True from HandleUnit until Reset; CallComplete does not clear the current unit.
        /// </summary>
        public bool IsRunning => m_currentUnit != null;
        protected abstract void InternalHandleUnit();
        protected abstract void OnReset();

        public void Reset()
        {
            this.OnReset();
            m_currentUnit = null;
        }

        protected CUnitBehaviour(Action _completeCallback)
        {
            m_completeCallback = _completeCallback;
        }

        /// <summary>
        /// _delay applies only to the final callback; a skipped turn waits 1.2 seconds.
        /// </summary>
        protected virtual void CallComplete(float _delay = 0)
        {
            m_currentUnit.ProcessGameAction(ERequestedGameAction.END_UNITS_TURN, (ERequestedGameActionResults _result) =>
            {
                m_completeCallback.InvokeDelayed(_delay);
            });
        }

        internal void HandleUnit(ConcreteEntityUnit _unit)
        {
            m_currentUnit = _unit;
            this.UIController().FocusGridTile(_unit.GridPos, delegate
            {
                this.GridController().DispatchTileEvent(_unit.GridPos, EGridTileEvent.CREATURE_STARTS_TURN, delegate
                {
                    if (m_currentUnit.IsDead)
                    {
                        CallComplete();
                        return;
                    }

                    _unit.ProcessGameAction(ERequestedGameAction.START_UNITS_TURN, delegate (ERequestedGameActionResults _result)
                    {
                        if (_result.HasFlag(ERequestedGameActionResults.SKIP_GAME_ACTION))
                        {
                            CallComplete(_delay: 1.2f);
                            return;
                        }
                        INGAME_EVENT.UNIT_TURN_STARTS.Dispatch();
                        InternalHandleUnit();
                    });
                }, SGridTileEventParams.CreateWithUnit(_unit));
            });
        }

        public ConcreteEntityUnit CurrentUnit => m_currentUnit;
    }
}

/*
 * MonoBehaviour base that registers itself on the event bus in Awake and unregisters in OnDestroy.
 */
using UnityEngine;

namespace Game
{
    public abstract class CEventBusComponent : MonoBehaviour, IEventBusListener
    {
    	public abstract INGAME_EVENT GetEventsOfInterest();
    	public abstract void OnIngameEvent(INGAME_EVENT _event, CEventBusParams _params);

        /// <summary>
        /// Overrides must call base to stay registered.
        /// </summary>
        protected virtual void Awake()
        {
            this.RegisterToEventBus();
        }

        protected virtual void OnDestroy()
        {
            this.UnregisterFromEventBus();
        }
    }
}

namespace Game {
	/// <summary>
	/// Any class that want's to subscribe to the CEventBus MUST implement this interface!
	/// </summary>
	public interface IEventBusListener {
		/// <summary>
		/// Declares which INGAME_EVENT values this listener subscribes to on the bus.
		/// </summary>
		INGAME_EVENT GetEventsOfInterest();
		void OnIngameEvent(INGAME_EVENT _event, CEventBusParams _params);
	}
}

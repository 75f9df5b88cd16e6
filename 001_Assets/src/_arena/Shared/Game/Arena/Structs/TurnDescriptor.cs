namespace Game.Arena {
	/// <summary>
	/// Holds information about the type and actor of the currently active turn.
	/// </summary>
	public struct TurnDescriptor {
		/// <summary>
		/// The controller type currently active.
		/// </summary>
		public Game.CTypes.ETurnType    m_turnType;
		/// <summary>
		/// The running guid of the actor.
		/// </summary>
		public string                   m_entityId;
	}
}

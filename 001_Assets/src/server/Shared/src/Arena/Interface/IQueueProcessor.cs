namespace Game.Arena
{
	/// <summary>
	/// Interface that processes a <see cref="CPhase"/>
	/// </summary>
	public interface IQueueProcessor
	{
		/// <summary>
		/// Called when a step has been processed.
		/// </summary>
		void OnStepCompleted(CPhase _phase);
	}
}

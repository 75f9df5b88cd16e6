using System;



// The Exception that is thrown when the game logic detects an unexpected situation.

namespace Game
{
	/// <summary>
	/// Derives from InvalidOperationException, so handlers for that type also catch it.
	/// </summary>
	public class GameLogicException : InvalidOperationException
	{
		public GameLogicException()
		{
		}
		public GameLogicException(string message)
			: base(message)
		{
		}
		public GameLogicException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}
}

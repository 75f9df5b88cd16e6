/*
 * Event payload that carries which player action was just done.
 */
using Game.Arena;

namespace Game.Arena{
	public class CEventBusParamsPlayerAction : CEventBusParams
	{		
		public EPlayerAction DoneAction;
	}
}

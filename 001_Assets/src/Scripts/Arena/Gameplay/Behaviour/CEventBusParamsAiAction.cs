/*
 * Event payload that carries which AI action was just taken.
 */
using Game.Arena;

namespace Game.Arena{
	public class CEventBusParamsAiAction : CEventBusParams
	{		
		public EAIAction DoneAction;
	}
}

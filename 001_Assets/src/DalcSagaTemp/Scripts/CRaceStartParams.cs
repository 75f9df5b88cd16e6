/*
 * Event payload type that adds no fields to the base parameters.
 */
namespace Game
{
	public class CRaceStartParams : CEventBusParams
	{
	}
}

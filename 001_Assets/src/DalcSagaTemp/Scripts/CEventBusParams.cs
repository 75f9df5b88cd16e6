/*
 * Payload sent with bus events; each single-value Dispatch helper fills only one field.
 */
using Game.Arena;

namespace Game
{
    public class CEventBusParams
    {
        public int intValue;
        public string stringValue;
        public SGridCoord coordValue;
    }
}

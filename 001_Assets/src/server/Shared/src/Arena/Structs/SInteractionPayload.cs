/*
 * Interaction data that combines a mode number, a string value and a grid coordinate.
 */
using Game.Arena;

namespace Data.Arena
{

    public struct SInteractionPayload
    {
        public int InteractionMode;
        public string StringValue;
        public SGridCoord Coord;
    }



}

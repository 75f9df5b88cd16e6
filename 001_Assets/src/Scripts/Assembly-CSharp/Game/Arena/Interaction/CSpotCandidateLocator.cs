/*
 * Collects grid coordinates in a list created on first use and finds the extreme spots by row or
 * column. A default value has a null list and counts as invalid, and the first Add creates the
 * list. Because this is a struct, copies share the list once it exists. An Add on a copy made
 * while the list was still null creates a list only in that copy.
 */
namespace Game.Arena
{
    public struct SGridSpots : ICoordCollection
    {
        public System.Collections.Generic.List<SGridCoord> Spots;

        public static SGridSpots Invalid
        {
            get { return new SGridSpots(); }
        }

        public bool IsValid
        {
            get { return Spots != null; }
        }

        public void Add(SGridCoord _coord)
        {
            if (Spots == null)
            {
                Spots = new System.Collections.Generic.List<SGridCoord>();
            }

            Spots.Add(_coord);
        }

        public System.Collections.Generic.IList<SGridCoord> GetCoords()
        {
            return Spots;
        }

        /// <summary>
        /// A linear scan keeps the first spot with the smallest Row, so ties keep the earlier spot.
        /// For example, (3,1),(1,4),(1,2) as (Row, Column) gives (1,4). An empty list throws, and
        /// so does an invalid value, since Spots[0] is read first. The other three methods follow
        /// the same pattern.
        /// </summary>
        public SGridCoord GetTopMost()
        {
            SGridCoord test = Spots[0];

            foreach (SGridCoord gridCoord in Spots)
            {
                if (gridCoord.Row < test.Row)
                {
                    test = gridCoord;
                }
            }

            return test;
        }

        public SGridCoord GetBottomMost()
        {
            SGridCoord test = Spots[0];

            foreach (SGridCoord gridCoord in Spots)
            {
                if (gridCoord.Row > test.Row)
                {
                    test = gridCoord;
                }
            }

            return test;
        }

        public SGridCoord GetLeftMost()
        {
            SGridCoord test = Spots[0];

            foreach (SGridCoord gridCoord in Spots)
            {
                if (gridCoord.Column < test.Column)
                {
                    test = gridCoord;
                }
            }

            return test;
        }

        public SGridCoord GetRightMost()
        {
            SGridCoord test = Spots[0];

            foreach (SGridCoord gridCoord in Spots)
            {
                if (gridCoord.Column > test.Column)
                {
                    test = gridCoord;
                }
            }

            return test;
        }
    }
}

/*
 * Value types for grid positions and the coordinate lists built from them. SGridCoord addresses a
 * cell by row and column and converts to world space through ArenaGridHelper. SGridPath and
 * SGridRange each wrap a list of coordinates and expose it through ICoordCollection, so the grid
 * container can visit either one. Both wrappers count as invalid while their list is null, which
 * is also their default value.
 */
using Data.Arena;
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Game.Arena
{
    public struct SGridCoord : IEquatable<SGridCoord>
    {
        public int Row;
        public int Column;

        public static SGridCoord Invalid =>
            new SGridCoord(-1, -1);

        /// <summary>
        /// Rejects only negative values; a coordinate past the grid's far edge still counts as
        /// valid.
        /// </summary>
        public bool IsValid => Row >= 0 && Column >= 0;

        public SGridCoord(int row, int column)
        {
            Row = row;
            Column = column;
        }

        public string PrettyFormat
        {
            get
            {
                return "Row: {0} Column: {1}".ReplaceTags(Row, Column);
            }
        }

        public void PrettyLog()
        {
            PrettyFormat.LogDebug();
        }

        public Vector3 ToWorldPos(ETileGridSnapPoint _snapPoint = ETileGridSnapPoint.MiddleCenter)
        {
            return ArenaGridHelper.GridTo3DPos(Row, Column, _snapPoint);
        }

        /// <summary>
        /// Rows grow downward and columns grow to the right: from (3,4), DownLeft gives (4,3) and
        /// TopRight gives (2,5); None throws.
        /// </summary>
        public SGridCoord GetNeighbourByDirection(EDirection _dir)
        {
            var xInc = 0;
            var yInc = 0;

            switch (_dir)
            {
                case EDirection.Down:
				case EDirection.DownRight:
				case EDirection.DownLeft:
                    yInc++;
                    break;
                case EDirection.Top:
				case EDirection.TopRight:
				case EDirection.TopLeft:
                    yInc--;
                    break;
            }

            switch (_dir)
            {
                case EDirection.Right:
				case EDirection.TopRight:
				case EDirection.DownRight:
					xInc++;
                    break;
                case EDirection.Left:
				case EDirection.TopLeft:
				case EDirection.DownLeft: 
					xInc--;
                    break;
            }

			if (_dir == EDirection.None)
				"Default direction not supported for neighbour calculation".ThrowException();

            return new SGridCoord(Row + yInc, Column + xInc);
        }

        public bool Equals(SGridCoord _other)
        {
            return Row == _other.Row && Column == _other.Column;
        }

        /// <summary>
        /// Combines Row and Column in a multiply-and-add step, which keeps it consistent with
        /// Equals, since both use the same two fields.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = 240067226;
            hashCode = hashCode * -1521134295 + Row.GetHashCode();
            hashCode = hashCode * -1521134295 + Column.GetHashCode();
            return hashCode;
        }
    }

    /// <summary>
    /// A struct around a reference list: copies share the list once it exists, but a Push on a copy
    /// whose Path is still null creates a list that only that copy sees.
    /// </summary>
    public struct SGridPath : ICoordCollection
    {
        public List<SGridCoord> Path;

        public static SGridPath Invalid => default;

        public bool IsValid => Path != null;

        public void Push(SGridCoord _coord)
        {
            if (Path == null)
            {
                Path = new List<SGridCoord>();
            }

            Path.Add(_coord);
        }

        public void Reverse()
        {
            Path.Reverse();
        }

        /// <summary>
        /// Invalid paths cost int.MaxValue so they lose any comparison; otherwise the cost is the
        /// number of stored coordinates.
        /// </summary>
        public int PathCost
        {
            get
            {
                if (!IsValid)
                {
                    return int.MaxValue;
                }

                return Path.Count;
            }
        }

        public SGridCoord Last => Path[Path.Count - 1];

        public SGridCoord First => Path[0];

        public Vector3[] ToWorldPosPath()
        {
            var result = new Vector3[Path.Count];

            for (int i = 0; i < result.Length; i++)
            {
                result[i] = Path[i].ToWorldPos(ETileGridSnapPoint.MiddleCenter);
            }

            return result;
        }

        /// <summary>
        /// List.RemoveRange throws when _amount exceeds the count, because the start index becomes
        /// negative.
        /// </summary>
        internal void ClipFromEnd(int _amount)
        {
            Path.RemoveRange(Path.Count - _amount, _amount);
        }

        internal void ClipFromStart(int _amount)
        {
            // Unlike ClipFromEnd, this ignores an amount larger than the count; an amount equal to
            // the count empties the path.
            if (_amount > Path.Count)
                return;

            Path.RemoveRange(0, _amount);
        }

        /// <summary>
        /// Keeps the first _newLength entries: with five coordinates, ClipToLength(3) removes two
        /// starting at index 3; a larger length changes nothing.
        /// </summary>
        internal void ClipToLength(int _newLength)
        {
            if (_newLength < Path.Count)
            {
                Path.RemoveRange(_newLength, Path.Count - _newLength);
            }
        }

        public void DebugDraw(float _durationSec = 3)
        {
            if (IsValid)
            {
                for (int i = 0; i < Path.Count - 1; i++)
                {
                    var curPos = Path[i];
                    var nextPos = Path[i + 1];

                    var curPos3D = ArenaGridHelper.GridCenterTo3DPos(curPos.Row, curPos.Column);
                    var nextPos3D = ArenaGridHelper.GridCenterTo3DPos(nextPos.Row, nextPos.Column);

                    Debug.DrawLine(curPos3D, nextPos3D, Color.blue, _durationSec);
                }
            }
        }

        public IList<SGridCoord> GetCoords()
        {
            return Path;
        }
    }

    public struct SGridRange : ICoordCollection
    {
        public List<SGridCoord> Ranges;
        public int MinRange;
        public int MaxRange;

        public static SGridRange Invalid => default;

        public bool IsValid => Ranges != null;

        /// <summary>
        /// Linear scan; it requires a valid range, because Ranges is read without a null check.
        /// </summary>
        public bool Contains(SGridCoord gridPos)
        {
            for (int i = 0; i < Ranges.Count; i++)
            {
                if (Ranges[i].Equals(gridPos))
                {
                    return true;
                }
            }

            return false;
        }

        public IList<SGridCoord> GetCoords()
        {
            return Ranges;
        }

        public void Remove(SGridCoord _coord)
        {
            if (!IsValid)
                return;

            Ranges.Remove(_coord);
        }
    }
}

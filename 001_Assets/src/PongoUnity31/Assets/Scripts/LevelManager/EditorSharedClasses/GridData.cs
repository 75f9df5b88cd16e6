/*
 * Stores one grid layer as a GRID_MAX by GRID_MAX jagged array of strings indexed [row][column],
 * with every cell starting as an empty string. A layer travels as text: cells are joined by '|'
 * within a row, and rows are joined by ';'. Deserialization always builds a fresh blank array
 * before filling it. Cells are looked up either by position or by content, and MatchesPattern
 * tests the 3x3 neighbourhood of a cell against an occupancy mask.
 */
using System;
using System.Collections.Generic;

using Game;
using Game.Arena;

namespace Assets.LevelManager.EditorSharedClasses
{
    [Serializable]
    public class GridData
    {
        /// <summary>
        /// Storage is [row][column], while the public accessors take the column first; mixing up
        /// the order reads the wrong cell.
        /// </summary>
        public string[][] m_rowsData;


        public GridData()
        {
            InitializeMultiArray(out m_rowsData);
        }

        public string SerializeGridData(int _currentRows, int _currentColumns)
        {
            return Serialize(m_rowsData, _currentRows, _currentColumns);
        }
        public void DeserializeGridData(string _serialized)
        {
            Deserialize(_serialized, out m_rowsData);
        }
        
        public string GetContent(int _column, int _row)
        {
            return m_rowsData[_row][_column];
        }

        /// <summary>
        /// Scans the whole array row by row, not only the used area, and returns the first match.
        /// Note that SGridCoord is built as (row, column).
        /// </summary>
        public SGridCoord GetContent(string _content)
        {
            for (int row = 0; row < m_rowsData.Length; ++row)
            {
                for (int column = 0; column < m_rowsData[row].Length; ++column)
                {
                    if (m_rowsData[row][column].Equals(_content))
                    {
                        return new SGridCoord(row, column);
                    }
                }
            }

            return SGridCoord.Invalid;
        }

        #region Data Parse

        /// <summary>
        /// Writes only the first _currentRows by _currentColumns cells, with no trailing
        /// separators. For 2 rows and 3 columns holding a to f, the result is "a|b|c;d|e|f".
        /// </summary>
        private String Serialize(String[][] _data, int _currentRows, int _currentColumns)
        {
            String output = "";
            for (int row = 0; row < _currentRows; ++row)
            {
                for (int column = 0; column < _currentColumns; ++column)
                {
                    output += _data[row][column];
                    if (column < (_currentColumns - 1))
                    {
                        output += "|";
                    }
                }
                if (row < (_currentRows - 1))
                {
                    output += ";";
                }
            }
            return output;
        }

        /// <summary>
        /// Rows beyond those present in the text, and cells beyond each row's split, stay empty.
        /// More than GRID_MAX rows or columns makes the indexing or CopyTo throw.
        /// </summary>
        private void Deserialize(String _serialized, out String[][] _target)
        {
            InitializeMultiArray(out _target);

            String[] rows = _serialized.Split(';');
            for (int row = 0; row < rows.Length; ++row)
            {
                rows[row].Split('|').CopyTo(_target[row], 0);
            }
        }

        /// <summary>
        /// Reads GridDatasContainer.GRID_MAX at call time, because it is a mutable static.
        /// </summary>
        private void InitializeMultiArray(out String[][] _array)
        {
            _array = new String[GridDatasContainer.GRID_MAX][];
            for (int i = 0; i < _array.Length; ++i)
            {
                String[] vals = new String[GridDatasContainer.GRID_MAX];
                for (int j = 0; j < vals.Length; ++j)
                {
                    vals[j] = "";
                }
                _array[i] = vals;
            }
        }

        #endregion

        public bool MatchesOneOfPatterns(int _column, int _row, params int[][] _patterns)
        {
            // Stops at the first pattern that matches. An empty pattern list yields false.
            for (int i = 0; i < _patterns.Length; ++i)
            {
                if (MatchesPattern(_column, _row, _patterns[i]))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks if surrounding elements of this row-column position match the provided pattern
        /// 0 Must Be Empty, 1 Must Be Not Empty, -1 Don't Care
        /// </summary>
        public bool MatchesPattern(int _column, int _row, params int[] _pattern)
        {
            // i is the row offset and j the column offset, each from -1 to 1. Together they select
            // pattern entry (i+1, j+1) through GetMatriceValue.
            for (int i = -1; i <= 1; ++i)
            {
                string[] patternRow = m_rowsData.GetValueOrNull(_row + i);

                // For a row outside the grid, the cells are read from an array of nulls instead.
                if(patternRow == null)
                {
                    patternRow = new string[3] { null, null, null };
                }

                for (int j = -1; j <= 1; ++j)
                {
                    int patternElement = _pattern.GetMatriceValue(i + 1, j + 1);
                    string contentElement = patternRow.GetValueOrNull(_column + j);

                    // A cell passes when its entry is -1, when the entry is 1 and the content is
                    // non-empty, or when the entry is 0 and the content is null or empty. Any
                    // other value, such as 2, fails every cell it covers.
                    if (patternElement != -1)
                    {
                        if (!(patternElement == 1 && contentElement.NotNullOrEmpty()))
                        {
                            if (!(patternElement == 0 && contentElement.NullOrEmpty()))
                            {
                                return false;                                                                                            
                            }
                        }          
                    }
                }
            }

            return true;
        }

    }
}

/*
 * Builds a lookup from each non-empty cell name in the grid data to that cell's coordinate; when a
 * name repeats, the last cell in row-major order wins.
 */
using Assets.LevelManager.EditorSharedClasses;
using System.Collections.Generic;

namespace Game.Arena
{
	public class CPositionsContainer
	{
		public CPositionsContainer(int _maxColumns, int _maxRows, GridData _gridData)
		{
			for (int row = 0; row < _maxRows; row++)
			{
				for (int col = 0; col < _maxColumns; col++)
				{
					var fieldData = _gridData.m_rowsData[row][col];

					if (fieldData.NotNullOrEmpty())
					{
						m_positions[fieldData] = new SGridCoord(row, col);
					}
				}
			}
		}

		Dictionary<string, SGridCoord> m_positions = 
			new Dictionary<string, SGridCoord>();

		public SGridCoord GetPositionCoord(string _position)
		{
			var pos = SGridCoord.Invalid;
			// On a miss, TryGetValue leaves pos at default (0,0), which IsValid would accept, so
			// Invalid is set again; a null name throws from the dictionary.
			if (!m_positions.TryGetValue(_position, out pos))
				pos = SGridCoord.Invalid;
			return pos;
		}
	}
}

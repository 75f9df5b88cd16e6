/*
 * Holds every named grid layer of a level, plus the used row and column counts, all parsed from
 * one string of '*'-separated fields. The fields are the row count, then the column count, then
 * one 'name§grid' pair per layer. Each layer's grid text is handed to its own GridData. Layers are
 * fetched by name, and a blank layer is created on demand.
 */
using System;
using System.Collections.Generic;

namespace Assets.LevelManager.EditorSharedClasses
{
    [Serializable]
    public class GridDatasContainer
    {
        /// <summary>
        /// Every GridData reads this value when it allocates its array, so changing it affects only
        /// arrays created afterwards.
        /// </summary>
        public static int GRID_MAX = 50;

        private Dictionary<string, GridData> m_layerDict = new Dictionary<string, GridData>();

        private int m_dataRowCount;
        private int m_dataColumnCount;

        public void DeserializeLayersData(String _serialized)
        {
            String[] pairs = _serialized.Split('*');
            // int.Parse throws on a non-numeric count. If a layer name repeats, the last one read
            // is kept.
            m_dataRowCount = int.Parse(pairs[0]);
            m_dataColumnCount = int.Parse(pairs[1]);
            for (int i = 2; i < pairs.Length; ++i)
            {
                String[] pair = pairs[i].Split('§');
                String layerName = pair[0];
                String gridData = pair[1];
                GridData instantiate = new GridData();
                instantiate.DeserializeGridData(gridData);
                m_layerDict[layerName] = instantiate;
            }
        }

        public int RowCount
        {
            get
            {
                return m_dataRowCount;
            }
        }

        public int ColumnCount
        {
            get
            {
                return m_dataColumnCount;
            }
        }

        /// <summary>
        /// The Dictionary indexer throws KeyNotFoundException when no such layer was parsed, unlike
        /// GetGridData.
        /// </summary>
        public GridData GetBaseGridData()
        {
            return m_layerDict["Base"];
        }
        public GridData GetPositionsGridData()
        {
            return m_layerDict["Positions"];
        }

        /// <summary>
        /// A missing layer is stored as a blank grid, so later calls return that same instance.
        /// </summary>
        public GridData GetGridData(string _layerName)
        {
            if (!m_layerDict.ContainsKey(_layerName))
            {
                m_layerDict[_layerName] = new GridData();
            }
            return m_layerDict[_layerName];
        }
    }
}

/*
 * Maps layer names to grid layer parsers. ParseAllLayers calls BuildLayer for each key, which
 * takes that layer's GridData from the container and passes both to the matching parser.
 * ClearAllLayers clears every parser.
 */
using Assets.GameScripts.Helpers.ExtensionMethods;
using Assets.LevelManager.EditorSharedClasses;
using Game.Arena;
using Tools;
using Game;
public class CMappingLayerToParser : CMappingToMonoBehaviour<string, CGridLayerParser>
{
    public void BuildLayer(string _layer, GridDatasContainer _container)
    {
        // An unknown layer only logs an error and returns, so ParseAllLayers goes on with the
        // remaining keys.
        if (!base.ContainsKey(_layer))
        {
            "CMappingLayerToParser: Layer parser for {0} not found".ReplaceTag(_layer).LogError();
            return;
        }
        GridData gridData = _container.GetGridData(_layer);
        this.GetValue(_layer).Build(gridData, _container);
    }

    public void ParseAllLayers(GridDatasContainer gridDataContainer)
    {
        foreach (string item in m_keyList)
        {
            this.BuildLayer(item, gridDataContainer);
        }
    }

    public void ClearAllLayers()
    {
        foreach (CGridLayerParser item in m_valList)
        {
            item.Clear();
        }
    }
}

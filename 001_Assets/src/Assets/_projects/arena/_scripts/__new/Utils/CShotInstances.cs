/*
 * Singleton container that instantiates shots under itself, keyed by a caller uid, and gives each
 * shot a render layer name from a pool seeded from m_layers. A layer is taken in InstantiateShot
 * and returned in RemoveShot, so the number of layer names caps how many shots can exist at once.
 */
using System;
using System.Collections.Generic;
using Game;
using UnityEngine;

public class CShotInstances : MonoBehaviour
{
    #region properties
    public static CShotInstances Instance { get; private set; }
    #endregion properties

    #region members
    #region inspector
    [Tooltip("layer name pool")]
    public string[] m_layers = null;
    #endregion inspector

    private List<string> m_layerPool;
    private Dictionary<string, CEntityShot> m_activeShots = new Dictionary<string, CEntityShot>();
    #endregion members

    #region methods
    void Awake()
    {
        // The last instance to awaken becomes Instance; m_layers must be assigned before Awake, or
        // the List constructor throws on null.
        Instance = this;
        m_layerPool = new List<string>(m_layers);
    }

    public string RequestLayer()
    {
        if(m_layerPool.Count == 0)
        {
            "layer pool empty, provide more layers to CShotInstances".ThrowException();
        }

        // Layers are handed out from the front of the pool, and restored layers go to the back.
        var ret = m_layerPool[0];
        m_layerPool.RemoveAt(0);
        return ret;
    }

    public void RestoreLayer(string _layer)
    {
        // Null, empty or already pooled names are ignored, so restoring the same layer twice does
        // not duplicate it.
        if (_layer.NotNullOrEmpty() && m_layerPool.Contains(_layer) == false)
        {
            m_layerPool.Add(_layer);
        }
    }

    public CEntityShot InstantiateShot(CEntityShot _prefab, string _uid)
    {
        // This check comes before the uid lookup, so with an empty pool even the uid of an
        // existing shot returns null. Example: with three layer names, three uids get shots and a
        // fourth gets null until one is removed.
        if(m_layerPool.Count == 0)
        {
            "Empty Layer Pool. Please provide more layers".LogError();
            return null;
        }

        if(m_activeShots.ContainsKey(_uid))
        {
            return m_activeShots[_uid];
        }

        var layer = RequestLayer();
        var instance = Instantiate(_prefab, transform);
        
        instance.Initialize(layer);

        m_activeShots.Add(_uid, instance);
        return instance;
    }

    public CEntityShot InstantiateShot(string _shotId, string _uid)
    {
        var prefab = (CEntityShot)Resources.Load(_shotId, typeof(CEntityShot));
        if(!prefab)
        {
            $"Could not find shot prefab with id {_shotId} in resource folder or it has no CEntityShot script attached!".ReplaceTag(_shotId).ThrowException();
        }

        return InstantiateShot(prefab, _uid);
    }

    public void RemoveShot(string _uid)
    {
        if(m_activeShots.ContainsKey(_uid) == false)
        {
            return;
        }

        var shot = m_activeShots[_uid];
        RestoreLayer(shot.Layer);
        Destroy(m_activeShots[_uid].gameObject);
        m_activeShots.Remove(_uid);
    }
    #endregion methods

}

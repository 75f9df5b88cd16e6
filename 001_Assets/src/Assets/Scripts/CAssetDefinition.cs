/*
 * Editor-created asset that groups prefab variants, materials, sprites and named nested
 * definitions. Every instantiation overload ends in the parameterless one, which picks a random
 * variant and creates it without a parent. The overload taking a parent then attaches the object
 * and positions it. The grid overloads first turn a row and column into a world position through
 * ArenaGridHelper.GridTo3DPos and always place in world space.
 */
using Game.Arena;
using Data.Arena;
using System;
using UnityEngine;
using Game;

[CreateAssetMenu(fileName = "AssetDefinition", menuName = "AssetDatabases/AssetDefinition")]
public class CAssetDefinition : ScriptableObject
{
    public string               m_notes;
    public GameObject[]         m_variants;
    public Material[]           m_materials;
    public Sprite[]             m_sprites;
    /// <summary>
    /// Nested definitions are found by key or by array index, so reordering the array changes what
    /// index lookups return.
    /// </summary>
    public SSubAsset[]          m_subAssets;

    [Serializable]
    public struct SSubAsset
    {
        public string                   m_key;
        public CAssetDefinition         m_assetDefinition;
    }

    /// <summary>
    /// Returns sub asset by key or null if no sub asset with key exists.
    /// </summary>
    public CAssetDefinition GetSubAsset(string _key)
    {
        // Linear scan in array order: if two entries share a key, the first one is returned and
        // later ones are never reached.
        foreach (SSubAsset subAsset in m_subAssets)
        {
            if (subAsset.m_key == _key)
            {
                return subAsset.m_assetDefinition;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns sub asset by index or null if index is out of bounds.
    /// </summary>
    public CAssetDefinition GetSubAsset(int _idx)
    {
        if (m_subAssets.IsOutsideBounds(_idx))
        {
            return null;
        }
        else
        {
            return m_subAssets[_idx].m_assetDefinition;
        }
    }

    public GameObject GetRandomPrefab()
    {
        return m_variants.GetRandom();
    }

    public GameObject InstantiatePrefab()
    {
        // Variant choice is random per call, so repeated calls can produce different prefabs from
        // the same definition.
        return GetRandomPrefab().Instantiate(null);
    }

    public T InstantiatePrefab<T>(Transform _parent, Vector3 _position) where T : Behaviour
    {
        // Always places in world space; the component is added to the new object if it does not
        // already have one.
        return InstantiatePrefab(_parent, _position, Space.World).GetOrAddComponent<T>();
    }

    public GameObject InstantiatePrefab(Transform _parent, Vector3 _position, Space _positionSpace = Space.World)
    {
        GameObject go = InstantiatePrefab();
        // Parenting happens before positioning so that localPosition is read relative to _parent
        // and a world position is not shifted by the parenting step.
        go.transform.SetParent(_parent);
        if (_positionSpace == Space.World)
        {
            go.transform.position       = _position;
        }
        else
        {
            go.transform.localPosition  = _position;
        }
        return go;
    }

    public GameObject InstantiatePrefab(Transform _parent, int _row, int _column, ETileGridSnapPoint _snapPoint)
    {
        return InstantiatePrefab(_parent, ArenaGridHelper.GridTo3DPos(_row, _column, _snapPoint), Space.World);
    }

    public GameObject InstantiatePrefab(Transform _parent, SGridCoord _coords, ETileGridSnapPoint _snapPoint = ETileGridSnapPoint.MiddleCenter)
    {
        // Defaults to the middle-center snap point of the cell.
        return InstantiatePrefab(_parent, ArenaGridHelper.GridTo3DPos(_coords.Row, _coords.Column, _snapPoint), Space.World);
    }

    public Sprite GetSprite(int _idx = 0)
    {
        // With the default index 0 this returns the first sprite.
        return m_sprites.GetValueOrNull(_idx);
    }

    public Sprite GetRandomSprite()
    {
        return m_sprites.GetRandom();
    }

    public Material GetRandomMaterial()
    {
        return m_materials.GetRandom();
    }

    public Material GetMaterial(int _idx = 0)
    {
        return m_materials.GetValueOrNull(_idx);
    }
}

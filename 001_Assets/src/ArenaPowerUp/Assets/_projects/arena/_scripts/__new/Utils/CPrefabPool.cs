using System.Collections.Generic;
using UnityEngine;
using Game.Arena;
using Game.Data;

/// <summary>
/// a pool of reusable prefabs which are automatically recycled when inactive
/// does not track the usage of the instance so you have to make sure no script still uses it if
/// you want to reactivate it
/// </summary>
public class PrefabPool<T> : MonoBehaviour where T : MonoBehaviour
{
    #region members
    public T m_prefab;

    public int m_startPoolCapacity = 5;

    private List<T> m_instances = new List<T>();
    #endregion members

    
    #region methods
    private void Awake()
    {
        CreateAndAddNewInstance(m_startPoolCapacity);
    }

    /// <summary>
    /// Instances start inactive under the pool parent, so PrefabPoolsAccessor.Instance must already
    /// exist when this runs, including during Awake.
    /// </summary>
    private void CreateAndAddNewInstance(int _amount = 1)
    {
        for(int i = 0; i < _amount; ++i)
        {
            var newInstance = Instantiate(m_prefab, Vector3.one, Quaternion.identity);
            newInstance.transform.SetParent(PrefabPoolsAccessor.Instance.m_poolParent);
            newInstance.gameObject.SetActive(false);
            m_instances.Add(newInstance);
        }
    }

    /// <summary>
    /// recycle the instance: deactivate it, move it back under the pool parent and make it available again
    /// </summary>
    public void Recycle(T _instance)
    {
        _instance.gameObject.SetActive(false);
        _instance.transform.SetParent(PrefabPoolsAccessor.Instance.m_poolParent);
        // Nothing checks for duplicates: recycling the same instance twice lets GetInstance hand
        // it out twice.
        m_instances.Add(_instance);
    }

    /// <summary>
    /// get a free instance from the pool
    /// </summary>
    /// <returns></returns>
    public T GetInstance(Transform _parent = null, bool _setActive = true, Vector3 _position = new Vector3())
    {
        T ret = default(T);

        //if no free instances available, create new one
        if (m_instances.Count > 0)
        {
            // Free instances are taken from the front, so the oldest recycled one is reused first.
            ret = m_instances[0];
            m_instances.RemoveAt(0);
        }
        else
        {
            // The pool grows by m_startPoolCapacity and then retries, so m_startPoolCapacity needs
            // to be above zero; otherwise nothing is added and the retry never ends.
            CreateAndAddNewInstance(m_startPoolCapacity);
            return GetInstance(_parent, _setActive, _position);
        }

        if (_parent == null)
        {
            _parent = PrefabPoolsAccessor.Instance.m_defaultParent;
        }

        // The position is set before reparenting, and SetParent keeps the world position, so
        // _position is in world space.
        ret.transform.position = _position;
        ret.transform.SetParent(_parent);
        ret.gameObject.SetActive(_setActive);
        return ret;
    }
    #endregion methods
}

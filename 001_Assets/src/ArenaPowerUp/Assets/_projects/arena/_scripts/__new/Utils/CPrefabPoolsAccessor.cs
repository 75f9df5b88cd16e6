using UnityEngine;

/// <summary>
/// an object which references the parent transforms used by the prefab pools
/// </summary>
public class PrefabPoolsAccessor : MonoBehaviour
{
    #region properties
    public static PrefabPoolsAccessor Instance { get; private set; }
    #endregion properties

    #region members
    public Transform m_poolParent;

    public Transform m_defaultParent;
    #endregion members

    #region methods
    /// <summary>
    /// Set in the constructor, so it exists before any Awake; the last constructed object wins.
    /// </summary>
    public PrefabPoolsAccessor()
    {
        Instance = this;
    }
    #endregion methods
}

/*
 * Forwards shot creation and removal to the CShotInstances found in the loaded scenes. The
 * container is looked up on every scene load through the handler registered in the constructor, so
 * requests fail until a scene holding one has loaded. OnEnd detaches the handler.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Logic to create and Destroy shot's.
/// </summary>
public class CEntityShotLogic : CLogic
{
    #region members
    private CShotInstances m_shotContainer = null;
    #endregion members


    #region methods
    /// <summary>
    /// constructor.
    /// </summary>
    public CEntityShotLogic()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
        Scene = "EntityShots";
        
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // FindObjectOfType returns null if no active CShotInstances is found, and each load
        // replaces any container found earlier.
        m_shotContainer = UnityEngine.Object.FindObjectOfType<CShotInstances>();
    }

    public CEntityShot RequestShot(string _shotId, string _uid)
    {
        return m_shotContainer.InstantiateShot(_shotId, _uid);
    }

    public CEntityShot RequestShot(CEntityShot _prefab, string _uid)
    {
        return m_shotContainer.InstantiateShot(_prefab, _uid);
    }

    public void RemoveShot(string _uid)
    {
        m_shotContainer.RemoveShot(_uid);
    }
    #endregion methods



    public override void OnEnd()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        base.OnEnd();
    }
}

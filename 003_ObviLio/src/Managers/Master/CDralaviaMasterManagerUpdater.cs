using System;
using System.Reflection;
using UnityEngine;

//-------------------------------------------------------------------------
[Obfuscation(Exclude=true)]

//-------------------------------------------------------------------------
public class CDralaviaMasterManagerUpdater : MonoBehaviour
{
    // Use this for initialization
    void Awake()
    {
        // Survives scene loads so the manager keeps receiving per-frame callbacks.
        DontDestroyOnLoad(this);
    }

    // Update is called once per frame
    void Update()
    {
        // Forwards every frame; this component does nothing itself.
        CDralaviaMasterManager.Instance.OnUpdate();
    }

    /// <summary>
    /// LateUpdate is called after all Update functions have been called. This is useful to order script execution.
    /// For example a follow camera should always be implemented in LateUpdate because it tracks objects that might
    /// have moved inside Update.
    /// </summary>
    void LateUpdate()
    {
        CDralaviaMasterManager.Instance.OnLateUpdate();
    }
    
    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    void OnApplicationQuit()
    {
        CDralaviaDebug.LogWarning("OnApplicationQuit received!");
        // The warning is logged before the manager handles the quit.
        CDralaviaMasterManager.Instance.OnApplicationQuit();
    }

    void OnDrawGizmos()
    {
        // Unity also calls this in the editor outside play mode, so the manager instance is
        // reached then too.
        CDralaviaMasterManager.Instance.OnDrawGizmos();
    }
   

    // iOS SPECIFIC Functions: Need a Function available in Build
    #region __ MemoryHandler __ ( IOS ONLY ) ___________
    //*This function is called by iOS when the game receive a LOW MEMORY warning. 

    public void LowMemoryWarning (string _AppleSuxxBigTime)
    {
        // Reached by message name from native code, so keep the name and the single string
        // parameter, even though it is unused.
        CDralaviaDebug.LogWarning("LowMemoryWarning received!");

        Resources.UnloadUnusedAssets();

        // Collection runs after unloading assets so that managed references released by the unload
        // are reclaimed as well.
        GC.Collect();

        CDralaviaDebug.LogWarning ("Called Resources.UnloadUnusedAssets()");
    }
    #endregion     // ~~~END___________________________________________


    //-------------------------------------------------------------------------
    /// <summary>
    /// OnApplicationFocus is sent to the game object when the player gets or loses focus.
    /// </summary>
    /// <param name="pauseStatus">True when application loses focus</param>
    public void OnApplicationFocus(bool pauseStatus)
    {
        CDralaviaMasterManager.Instance.OnApplicationFocus(pauseStatus);
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// OnApplicationPause is sent to the game object when the player pauses. This is usually when 
    /// it receives OnApplicationFocus(0).
    /// </summary>
    /// <param name="pauseStatus">True when application gets paused</param>
    public void OnApplicationPause(bool pauseStatus)
    {
        CDralaviaMasterManager.Instance.OnApplicationPause(pauseStatus);
    }
}

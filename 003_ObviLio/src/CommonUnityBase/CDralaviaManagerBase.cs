/*
 * Supplies managers with empty virtual hooks, so a subclass overrides only the ones it needs. The
 * finalizer logs the instance's string form under the memory log type when the collector reclaims
 * it.
 */
using System;

//Base class for Managers
public class CDralaviaManagerBase
{
    protected internal CDralaviaManagerBase()
    {
    }

    ~CDralaviaManagerBase()
    {
        CDralaviaDebug.Log("~" + ToString(), CDralaviaLogType.Memory);
    }

    string m_Name;
    /// <summary>
    /// Getter
    /// </summary>
    public string Name
    {
        set { m_Name = value; }
        get { return m_Name; }
    }

    /// <summary>
    /// CDralaviaMasterManager.AddManager fills this with the editor type found for the manager's
    /// class; it stays null outside the editor or when no editor type is found.
    /// </summary>
    public Type m_EditorType;
    
    protected internal virtual void OnAddManager()
    {
    }

    protected internal virtual void OnRemoveManager()
    {
    }

    protected internal virtual void OnUpdateManager(float aTimeElapsed)
    {
    }

    protected internal virtual void OnLateUpdateManager()
    {
    }

    protected internal virtual void OnApplicationFocus(bool _Focus)
    {
    }

    protected internal virtual void OnApplicationPause(bool _PauseStatus)
    {
    }

    public virtual void OnApplicationQuit()
    {
       
    }

    public virtual void OnDrawGizmos()
    {
    }
}

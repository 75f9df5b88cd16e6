using System;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;

/// <summary>
/// Owns all managers and forwards the update, focus and pause callbacks to them in the order they
/// were added.
/// </summary>
public class CDralaviaMasterManager
{
    /// <summary>
    /// use this delegate to get informed when the application loses or gets the focus (needed to restart sounds that are dependend on the focus like iOS 10)
    /// </summary>
    CDralaviaGenericDelegate<System.Action<bool>> m_OnLateApplicationFocusChanged;
    public CDralaviaGenericDelegate<System.Action<bool>> OnLateApplicationFocusChanged
    {
        set
        {
            m_OnLateApplicationFocusChanged = value;
        }
        get
        {
            return m_OnLateApplicationFocusChanged;
        }
    }

    protected static CDralaviaMasterManager instance; 

    /// <summary>
    /// entrys are a cache of the editor types. 
    /// </summary>
    private static List<KeyValuePair<Type, Type>> m_EditorEntryCache;

	/// <summary>
	/// Reused buffer for the loops below. CopyTo throws once more than 64 managers are registered,
	/// so that is the upper bound. Drawing gizmos uses its own array and has no such limit.
	/// </summary>
	CManagerEntry[] m_ManagersCopy = new CManagerEntry[64];
    private List<CManagerEntry> m_Managers = new List<CManagerEntry>();
    private CDralaviaMasterManagerUpdater m_Updater = null;
    public CDralaviaMasterManagerUpdater Updater { get { return m_Updater;  } }

    public class CManagerEntry
    {
        public bool m_UpdateActive;
        public bool m_LateUpdateActive;
        public CDralaviaManagerBase m_Manager;

        public CManagerEntry(CDralaviaManagerBase _Manager)
        {
            m_Manager = _Manager;
            m_UpdateActive = true;
            m_LateUpdateActive = true;
        }
    }

    /// <summary>
    /// Getter
    /// </summary>
    public List<CManagerEntry> Managers
    {
        set { m_Managers = value; }
        get { return m_Managers; }
    }

    /// <summary>
    /// Sorts a copy, so the update order stays the order in which managers were added.
    /// String.Compare puts null names first.
    /// </summary>
    public List<CManagerEntry> ManagersNameSorted
    {
        get
        {
            List<CManagerEntry> tmp = new List<CManagerEntry>();
            foreach (CManagerEntry entry in m_Managers)
            {
                tmp.Add(entry);
            }

            tmp.Sort((x,y)=>String.Compare(x.m_Manager.Name, y.m_Manager.Name));

            return tmp;
        }
    }


    //************************
    //**** PUBLIC METHODS ****
    //************************

    public static CDralaviaMasterManager Instance
    {
        get
        {
            // Lazy creation; it also runs again after OnApplicationQuit has cleared the instance.
            if (instance == null)
            {
                instance = new CDralaviaMasterManager();
                instance.CreateUpdater();
            }
            return instance;
        }
    }

    /// <summary>
    /// Destructor
    /// </summary>
    ~CDralaviaMasterManager()
    {
    }

    /// <summary>
    /// try to prevent the app from crash on termination by deleting all managers
    /// </summary>
    public void OnApplicationQuit()
    {
        CDralaviaDebug.Log("CDralaviaMasterManager() On application quit caught removing all managers!");
        // Managers get OnRemoveManager before the instance is dropped; a later Instance access
        // builds a new, empty master manager.
        DestroyAllManagers();
        instance = null;
        System.GC.Collect();
    }

    /// <summary>
    /// creates the updater object that drives the master manager
    /// </summary>
    private void CreateUpdater()
    {
        GameObject updater = GameObject.Find(CUtils.GetSystemStringPrefix("MasterManagerUpdater"));
        // If an object with this name already exists, none is created and m_Updater stays null.
        if (updater == null && Application.isPlaying) //do not create updater in editor mode only in playmode
        {
            updater = new GameObject(CUtils.GetSystemStringPrefix("MasterManagerUpdater"));
            m_Updater = updater.AddComponent<CDralaviaMasterManagerUpdater>();
        }
    }

    /// <summary>
    /// adds a manager of the form AddManager<cmanager>("cmanagername")
    /// </summary>
    public T AddManager<T>(string aManagerName) where T : CDralaviaManagerBase, new()
    {
        T manager = new T();
        CDralaviaDebug.Log("Adding manager: " + manager + " as \"" + aManagerName + "\"");
        manager.Name = aManagerName;
        manager.m_EditorType = SearchCustomEditorType(manager.GetType());

        // The entry is registered before OnAddManager, so the manager can already be found with
        // Get inside that call. Names are not checked for duplicates.
        m_Managers.Add(new CManagerEntry(manager));
        manager.OnAddManager();
        return manager;
    }

    /// <summary>
    /// returns amanager by its name
    /// </summary>
    public CDralaviaManagerBase Get(string aManagerName)
    {
        // Null is only logged; the call then falls through and returns the first manager of any
        // kind.
        if (aManagerName == null)
        {
			CDralaviaDebug.LogError("CDralaviaMasterManager::Get() invalid parameter!");
        }
        return Get<CDralaviaManagerBase>(aManagerName);
    }

    /// <summary>
    /// returns a manager by type
    /// </summary>
    public T Get<T>() where T : CDralaviaManagerBase
    {
        return Get<T>(null);
    }

    /// <summary>
    /// returns a manager by type and name
    /// </summary>
    public T Get<T>(string aManagerName) where T : CDralaviaManagerBase
    {
        // Matches by cast, so a subclass of T counts; the first match in insertion order wins.
        foreach (CManagerEntry mE in m_Managers)
        {
            if (mE.m_Manager as T != null)
            {
                if (aManagerName == null)
                {
                    return mE.m_Manager as T;
                }
                else
                {
                    if (mE.m_Manager.Name == aManagerName)
                    {
                        return mE.m_Manager as T;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// gets a manager entry by type and name
    /// </summary>
    public CManagerEntry GetManagerEntry(Type _T, string aManagerName)
    {
        foreach (CManagerEntry mE in m_Managers)
        {
            // Unlike Get<T>, only the exact type matches, not subclasses.
            if (mE.m_Manager.GetType() == _T) 
            {
                if (aManagerName == null)
                {
                    return mE;
                }
                else
                {
                    if (mE.m_Manager.Name == aManagerName)
                    {
                        return mE;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// destroys a manager
    /// </summary>
    public bool RemoveManager(string aManagerName)
    {
        foreach (CManagerEntry mE in m_Managers)
        {
            // Only the first manager with this name is removed. Returning straight after Remove
            // keeps the foreach from continuing over the changed list.
            if (mE.m_Manager.Name == aManagerName)
            {
                CDralaviaDebug.Log("Removing manager: \"" + mE.m_Manager.Name + "\"");
                mE.m_Manager.OnRemoveManager();
                m_Managers.Remove(mE);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// destroys all managers
    /// </summary>
    public void DestroyAllManagers()
    {
        // Reverse order: the manager added last is removed first.
        for (int i = m_Managers.Count - 1; i >= 0; i--)
        {
            m_Managers[i].m_Manager.OnRemoveManager();
        }
        m_Managers.Clear();
    }

    /// <summary>
    /// update manager calls this method
    /// </summary>
    public void OnUpdate()
    {
        float timeElapsed = CUtils.UpdateTimer();
        OnUpdate(timeElapsed);
    }

    /// <summary>
    /// updates all managers
    /// </summary>
    public void OnUpdate(float timeElapsed)
    {
        if (m_Managers == null)
            return;
        // Count is taken before the loop, so managers added during this pass wait for the next
        // frame, and ones removed during it are still called this time.
        int count = m_Managers.Count;
        m_Managers.CopyTo(m_ManagersCopy);//create copy as manager might be updated and this changes the list of managers
        for (int i = 0; i < count; i++)
        {
            CManagerEntry mE = m_ManagersCopy[i];
            if (mE.m_UpdateActive) //update all that are activated
                mE.m_Manager.OnUpdateManager(timeElapsed);
        }
    }

    /// <summary>
    /// late update manager calls this method
    /// </summary>
    public void OnLateUpdate()
    {
        if (m_Managers == null)
            return;
        int count = m_Managers.Count;
        m_Managers.CopyTo(m_ManagersCopy);//create copy as manager might be updated and this changes the list of managers
        for (int i = 0; i < count; i++)
        {
            if (m_ManagersCopy[i].m_LateUpdateActive) //update all that are activated
                m_ManagersCopy[i].m_Manager.OnLateUpdateManager();
        }
    }

    /// <summary>
    /// draws the gizmos of all managers
    /// </summary>
    public void OnDrawGizmos()
    {
        if (m_Managers == null)
            return;
        int count = m_Managers.Count;
        CManagerEntry[] managers = new CManagerEntry[m_Managers.Count];
        m_Managers.CopyTo(managers); //create copy as manager might be updated and this changes the list of managers
        for (int i = 0; i < count; i++)
        {
            // Gizmos follow the late-update flag; there is no separate switch for them.
            if (managers[i] != null)
                if (managers[i].m_LateUpdateActive) //update all that are activated
                    managers[i].m_Manager.OnDrawGizmos();
        }
    }

    /// <summary>
    /// searches all assemblys by reflection for editor script types
    /// </summary>
    private Type SearchCustomEditorType(Type aEditorFor)
    {
        if (CDralaviaAppInfo.IsInEditor() == false)
        {
            return null;
        }

        // Built once per domain, since the field is static, by scanning every loaded type; later
        // calls only search the list. If several editors declare the same target, the first one
        // found wins.
        if (m_EditorEntryCache == null)
        {
            m_EditorEntryCache = new List<KeyValuePair<Type, Type>>(32);
            dralaviaCustomManagerEditorAttributes tmp;
            foreach (Assembly curAssembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (Type t in curAssembly.GetTypes())
                {
                    object[] attribList = t.GetCustomAttributes(true);
                    foreach (object o in attribList)
                    {
                        tmp = o as dralaviaCustomManagerEditorAttributes;
                        if (tmp != null)
                        {
                            m_EditorEntryCache.Add(new KeyValuePair<Type, Type>(tmp.IsEditorFor, t));
                        }
                    }
                }
            }
        }

        foreach (KeyValuePair<Type, Type> entry in m_EditorEntryCache)
        {
            if (entry.Key == aEditorFor)
            {
                return entry.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// gets called when the application gets the focus or looses it
    /// </summary>
    public void OnApplicationFocus(bool _Focus)
    {
        if (m_Managers != null)
        {
            int count = m_Managers.Count;
            m_Managers.CopyTo(m_ManagersCopy);//create copy as manager might be updated and this changes the list of managers
            for (int i = 0; i < count; i++)
            {
                m_ManagersCopy[i].m_Manager.OnApplicationFocus(_Focus);
            }
        }

        // Fired after all managers have handled the focus change.
        if (m_OnLateApplicationFocusChanged != null && m_OnLateApplicationFocusChanged.Valid == true)
        {
            m_OnLateApplicationFocusChanged.fire.Invoke(_Focus);
        }
    }

    /// <summary>
    /// gets called when the application was paused or resumed (wird auf dem Gerät aufgerufen, wenn man den Home-Bildschirm aufruft)
    /// </summary>
    public void OnApplicationPause(bool _PauseStatus)
    {
        System.Console.WriteLine("OnApplicationPause Begin: " + _PauseStatus.ToString());
        // Flushed right away so the line is written before any manager runs.
        System.Console.Out.Flush();
        CDralaviaDebug.Log("OnApplicationPause Begin: " + _PauseStatus.ToString());

        if (m_Managers != null)
        {
            int count = m_Managers.Count;
            m_Managers.CopyTo(m_ManagersCopy);//create copy as manager might be updated and this changes the list of managers
            for (int i = 0; i < count; i++)
            {
                m_ManagersCopy[i].m_Manager.OnApplicationPause(_PauseStatus);
            }
        }

        CDralaviaDebug.Log("OnApplicationPause End");
    }

    public void EnableUpdateForAllManagers(bool _bEnable)
    {
        foreach (CManagerEntry entry in m_Managers)
        {
            entry.m_UpdateActive = _bEnable;
        }
    }

    public void EnableLateUpdateForAllManagers(bool _bEnable)
    {
        foreach (CManagerEntry entry in m_Managers)
        {
            entry.m_LateUpdateActive = _bEnable;
        }
    }

    public void EnableUpdateForManager(Type _T, bool _bEnable)
    {
        // Only the first entry of exactly type _T is changed.
        CManagerEntry entry = GetManagerEntry(_T, null);
        CDralaviaDebug.Assert(entry != null);
        entry.m_UpdateActive = _bEnable;
    }

    public void EnableLateUpdateForManager(Type _T, bool _bEnable)
    {
        CManagerEntry entry = GetManagerEntry(_T, null);
        CDralaviaDebug.Assert(entry != null);
        entry.m_LateUpdateActive = _bEnable;
    }
}

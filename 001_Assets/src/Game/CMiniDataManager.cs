/*
 * Provides lazy singleton access: Instance asks CDralaviaMasterManager for this manager on first
 * use and caches it, and OnRemoveManager clears the cache so the next access fetches it again.
 */
using Game;
using Game.Data;
using UnityEngine;

namespace Game
{
public class CMiniDataManager : CDralaviaManagerBase
{
    private const string LEVEL_PATH = "";

    //! Singleton code
    private static CMiniDataManager m_instance = null;
    public static CMiniDataManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = CDralaviaMasterManager.Instance.Get<CMiniDataManager>();
            }
            return m_instance;
        }
    }


    protected override void OnAddManager()
    {
    }

    protected override void OnRemoveManager()
    {
        //clear instance
        CMiniDataManager.m_instance = null;
    }
}
}

/*
 * Inspector settings for one persistent object plus its latest JSON state. m_Data is private and
 * has no SerializeField, so Unity does not save it.
 */
using System;
using UnityEngine;
using SimpleJSON;

namespace Game
{
  [Serializable]
  public class CAdvPersistData
  {
    public bool ShouldPersist = false;
    public string GUID = null;

    private JSONNode m_Data = null;
    public JSONNode Data
    {
      get { return m_Data; }
      set { m_Data = value; }
    }
  }
}

/*
 * Copies the current state of a GameObject's persistent components into their Data and marks the
 * level data as needing serialization. Call it after changing state that should be kept.
 */
using Game;
using SimpleJSON;
using UnityEngine;

namespace Game
{
  public static class CAdvPersistHelper
  {
    public static void UpdateState(GameObject go)
    {
      IAdvPersist[] persitors = go.GetComponents<IAdvPersist>();
      foreach (IAdvPersist persitor in persitors)
      {
        CAdvPersistData persistence = persitor.GetPersistence();
        // Components with ShouldPersist false are skipped and do not set the flag.
        if (persistence.ShouldPersist)
        {
          JSONNode data = persitor.SerializePersistentState();
          persistence.Data = data;

          if (CAdvLogic.Current != null)
          {
            CAdvLogic.Current.LevelDataRequiresSerialization = true;
          }
        }
      }
    }
  }
}

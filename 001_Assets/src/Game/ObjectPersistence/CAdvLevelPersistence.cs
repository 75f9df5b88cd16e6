using System.Collections.Generic;
using Game;
using Game.Save;
using SimpleJSON;
using UnityEngine;

namespace Game
{
/// <summary>
/// Singleton member that handles serialization and deserialization of persistent data.
/// </summary>
public class CAdvLevelPersistence
{
  /// <summary>
  /// Keyed by GUID. Holds only objects with ShouldPersist set and a non-empty GUID.
  /// </summary>
  private Dictionary<string, IAdvPersist> m_PersistantObjects = new Dictionary<string, IAdvPersist>();

  /// <summary>
  /// Adds an object to the collection of persistent objects.
  /// </summary>
  public void RegisterPersistantObject(IAdvPersist _object)
  {
    CAdvPersistData persistence = _object.GetPersistence();
    if (persistence.ShouldPersist == false)
      return;

    string guid = persistence.GUID;

    CDralaviaDebug.Log("Registering Persistent Obj: " + ((MonoBehaviour)_object).gameObject.name + " guid: " + guid);

    if (!string.IsNullOrEmpty(guid))
    {
      // Duplicates throw instead of overwriting, because two objects would otherwise share one
      // saved record.
      if (this.m_PersistantObjects.ContainsKey(guid))
        throw new GameLogicException("!! Persistence GUID is not unique for " + ((MonoBehaviour)_object).gameObject.name);

      this.m_PersistantObjects[guid] = _object;
    }
    else
    {
      // Objects without a GUID are logged and skipped, so their state is never saved or restored.
      CDralaviaDebug.LogError("!! Peristence GUID must have been set for " + ((MonoBehaviour)_object).gameObject.name);
    }
  }

  /// <summary>
  /// Removes persistent object from the collection.
  /// </summary>
  public void UnregisterPersistantObject(IAdvPersist _object)
  {
    CAdvPersistData persistence = _object.GetPersistence();
    if (persistence.ShouldPersist == false)
      return;

    string guid = persistence.GUID;

    this.m_PersistantObjects.Remove(guid);
  }

  /// <summary>
  /// Called to read all persistent data from the world.
  /// Once a level has been loaded this method re-reads
  /// all data from serialized data and applies it.
  /// </summary>
  public void RestoreAllPersistentObjectStates()
  {
    CDralaviaDebug.Log("RestoreAllPersistentObjectStates(): " + m_PersistantObjects.Count);

    foreach (KeyValuePair<string, IAdvPersist> pair in this.m_PersistantObjects)
    {
      IAdvPersist persistentObject = pair.Value;

      // make called once per level so I can do one-time initialization, often called in
      // Awake(), but in the hierarchical case. OFTEN ONLY WORKS IN Start!!!!!!
      persistentObject.PreDeserialize();

      CDralaviaDebug.Log("Restoring: " + ((MonoBehaviour)persistentObject).gameObject.name);

      JSONNode data = persistentObject.GetPersistence().Data;
      if (data != null)
      {
        persistentObject.DeserializePersistentState(data);
      }
    }
  }

  /// <summary>
  /// Deserializes data that was loaded by the engine back into
  /// the objects that want to manage it.
  /// </summary>
  public void DeserializeLevelData()
  {
    CAdvLevelBlockData advLevelData = CSaveDataManager.Instance.GetCurrentSlot().GetAdvLevelData();

    if (advLevelData != null)
    {
      // Saved ids with no registered object are logged and dropped. Registered objects without a
      // saved id keep their current Data.
      foreach (string objectId in advLevelData.GetObjectIds())
      {
        JSONNode data = advLevelData.GetObjectData(objectId);

        IAdvPersist advPersist = null;

        if (this.m_PersistantObjects.TryGetValue(objectId, out advPersist))
        {
          advPersist.GetPersistence().Data = data;
        }
        else
        {
          CDralaviaDebug.LogError("Could NOT deserialize behaviour " + objectId + ": behaviour is not in level!");
        }
      }
    }
  }

  /// <summary>
  /// Serializes all of the persistent data and places it in the
  /// current save slot's level data.
  /// </summary>
  public void SerializeLevelData()
  {
    // Without a save manager nothing is written and no slot is marked dirty.
    if (CSaveDataManager.Instance == null)
    {
      return;
    }

    CSlotBlock slotBlock = CSaveDataManager.Instance.GetCurrentSlot();
    CAdvLevelBlockData advLevelData = slotBlock.GetAdvLevelData();

    foreach (KeyValuePair<string, IAdvPersist> pair in this.m_PersistantObjects)
    {
      CAdvPersistData persistence = pair.Value.GetPersistence();

      if (persistence.ShouldPersist == true)
      {
        string guid = persistence.GUID;
        JSONNode data = persistence.Data;

        // Objects that were never snapshotted still have null Data and are left out of the save.
        if (data != null)
        {
          advLevelData.AddObjectData(guid, data);
        }
      }
    }

    // The slot is marked dirty even when no entry was added.
    slotBlock.Dirty = true;
  }

  public void ClearLevelData()
  {
    // Drops only the registrations. Data already in the save slot stays.
    this.m_PersistantObjects.Clear();
  }
}
}

/*
 * Base MonoBehaviour for persistent components. When ShouldPersist is set, it registers with
 * CAdvLogic.Current in Awake and unregisters in OnDestroy. Subclasses override the PreDeserialize,
 * Deserialize and Serialize hooks. If CAdvLogic.Current is null during Awake, the component is
 * never registered. Overrides of Awake and OnDestroy must call the base method to keep
 * registration.
 */
using UnityEngine;

namespace Game
{
  public class CAdvPersistBaseBehaviour : MonoBehaviour, IAdvPersist
  {
    public CAdvPersistData persistence = new CAdvPersistData();

    public virtual void Awake()
    {
      if(this.persistence.ShouldPersist && CAdvLogic.Current != null)
      {
        CAdvLogic.Current.RegisterPersistantObject(this);
      }
    }

    public virtual void Start()
    {
    }

    public virtual void OnDestroy()
    {
      if (this.persistence.ShouldPersist && CAdvLogic.Current != null)
      {
        CAdvLogic.Current.UnregisterPersistantObject(this);
      }
    }

    public CAdvPersistData GetPersistence()
    {
      return persistence;
    }

    public virtual void PreDeserialize()
    {
    }

    public virtual void DeserializePersistentState(SimpleJSON.JSONNode _data)
    {
    }

    public virtual SimpleJSON.JSONNode SerializePersistentState()
    {
      return null;
    }
  }
}

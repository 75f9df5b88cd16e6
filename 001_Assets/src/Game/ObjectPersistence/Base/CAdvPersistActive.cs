/*
 * Persists whether its GameObject is active, under the bool key "a". The object stays active in
 * the scene so Awake can register it. If InitiallyActive is false, PreDeserialize switches it off
 * before saved state is applied.
 */
using UnityEngine;
using SimpleJSON;

namespace Game
{
  public class CAdvPersistActive : CAdvPersistBaseBehaviour
  {
    [Tooltip("Persistent GameObjects MUST be active on Awake. Make it inactive on Start?")]
    public bool InitiallyActive = true;

    public override void Awake()
    {
      base.Awake();
    }

    public override void PreDeserialize()
    {
      base.PreDeserialize();
      if (this.InitiallyActive == false)
      {
        this.gameObject.SetActive(false);
      }
    }

    public override void DeserializePersistentState(JSONNode _data)
    {
      // Without a saved "a" the object keeps the state that PreDeserialize left.
      if (_data["a"] != null)
      {
        bool active = _data.GetProp("a", true);
        this.gameObject.SetActive(active);
      }
    }

    public override JSONNode SerializePersistentState()
    {
      JSONClass data = new JSONClass();
      data["a"].AsBool = this.gameObject.activeSelf;
      return data;
    }
  }
}

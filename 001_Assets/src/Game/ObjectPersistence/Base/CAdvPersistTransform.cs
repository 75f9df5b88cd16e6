/*
 * Persists its GameObject's world position, but not its rotation or scale, as float keys "x", "y"
 * and "z".
 */
using UnityEngine;
using SimpleJSON;

namespace Game
{
  public class CAdvPersistTransform : CAdvPersistBaseBehaviour
  {
    public override void DeserializePersistentState(JSONNode _data)
    {
      // The position is restored only when all three keys exist. A partial record leaves the
      // object where it is.
      if (_data["x"] != null && _data["y"] != null && _data["z"] != null)
      {
        float x = _data.GetProp("x", 0.0f);
        float y = _data.GetProp("y", 0.0f);
        float z = _data.GetProp("z", 0.0f);
        this.transform.position = new Vector3(x, y, z);
      }
    }

    public override JSONNode SerializePersistentState()
    {
      JSONClass data = new JSONClass();
      data["x"].AsFloat = this.transform.position.x;
      data["y"].AsFloat = this.transform.position.y;
      data["z"].AsFloat = this.transform.position.z;
      return data;
    }
  }
}

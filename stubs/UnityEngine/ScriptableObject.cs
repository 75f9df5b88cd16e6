// Stand-in for UnityEngine.ScriptableObject (Unity engine): a data asset object (loaded by Resources from NAME.asset.json).
namespace UnityEngine
{
	public class ScriptableObject : Object { }
}

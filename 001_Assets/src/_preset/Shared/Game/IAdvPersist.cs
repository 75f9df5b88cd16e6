/*
 * Contract for objects that save and restore their state through JSON nodes.
 */
using SimpleJSON;

namespace Game
{
	public interface IAdvPersist
	{
		CAdvPersistData GetPersistence();
		void PreDeserialize();
		void DeserializePersistentState(JSONNode _data);
		JSONNode SerializePersistentState();
	}
}

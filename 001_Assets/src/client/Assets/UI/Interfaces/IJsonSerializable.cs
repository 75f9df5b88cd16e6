/*
 * Extends the JSON contract with a unique id, a destroyed state, diffing against another instance,
 * and cloning.
 */
using SimpleJSON;

public interface IJsonSerializable : IJsonParseable
{
    int uniqueId { get; }
    bool destroyed { get; }

    void FromJSON(JSONNode _node, bool _bComplete);
	JSONNode ToJSON();
	JSONNode ToJSONDiff(IJsonSerializable _other);
	IJsonSerializable Clone();
}

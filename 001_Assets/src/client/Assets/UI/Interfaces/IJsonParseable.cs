/*
 * Contract for reading an object from a JSON node and writing it back out.
 */
using SimpleJSON;

public interface IJsonParseable
{
    void FromJSON(JSONNode _node, bool _bComplete);
    JSONNode ToJSON();
}

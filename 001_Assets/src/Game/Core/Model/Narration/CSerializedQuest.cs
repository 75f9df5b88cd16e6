using System.Collections.Generic;
using Dralavia.Xml;
using SimpleJSON;
using Game.VSL.Serialization;

/**
 * This object holds the data of a quest instance that gets serialized when we need to store the game state.
 */
public class CSerializedQuest : IJsonSerializable, IJsonParseable, ISerializedVSLContainer
{
    /// <summary>
    /// Always read from "u" and written as "u".
    /// </summary>
    public int uid;
    public int versionNumber;
    public bool isDone;
    public bool isPersistent;
    public bool isNew; //is set to false if we just loaded the quest as active or finished from savegame

	// this part is serialized dynamically ---vvv
	private JSONNode m_RootNode;

    /// <summary>
    /// Keyed by node id. Null entries are allowed and are skipped when writing JSON.
    /// </summary>
    private Dictionary<string, CSerializedJsonVSLNode> m_SerializedNodes = new Dictionary<string, CSerializedJsonVSLNode>();

    public CSerializedQuest()
    {
    }

    public CSerializedQuest(JSONNode _node)
    {
        FromJSON(_node, true);
    }

    #region Accessors

    public int uniqueId
    {
        get
        {
            return uid;
        }
    }

    // needed for IJsonSerializable
    public bool destroyed 
    {
        get
        { 
            return false;
        }
    }

    #endregion

    /// <summary>
    /// Returns the raw "n" data from the last parsed JSON, not m_SerializedNodes. Returns null if
    /// FromJSON never ran.
    /// </summary>
    public JSONNode GetNodes()
    {
        if (m_RootNode != null)
        {
            return m_RootNode["n"];
        }
        else
            return null;
    }

    public void FromJSON(JSONNode _node, bool _bComplete)
    {
        try
        {
            m_RootNode = _node;
            // "u" is required. The other keys are optional, and a field keeps its current value
            // when its key is absent.
            uid = _node.GetProp("u").AsInt;
            if (_node["d"] != null)
                isDone = _node["d"].AsBool;
            if (_node["p"] != null)
                isPersistent = _node["p"].AsBool;
            if (_node["v"] != null)
                versionNumber = _node["v"].AsInt;
			// JSON without "s" is treated as a new quest.
			if (_node["s"] != null)
				isNew = _node["s"].AsBool;
			else
				isNew = true;

            if (_node["n"] != null)
            {
                // The node dictionary is replaced only when "n" has entries. An empty or absent
                // "n" keeps the existing entries.
                if (_node["n"].Count > 0)
                {
                    m_SerializedNodes = new Dictionary<string, CSerializedJsonVSLNode>();
                    // we need to parse the dynamic VSL data which means instantiating a object for each node
                    // this is expensive but unavoidable since we do not know what dynamic content we load
                    foreach (string _key in _node["n"].Keys)
                    {
                        m_SerializedNodes[_key] = new CSerializedJsonVSLNode();
                        m_SerializedNodes[_key].FromJSON(_node["n"][_key]);
                    }
                }
            }
        }
        catch (JSONException e)
        {
            // The full JSON is added to the message so the failing quest data can be identified.
            throw new JSONException("Error parsing JSON QuestData: " + e.Message + " JSON:" + _node.ToString());
        }

    }

    public JSONNode ToJSON()
    {
        return ToJSONDiff(null);
    }

    /// <summary>
    /// Always writes the complete state. "u", "d", "v" and "s" are always present; "p" is written
    /// only when true.
    /// </summary>
    public JSONNode ToJSONDiff(IJsonSerializable _other)
    {
        JSONClass jsonClass = new JSONClass();

        jsonClass["u"].AsInt = uid;
        jsonClass["d"].AsBool = isDone;
        jsonClass["v"].AsInt = versionNumber;
		jsonClass["s"].AsBool = isNew;

		if( isPersistent ){
			jsonClass["p"].AsBool = isPersistent;
		}
        
		// Node data is written only for unfinished quests or persistent ones. For a done
		// persistent quest with nodes A (persistent) and B (not), only A is written.
		if (!isDone || isPersistent )
		{
			JSONClass nodeClass = new JSONClass();
			foreach( System.Collections.Generic.KeyValuePair<string,CSerializedJsonVSLNode> pair in m_SerializedNodes ){
				if( pair.Value != null ){
					if( !isDone || pair.Value.isPersistent ){
						nodeClass[pair.Key.ToString()] = pair.Value.ToJSON();
					}
				}
			}
			jsonClass["n"] = nodeClass;
		}

        return jsonClass;
    }

	/// <summary>
	/// The first registration for an id wins. Duplicates are logged and dropped.
	/// </summary>
	public void AddSerializedNode( string id, CSerializedJsonVSLNode serialized ){
		if( !m_SerializedNodes.ContainsKey(id) ){
			m_SerializedNodes.Add( id, serialized );
		}else{
			CDralaviaDebug.LogError( "Serialized Quest '"+uid+"' already contains a serialization for id "+id );
		}
	}

    /// <summary>
    /// The clone is built from a JSON round trip, so it has only what ToJSON writes. A done,
    /// non-persistent quest clones without node data.
    /// </summary>
    public IJsonSerializable Clone()
    {
        return new CSerializedQuest(this.ToJSON());
    }
}

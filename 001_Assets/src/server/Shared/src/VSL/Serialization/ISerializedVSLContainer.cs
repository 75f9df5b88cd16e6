using SimpleJSON;

namespace Game.VSL.Serialization {
	/// <summary>
	/// Dictionary for serialized VSL nodes. In contrast to <see cref="CSerializedJsonVSLContainer"/> this container will only handle valid JSON nodes and will not redispatch the payload.
	/// </summary>
	public interface ISerializedVSLContainer : IJsonSerializable {
		/// <summary>
		/// Container that is populated by <see cref="IJsonParseable.FromJSON(JSONNode, bool)"/>. Should hold the serialized node collection. Those nodes will be given to an <see cref="IVSLDirigent"/> to create an executable instance.
		/// </summary>
		JSONNode GetNodes();

		/// <summary>
		/// Add a node to the collection that will be serialized and put into the payload for <see cref="IJsonParseable.ToJSON"/>.
		/// </summary>
		void AddSerializedNode(string id, CSerializedJsonVSLNode serialized);
	}
}

/*
 * Saves and restores per-node state of a VSL graph, keyed by each node's fully qualified id.
 * Saving recurses into quest function containers, writes into the same target any node whose
 * serializer gets values, then clears Dirty. Loading looks each key up and hands its JSON to that
 * node.
 */
namespace Game.VSL
{
    using Game.VSL.Serialization;
    using Dralavia.VSL;

    /// <summary>
    /// VSL node container.
    /// </summary>
    public class CCylanoNodeContainer : CVSLNodeContainer
    {
        /// <summary>
        /// Parent quest, if present (e.g. in a quest func node).
        /// </summary>
        public CQuest Quest = null;

        public void SerializeToSaveGame(ISerializedVSLContainer achievement)
        {
            foreach (CNode node in m_Nodes)
            {
                CVSLNode vslNode = node as CVSLNode;

                CQuestFunctionNode qfn = vslNode as CQuestFunctionNode;
                // Inner containers of quest function nodes are written before the function node's
                // own state.
                if (qfn != null)
                {
                    (qfn.Container as CCylanoNodeContainer).SerializeToSaveGame(achievement);
                }

                if (vslNode.HasSavegameSerialization)
                {
                    CSerializedJsonVSLNode nodeSerializer = new CSerializedJsonVSLNode();
                    vslNode.SerializeToSavegame(nodeSerializer);

                    // A node whose serializer stays empty is left out of the saved data.
                    if (nodeSerializer.HasAnyValues())
                    {
                        achievement.AddSerializedNode(vslNode.ParentContainer.GetFullQualifiedId(vslNode.ID), nodeSerializer);
                    }
                }
            }

            // Reset dirty flag.
            Dirty = false;
        }

        public void DeSerializeFromSaveGame(ISerializedVSLContainer serializedAchievement)
        {
            SimpleJSON.JSONNode nodes = serializedAchievement.GetNodes();

            if (nodes != null &&
                nodes.Count > 0)
            {
                if (nodes.Count > 0)
                {
                    foreach (string nodeKey in nodes.Keys)
                    {
                        // A key with no matching node is logged as an error and skipped; a node
                        // without savegame serialization gets a warning and is skipped.
                        CVSLNode node = GetNodeByFullQualifiedID(nodeKey);
                        if (node != null)
                        {
                            if (node.HasSavegameSerialization)
                            {
                                CSerializedJsonVSLNode nodeDeserializer = new CSerializedJsonVSLNode();
                                nodeDeserializer.FromJSON(nodes[nodeKey]);

                                node.DeSerializeFromSaveGame(nodeDeserializer);
                            }
                            else
                            {
                                CDralaviaDebug.LogWarning("Node with id '" + nodeKey + "' of type '" + node.GetType().Name + "' has no SavegameSerialization but serialized data!");
                            }
                        }
                        else
                        {
                            CDralaviaDebug.LogError("There is no node with id '" + nodeKey + "'!");
                        }
                    }
                }
            }
            else
            {
                // A null or empty set of nodes only logs a warning, and no node state changes.
                CDralaviaDebug.LogWarning("There are no serialized nodes.");
            }
        }

        public void OnFinished()
        {
            foreach (CNode node in m_Nodes)
            {
                CVSLNode vslNode = node as CVSLNode;

                // Entries that are not CVSLNode are skipped.
                if (vslNode != null)
                {
                    vslNode.OnFinished();
                }
            }
        }
    }
}

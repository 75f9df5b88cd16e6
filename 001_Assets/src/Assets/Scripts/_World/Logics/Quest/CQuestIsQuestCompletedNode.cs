/*
 * Visual-script node whose Completed output reports, on each Update, whether the quest manager
 * counts the stored quest id as completed. The id is set through QuestId, written to the node's
 * XML as a "questId" attribute, and read back on load.
 */
using System.Collections.Generic;
using Dralavia;
using Dralavia.VSL;
using Dralavia.Xml;

namespace Game
{
    [VSLNode("Is Quest Completed", "Quest/")]
    [NodeOutputContact("Completed", typeof(CBoolContact))]
    public class CQuestIsQuestCompletedNode : CVSLNode
    {
        private int m_QuestId;

        public int QuestId
        {
            get { return m_QuestId; }
            set { m_QuestId = value; }
        }

        public override void Initialize(int id, string name)
        {
            base.Initialize(id, name);
        }

        public override void Update()
        {
            // The output is re-evaluated on every update, so it follows the quest state as it
            // changes.
            base.Update();
            (GetOutput("Completed") as CGenericNodeContactValue<bool>).Value = CQuestManager.Instance.IsQuestCompleted(m_QuestId);
        }

        public override void Serialize(XmlNode myNode, Dictionary<CNodeContact, XmlElement> serializedContacts)
        {
            base.Serialize(myNode, serializedContacts);
            // Written as decimal text under "questId"; DeSerialize reads the same attribute name,
            // so both must change together.
            XmlHelper.AddAttribute(myNode, "questId", m_QuestId.ToString());
        }

        public override void DeSerialize(XmlNode myNode)
        {
            base.DeSerialize(myNode);
            // Reads the "questId" attribute written by Serialize into m_QuestId.
            XmlHelper.ParseInt(myNode, "questId", out m_QuestId);
        }
    }
}

/*
 * A bool variable node. Loading from XML sets both the initial and the current value from the
 * "initialValue" attribute. A savegame load overwrites the current value with its stored "v"
 * entry.
 */
using UnityEngine;
using Dralavia.VSL;

namespace Dralavia.VSL
{
    [VSLNode("Bool Variable", "Variables/Bool/",
        CreateOutputExecutionNode = false,
        IsTriggerNode = true)]
    public class CBoolVariableNode : CGenericVariableNode<bool>
    {
        public override void DeSerializeFromSaveGame(IVSLSerializable serialized)
        {
            base.DeSerializeFromSaveGame(serialized);

            this.m_Value = serialized.GetBool("v");
        }

        public override void DeSerialize(Xml.XmlNode myNode)
        {
            base.DeSerialize(myNode);

            Xml.XmlHelper.ParseBool(myNode, "initialValue", out m_InitialValue);
            m_Value = m_InitialValue;
        }
    }
}

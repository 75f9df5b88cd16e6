/*
 * Provides the string variable node and a get-set node that reads or writes it. The get-set node
 * finds the variable through the modifier base's name lookup. The variable node takes its starting
 * value from XML and its current value from save data. The get-set node copies the variable's
 * value to its output on get and on every update, and on set copies its input into the variable.
 */
using System;
using UnityEngine;
using Dralavia.Xml;

namespace Dralavia.VSL
{
    [VSLNode("String Variable", "Variables/String/", CreateOutputExecutionNode=false, IsTriggerNode = true)]
    public class CStringVariableNode : CGenericVariableNode<string>
    {
        public override void DeSerializeFromSaveGame(IVSLSerializable serialized)
        {
            base.DeSerializeFromSaveGame(serialized);

            // Reads the current value stored under the key "v".
            this.m_Value = serialized.GetString("v");
        }
        public override void DeSerialize(XmlNode myNode)
        {
            base.DeSerialize(myNode);

            Xml.XmlHelper.ParseString(myNode, "initialValue", out m_InitialValue);
            // The current value starts from the initial value each time the node is loaded from
            // XML.
            m_Value = m_InitialValue;
        }
    }

    [VSLNode("Get-Set String", "Variables/String/", IsTriggerNode=true)]
    [NodeInputContact("Value", typeof(CStringContact))]
    [NodeOutputContact("Value", typeof(CStringContact))]
    public class CStringGetSetVariableNode : CGetSetVariableNode
    {
        protected override void OnGet()
        {
            CGenericNodeContactValue<string> outputContact = GetOutput("Value") as CGenericNodeContactValue<string>;
            // Variable resolves by name. If no node has that name, or the node found is not a
            // string variable, stringVar is null.
            CStringVariableNode stringVar = Variable as CStringVariableNode;
            outputContact.Value = stringVar.Value;

            base.OnGet();
        }

        public override Type VariableType
        {
            get { return typeof(string); }
        }

        public override void Update()
        {
            base.Update();

            CGenericNodeContactValue<string> outputContact = GetOutput("Value") as CGenericNodeContactValue<string>;
            CStringVariableNode stringVar = Variable as CStringVariableNode;
            outputContact.Value = stringVar.Value;
        }

        protected override void OnSet()
        {
            CGenericNodeContactValue<string> outputContact = GetOutput("Value") as CGenericNodeContactValue<string>;
            CGenericNodeContactValue<string> inputContact = GetInput("Value") as CGenericNodeContactValue<string>;
            CStringVariableNode stringVar = Variable as CStringVariableNode;
            // The input contact is updated first, so the value written comes from the current
            // upstream data. The output then mirrors the variable's new value.
            inputContact.Update();
            stringVar.Value = inputContact.Value;
            outputContact.Value = stringVar.Value;

            base.OnSet();
        }
    }
}

/*
 * Provides two flow-control nodes for the visual scripting graph. The first compares two string
 * inputs, writes the result to a bool output, then fires one of two exec outputs depending on that
 * result. The second fires every exec output it owns when it is updated. The comparison mode is
 * stored in an XML attribute and read back on load, so it survives a save and reload of the graph.
 * Both nodes call the base Update first and do their own work after it.
 */
using System;
using System.Reflection;
using UnityEngine;
using System.Collections.Generic;
using Dralavia.Xml;
using EnumExtensions;

namespace Dralavia.VSL
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = false)] // Exclude from obfuscation
    [VSLNode("String Comparer", "Logic/")]
    [NodeInputContact("Input A", typeof(CStringContact))]
    [NodeInputContact("Input B", typeof(CStringContact))]
    [NodeOutputContact("Value", typeof(CBoolContact))]
    [NodeOutputContact("On True", typeof(CExecContact))]
    [NodeOutputContact("On False", typeof(CExecContact))]
    public class CStringComparer : CVSLNode
    {
        /// <summary>
        /// Selects how Update compares the two inputs. Serialize writes it and DeSerialize restores
        /// it.
        /// </summary>
        public CompareType OperatorType { get; set; }
        public enum CompareType { Equal, NotEqual }

        public override void Serialize(XmlNode myNode, Dictionary<CNodeContact, Dralavia.Xml.XmlElement> serializedContacts)
        {
            base.Serialize(myNode, serializedContacts);

            // Stores the enum member's name, such as "NotEqual", rather than its number.
            XmlAttribute opTypeAttribute = new XmlAttribute(myNode);
            opTypeAttribute.Name = "operatorType";
            opTypeAttribute.InnerText = OperatorType.ToString();

            myNode.AddAttribute(opTypeAttribute);
        }

        public override void DeSerialize(XmlNode myNode)
        {
            base.DeSerialize(myNode);

            string typeString;
                // When ParseString reports failure, OperatorType is left unchanged. A node loaded
                // without the attribute therefore keeps the default Equal.
                if (Dralavia.Xml.XmlHelper.ParseString(myNode, "operatorType", out typeString))
                {
                    this.OperatorType = typeString.ToEnum<CompareType>();
                }

        }

        public override void Update()
        {
            base.Update();

            // The exec outputs are not null-checked here. A missing one only suppresses the branch
            // firing further down; Value is still written.
            CExecContact onTrueContact = GetOutput("On True") as CExecContact;
            CExecContact onFalseContact = GetOutput("On False") as CExecContact;

            CGenericNodeContactValue<string> inputAContact = GetInput("Input A") as CGenericNodeContactValue<string>;
            // Each value contact is required. If one is missing or has another value type, a
            // warning is logged and the node returns without writing Value or firing any branch.
            if (inputAContact == null) { CDralaviaDebug.LogWarning("CVSLCompare node is missing proper 'Input A'!"); return; }
            CGenericNodeContactValue<string> inputBContact = GetInput("Input B") as CGenericNodeContactValue<string>;
            if (inputBContact == null) { CDralaviaDebug.LogWarning("CVSLCompare node is missing proper 'Input B'!"); return; }
            CGenericNodeContactValue<bool> outputValueContact = GetOutput("Value") as CGenericNodeContactValue<bool>;
            if (outputValueContact == null) { CDralaviaDebug.LogWarning("CVSLCompare node is missing proper 'Value'!"); return; }

            bool result = false;
                switch( this.OperatorType )
                {
                    case CompareType.Equal:
                        {
                            // C# string == compares by content, so two different instances holding
                            // "abc" compare equal. Two null inputs also compare equal.
                            result = inputAContact.Value == inputBContact.Value;
                        }
                        break;
                    case CompareType.NotEqual:
                        {
                            result = inputAContact.Value != inputBContact.Value;
                        }
                        break;
                    // An OperatorType outside the listed members leaves result false, so the node
                    // reports false and fires On False.
                    default:
                        {
                        }
                        break;
                }
                outputValueContact.Value = result;
                // Branching happens only when both exec outputs exist. If either is missing, Value
                // is still written but neither branch runs.
                if( onFalseContact != null && onTrueContact != null )
                {
                    if( outputValueContact.Value)
                    {
                        onTrueContact.Execute();
                    }
                    else
                    {
                        onFalseContact.Execute();
                    }
                }
        }
    }

    [VSLNode("Sequence", "Logic/", CreateOutputExecutionNode = false)]
    public class CSequenceNode : CVSLNode
    {
        public override void Update()
        {
            base.Update();

            // OutputContacts is walked in its stored order and every exec contact in it is
            // executed. Contacts of other types are skipped.
            foreach (CNodeContact contact in this.OutputContacts)
            {
                CExecContact execContact = contact as CExecContact;
                if (execContact != null)
                    execContact.Execute();
            }
        }
    }
}

/*
 * Defines the two bases that connect named variables inside one node container. A variable node
 * holds a name, made unique within the container when the node is created. A modifier node refers
 * to a variable by that name and finds the matching node on first access, then caches it. Changing
 * the modifier's name through its setter drops the cache, so the next access searches again. Both
 * bases store their settings as XML attributes, and a modifier can ask its container to update it
 * once the graph has finished loading.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Dralavia.Xml;

namespace Dralavia.VSL
{
    public abstract class CVariableModifierBaseNode : CVSLNode
    {
        private string m_VariableName;
        private bool m_UpdateOnStartup;
        /// <summary>
        /// Cached result of the name lookup in Variable. Null means the lookup has not run yet or
        /// found no match.
        /// </summary>
        private CVariableNode m_Variable;

        /// <summary>
        /// Clearing m_Variable makes Variable search again using the new name.
        /// </summary>
        public string VariableName { get { return m_VariableName; } set { m_VariableName = value; m_Variable = null; } }
        public bool UpdateOnStartup { get { return m_UpdateOnStartup; } set { m_UpdateOnStartup = value; } }

        /// <summary>
        /// Called when VSL finished loading
        /// </summary>
        public override void OnVSLStarted(bool _isNew)
        {
            base.OnVSLStarted(_isNew);

            // When this flag is set, the node asks the container for an update as soon as the
            // graph has finished loading.
            if (m_UpdateOnStartup)
            {
                ParentContainer.NotifyNodeNeedsUpdate(this);
            }
        }

        public abstract Type VariableType { get; }

        public CVariableNode Variable
        {
            get 
            {
                // The lookup scans the container's variable nodes in order and takes the first one
                // with an equal name. When none matches, null is returned and the scan repeats on
                // every later access. A found node stays cached even if that variable is renamed
                // later, because only this class's VariableName setter clears the cache.
                if (m_Variable == null)
                {
                    List<CVariableNode> variableNodes = this.ParentContainer.GetNodes<CVariableNode>();

                     foreach (CVariableNode node in variableNodes)
                     {
                         if (node.VariableName == m_VariableName)
                         {
                             m_Variable = node;
                             break;
                         }
                     }
                }
                return m_Variable; 
            }
        }

        public override void Serialize(XmlNode myNode, Dictionary<CNodeContact, Dralavia.Xml.XmlElement> serializedContacts)
        {
            base.Serialize(myNode, serializedContacts);

            // A null name is written as an empty string, so the attribute is always present.
            Dralavia.Xml.XmlHelper.AddAttribute(myNode, "variableName", m_VariableName ?? string.Empty);
            Dralavia.Xml.XmlHelper.AddAttribute(myNode, "updateOnStartup", m_UpdateOnStartup.ToString());
        }
        public override void DeSerialize(XmlNode myNode)
        {
            base.DeSerialize(myNode);

            // The field is written directly here, bypassing the setter, so any cached m_Variable
            // is not cleared by loading.
            Dralavia.Xml.XmlHelper.ParseString(myNode, "variableName", out m_VariableName);
            Dralavia.Xml.XmlHelper.ParseBool(myNode, "updateOnStartup", out m_UpdateOnStartup);
        }
    }

    public abstract class CVariableNode : CVSLNode
    {
        private bool m_SerializeToSaveGame;
        private string m_VariableName;

        public bool SerializeToSaveGame { get { return m_SerializeToSaveGame; } set { m_SerializeToSaveGame = value; } }
        public string VariableName { get { return m_VariableName; } set { m_VariableName = value; } }

        public abstract Type VariableType { get; }

        public override void OnCreation()
        {
            base.OnCreation();

            // Picks the first free name of the form Variable00, Variable01 and so on. For example,
            // with Variable00 and Variable01 taken, the first pass matches Variable00 and raises
            // counter to 1. The second pass matches Variable01 and raises it to 2. The third pass
            // finds no match, so the node is named Variable02.
            List<CVariableNode> variableNodes = this.ParentContainer.GetNodes<CVariableNode>();
            int counter = 0;
            string baseName = "Variable";
            bool nameExists = false;
            do
            {
                nameExists = false;
                foreach (CVariableNode node in variableNodes)
                {                    
                    // The "00" format pads to at least two digits, so from 100 onward the names
                    // become Variable100, Variable101 and so on.
                    if (node.VariableName == baseName + counter.ToString("00"))
                    {
                        nameExists = true;
                        counter++;
                        break;
                    }
                }
            } while (nameExists);

            VariableName = baseName + counter.ToString("00");
        }

        public override void Serialize(XmlNode myNode, Dictionary<CNodeContact, Dralavia.Xml.XmlElement> serializedContacts)
        {
            base.Serialize(myNode, serializedContacts);

            Dralavia.Xml.XmlHelper.AddAttribute(myNode, "serializeToSaveGame", m_SerializeToSaveGame.ToString());
            // As in the modifier base, a null name is stored as an empty string.
            Dralavia.Xml.XmlHelper.AddAttribute(myNode, "variableName", m_VariableName ?? string.Empty);
        }
        public override void DeSerialize(XmlNode myNode)
        {
            base.DeSerialize(myNode);

            Dralavia.Xml.XmlHelper.ParseBool(myNode, "serializeToSaveGame", out m_SerializeToSaveGame);
            Dralavia.Xml.XmlHelper.ParseString(myNode, "variableName", out m_VariableName);
        }
    }
}

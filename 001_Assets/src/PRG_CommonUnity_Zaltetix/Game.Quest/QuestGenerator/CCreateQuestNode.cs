/*
 * Two visual-scripting nodes for the quest generator, each producing a resource table.
 * CCreateResourceRowNode builds one row from its ResourceType field plus the Amount and SubType
 * inputs, appends it to the incoming table and passes that table out. It saves ResourceType as an
 * XML attribute. CCreateResourceTableNode writes the table held by its base class to its Resource
 * Table output on each update.
 */
using Dralavia.VSL;
using System.Collections.Generic;
using Dralavia.Xml;
using UnityEngine;
using static Game.CTypes;
using EnumExtensions;

namespace Game
{
    [VSLNode("Create Resource Row", "Quest/")]
    public class CCreateResourceRowNode : CVSLNode
    {
        [NodeInputContactField("InTable")]
        CResourceContact m_InputResources;

        [NodeOutputContactField("OutTable")]
        CResourceContact m_OutputResources;

        [NodeInputContactField("Amount")]
        CIntContact m_InputAmount;

        [NodeInputContactField("SubType")]
        CIntContact m_InputSubResourceType;

        /// <summary>
        /// Fixed per node rather than fed by a contact. It is saved and loaded through Serialize
        /// and DeSerialize.
        /// </summary>
        public EResourceType ResourceType = EResourceType.NONE;

        public override void OnCreation()
        {
            base.OnCreation();

            // SubType starts at -1 as its default value.
            m_InputSubResourceType.DefaultValue = -1;
        }

        public override void Update()
        {
            base.Update();

            CResourceTable _rt = m_InputResources.Value;
            // Without an input table a new one is created, so the output always carries a table.
            if(_rt == null)
            {
                _rt = new CResourceTable();
            }

            CResourceTable.CTableRow _row = new CResourceTable.CTableRow
                (           
                    new CTypes.SResourceInfo(ResourceType, m_InputSubResourceType.Value, CTypes.EUnlockIcon.QUEST)
                    , 
                    m_InputAmount.Value
               );

            // The row is added to the input table object itself, so each Update appends one more
            // row to it.
            _rt.AddRow(_row);

            m_OutputResources.Value = _rt;
        }

        public override void Serialize(XmlNode myNode, Dictionary<CNodeContact, XmlElement> serializedContacts)
        {
            base.Serialize(myNode, serializedContacts);

            // ResourceType is stored by its enum name under resType, and DeSerialize reads the
            // same attribute.
            myNode.AddAttribute("resType", ResourceType.ToString());
        }

        public override void DeSerialize(XmlNode myNode)
        {
            base.DeSerialize(myNode);

            string _resType;

            // A missing resType attribute leaves ResourceType at its current value, which is NONE
            // for a new node.
            if (myNode.ParseString("resType", out _resType))
                ResourceType = _resType.ToEnum<EResourceType>();
        }
    }

    [VSLNode("Create Resource Table", "Quest/")]
    [NodeOutputContact("Resource Table", typeof(CResourceContact))]
    public class CCreateResourceTableNode : CQuestDynamicResourcesNode
    {
        public override void Update()
        {
            base.Update();

            // The cast yields null if the output is not a CResourceTable contact, and then nothing
            // is written.
            CGenericNodeContactValue<CResourceTable> _resourceContact =
                this.GetOutput("Resource Table") as CGenericNodeContactValue<CResourceTable>;

            if(_resourceContact != null)
            {
                _resourceContact.Value = ResourceTable;
            }
        }

        /// <summary>
        /// Makes no adjustment to the table.
        /// </summary>
        protected override void AdjustResources()
        {}
    }
}

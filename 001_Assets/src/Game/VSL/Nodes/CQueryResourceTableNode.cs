/*
 * Reads a resource table from its input and outputs the amount of the row that matches a
 * configured resource type, optionally narrowed by a sub type. Both query settings are stored as
 * XML attributes.
 */
using Dralavia.Xml;
using Dralavia.VSL;
using System.Collections.Generic;
using static Game.CTypes;
using EnumExtensions;

/**
 * Node that provides the resource amount result of the query from a resource table by resource type and sub type.
 */
[VSLNode("Query Resource Table","Value Provider/")]
[NodeInputContactAttribute("ResourceTable", typeof(CResourceContact))]
[NodeOutputContactAttribute("Amount", typeof(CIntContact))]
public class CQueryResourceTableNode : CVSLNode
{
    public EResourceType typeToQuery = EResourceType.NONE;
    /// <summary>
    /// A value of -1 means no sub type, so the row is looked up by resource type alone.
    /// </summary>
    public int subTypeToQuery = -1;

    private CResourceContact inputResourceTable;
    private CIntContact outputValue;

    public override void Initialize(int id, string name)
    {
        base.Initialize(id, name);

        // The contacts are declared by the class attributes rather than by field attributes, so
        // they must be looked up by these exact names.
        inputResourceTable = GetInput("ResourceTable") as CResourceContact;
        outputValue = GetOutput("Amount") as CIntContact;
    }

    public override void Update()
    {
        base.Update();

        var resourceTable = inputResourceTable.Value;
        // With no table on the input, the output keeps its previous value.
        if (resourceTable != null)
        {
	        CResourceTable.CTableRow row;
	        if (subTypeToQuery != -1) {
		        row = resourceTable.GetRowByType( new SResourceInfo(typeToQuery, subTypeToQuery, EUnlockIcon.QUEST) );
	        } else {
		        row = resourceTable.GetRowByType(typeToQuery);
	        }
			if (row != null) {
                outputValue.Value = row.amount;
            }
            else
            {
                // A missing row outputs 0 instead of leaving the old amount in place.
                outputValue.Value = 0;
            }
        }
    }

    public override void Serialize(XmlNode myNode, Dictionary<CNodeContact, XmlElement> serializedContacts)
    {
        base.Serialize(myNode, serializedContacts);

        XmlHelper.AddAttribute(myNode, "typeToQuery", typeToQuery.ToString());
        XmlHelper.AddAttribute(myNode, "subTypeToQuery", subTypeToQuery.ToString());
    }

    public override void DeSerialize(XmlNode myNode)
    {
        base.DeSerialize(myNode);

        string nodeValue;
        if (XmlHelper.ParseString(myNode, "typeToQuery", out nodeValue))
        {
            typeToQuery = nodeValue.ToEnum<EResourceType>();
        }
        if (XmlHelper.ParseString(myNode, "subTypeToQuery", out nodeValue))
        {
            // int.Parse throws a FormatException for text that is not an integer.
            subTypeToQuery = int.Parse(nodeValue);
        }
    }
}

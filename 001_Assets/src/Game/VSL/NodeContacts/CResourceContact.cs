using Dralavia.Xml;

/**
 * Contact for node editor to feed a resource table into a resource node.
 */
[ContactFactory("Resource Contact")]
public class CResourceContact : CGenericNodeContactValue<CResourceTable>
{
}

/*
 * Typed contact whose value type is the generic argument T, stored at construction so links can
 * compare types.
 */
#pragma warning disable 1591
[System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = false)]
public class CGenericNodeContact<T> : CTypedNodeContact
{
	public CGenericNodeContact()
	{
		myType = typeof (T);
	}

	public override object GetValueAsObject()
	{
		return null;
	}

	public override void SetValueAsObject(object Obj)
	{
	}
}

using System.Collections.Generic;
using Dralavia.Collections.Generic;

/// <summary>
/// This class was added as a compatibility layer for a Unity internal problem because Unity does not
/// implement the HashSet class within its .Net 3.5 implementation. This is done so that whereever
/// you can use HashSet which makes the code more readable and has less overhead you are freely
/// allowed to use this one so that you are prepared for the new Unity version.
/// </summary>
public class CDralaviaHashSet<T> : Dralavia.Collections.Generic.HashSet<T>
{
	
}

using System.Collections.Generic;
using Dralavia.Collections;

/// <summary>
/// This class was added as a compatibility layer for a Unity internal problem because Unity does not
/// implement the LinkedList class within its .Net 3.5 implementation. This is done so that whereever
/// you can use LinkedList which makes the code more readable and has less overhead you are freely
/// allowed to use this one so that you are prepared for the new Unity version.
/// </summary>
public class CDralaviaLinkedList<T> : System.Collections.Generic.LinkedList<T>
{
	
}

// Stand-in for UnityEngine.Events.UnityEventBase (Unity engine): the listener list that Invoke really calls.
using System;
using System.Collections.Generic;
namespace UnityEngine.Events
{
	[Serializable]
	public abstract class UnityEventBase
	{
		[NonSerialized] readonly List<Delegate> m_Calls = new List<Delegate>();
		protected void Add(Delegate d) { m_Calls.Add(d); }
		protected void Remove(Delegate d) { m_Calls.Remove(d); }
		protected Delegate[] Calls => m_Calls.ToArray();
	}
}

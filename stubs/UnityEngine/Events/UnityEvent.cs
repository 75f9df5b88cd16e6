// Stand-in for UnityEngine.Events.UnityEvent (Unity engine): a list of argument-less listeners.
using System;
namespace UnityEngine.Events
{
	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }
		public void RemoveListener(UnityAction call) { Remove(call); }
		public void Invoke() { foreach (Delegate d in Calls) ((UnityAction)d)(); }
	}
}

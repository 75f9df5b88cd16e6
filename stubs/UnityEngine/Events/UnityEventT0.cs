// Stand-in for UnityEngine.Events.UnityEvent<T0> (Unity engine): a list of one-argument listeners.
using System;
namespace UnityEngine.Events
{
	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void Invoke(T0 arg0) { foreach (Delegate d in Calls) ((UnityAction<T0>)d)(arg0); }
	}
}

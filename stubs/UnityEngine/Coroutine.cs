// Stand-in for UnityEngine.Coroutine (Unity engine): a running coroutine (a stack of nested enumerators and what it waits for).
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Wait;
		internal int m_WaitFrame, m_WaitPhase;
		internal float m_ResumeTime;
		internal bool m_Done;
		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_Owner = owner; m_Stack.Push(routine); }
		internal void Stop() { m_Done = true; m_Owner.m_Coroutines.Remove(this); }
	}
}

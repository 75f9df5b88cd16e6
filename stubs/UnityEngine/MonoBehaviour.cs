// Stand-in for UnityEngine.MonoBehaviour (Unity engine): script component with coroutines and Invoke timers run by EnginePlayer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_Live, m_Started;
		internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
		internal readonly List<Invocation> m_Invokes = new List<Invocation>();
		internal sealed class Invocation { public string name; public float time, rate; }

		public bool useGUILayout { get; set; } = true;
		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!"); return null; }
			Coroutine c = new Coroutine(this, routine);
			m_Coroutines.Add(c);
			EnginePlayer.Advance(c);
			return c;
		}
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = EnginePlayer.FindMethod(GetType(), methodName, value == null ? 0 : 1);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			Coroutine c = StartCoroutine((IEnumerator)m.Invoke(this, value == null ? null : new[] { value }));
			if (c != null) c.m_MethodName = methodName;
			return c;
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in m_Coroutines.ToArray()) if (c.m_Routine == routine) c.Stop(); }
		public void StopCoroutine(string methodName) { foreach (Coroutine c in m_Coroutines.ToArray()) if (c.m_MethodName == methodName) c.Stop(); }
		public void StopAllCoroutines() { foreach (Coroutine c in m_Coroutines.ToArray()) c.Stop(); }

		public void Invoke(string methodName, float time) { m_Invokes.Add(new Invocation { name = methodName, time = Time.time + time, rate = -1f }); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { m_Invokes.Add(new Invocation { name = methodName, time = Time.time + time, rate = repeatRate }); }
		public void CancelInvoke() { m_Invokes.Clear(); }
		public void CancelInvoke(string methodName) { m_Invokes.RemoveAll(i => i.name == methodName); }
		public bool IsInvoking() { return m_Invokes.Count > 0; }
		public bool IsInvoking(string methodName) { return m_Invokes.Any(i => i.name == methodName); }
	}
}

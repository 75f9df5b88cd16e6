// Stand-in for UnityEngine.MonoBehaviour (Unity engine): script component; EnginePlayer sends its messages and runs its coroutines.
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_Live, m_Started;
		internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!"); return null; }
			Coroutine c = new Coroutine(this, routine);
			m_Coroutines.Add(c);
			EnginePlayer.Advance(c);
			return c;
		}
		public void StopAllCoroutines() { foreach (Coroutine c in m_Coroutines.ToArray()) c.Stop(); }
	}
}

// Stand-in for Unity's yield instructions (Unity engine): what a coroutine can wait for; EnginePlayer resumes it.
using System;
using System.Collections;
namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float m_End = -1f;
		public float waitTime { get; set; }
		public WaitForSecondsRealtime(float time) { waitTime = time; }
		public override bool keepWaiting
		{
			get { if (m_End < 0f) m_End = Time.realtimeSinceStartup + waitTime; if (Time.realtimeSinceStartup < m_End) return true; m_End = -1f; return false; }
		}
	}
	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return !m_Predicate(); } }
	}
	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return m_Predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		internal float m_Progress;
		Action<AsyncOperation> m_Completed;
		public bool isDone { get { return m_Done; } }
		public float progress { get { return m_Done ? 1f : m_Progress; } }
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }
		public event Action<AsyncOperation> completed
		{
			add { if (m_Done) value(this); else m_Completed += value; }
			remove { m_Completed -= value; }
		}
		internal void Complete() { if (m_Done) return; m_Done = true; m_Progress = 1f; m_Completed?.Invoke(this); }
	}
	public class ResourceRequest : AsyncOperation
	{
		internal Object m_Asset;
		public Object asset { get { return m_Asset; } }
	}
}

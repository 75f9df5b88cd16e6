// Stand-in for Unity's yield instructions (Unity engine): what a coroutine can wait for; EnginePlayer resumes it.
namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		internal float m_Progress;
		public bool isDone { get { return m_Done; } }
		public float progress { get { return m_Done ? 1f : m_Progress; } }
		public bool allowSceneActivation { get; set; } = true;
	}
	public class ResourceRequest : AsyncOperation
	{
		internal Object m_Asset;
	}
}

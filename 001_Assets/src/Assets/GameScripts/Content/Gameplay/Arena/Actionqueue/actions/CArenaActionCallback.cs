/*
 * Queue action that runs an optional delegate, then completes at once.
 */
namespace Game.Arena
{
    using System;
    public class CArenaActionCallback : CArenaAction
    {
        Action m_callBack;

		public CArenaActionCallback(Action _callback)
		{
			m_callBack = _callback;
		}

		protected override void OnExecute()
		{
			m_callBack.InvokeIfNotNull();
			CallComplete();
		}
    }
}

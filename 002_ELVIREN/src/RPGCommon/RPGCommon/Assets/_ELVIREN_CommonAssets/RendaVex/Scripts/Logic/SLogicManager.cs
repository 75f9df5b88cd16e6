/*
 * Declares logic listener interfaces; the extended one adds update and post-update callbacks and a
 * bool-returning exception hook.
 */
using UnityEngine;

public interface ILogicManagerListener
{
	void OnLogicAction(CLogic _Logic, CLogicManager.EAction _Action);
}

public interface ILogicExtendedListener: ILogicManagerListener
{
	void OnLogicUpdate(CLogic _Logic);
	void OnLogicPostUpdate(CLogic _Logic);
	bool OnLogicException(System.Exception _Exception);
}

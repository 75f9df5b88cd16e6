/*
 * Callback that receives the pause HUD's enabled state and requests to process back.
 */
namespace Game.HudPause
{
	public interface IPauseCallback
	{
		void PauseHudCallback(bool _enabled);
		void ProcessBack();
	}
}

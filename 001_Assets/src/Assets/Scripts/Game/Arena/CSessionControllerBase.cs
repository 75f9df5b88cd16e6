using Assets.LevelManager.LevelDataModel;

namespace Game.Arena
{
	/// <summary>
	/// Session and LevelData resolve CArenaSession.Instance on every access, with nothing cached.
	/// </summary>
	public abstract class CSessionControllerBase : CLogic
	{
		protected CArenaSession Session
		{
			get { return CArenaSession.Instance; }
		}

		protected LevelData LevelData
		{
			get { return CArenaSession.Instance.LevelData; }
		}

		public override void OnStart()
		{
			base.OnStart();
		}
	}
}

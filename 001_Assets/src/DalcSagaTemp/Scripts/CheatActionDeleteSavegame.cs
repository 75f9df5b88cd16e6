/*
 * Cheat that resets the save game stored in slot m_saveSlot.
 */
namespace Game
{
	public class CheatActionDeleteSavegame : CheatActionMeta
	{
		private int m_saveSlot;

		public override void Invoke()
		{
			CSaveDataManager.Instance.SaveMenuResetSaveGame(m_saveSlot);
		}
	}
}

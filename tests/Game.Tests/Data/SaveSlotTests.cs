/*
 * Exercises the save data manager's slot files end to end: a slot is written only while dirty,
 * reloaded by a later boot, emptied by a reset, and checked against its block hashes and UTF-8
 * mark on load. Each test starts with a new save folder and boots again to force a reload from
 * disk. DataGame.Log captures the boot's console output for the checks.
 */
using System.IO;
using System.Text;
using Game;
using Xunit;

// CSaveDataManager keeps four slots in Profile1..4.dat, blocks with hashes
public class SaveSlotTests
{
	[Fact]
	public void SlotIsSavedWhenDirtyAndReloadedOnTheNextStart()
	{
		string folder = TestGame.NewSaveFolder();
		TestGame.Boot(30);
		CSaveDataManager save = CSaveDataManager.Instance;
		Assert.False(save.GetSlot(1).IsSlotUsed);

		save.SaveMenuInitSaveGame(1);
		Assert.Equal(1, save.GetCurrentSlotId());
		// Slot ids start at 0 while file names start at 1, so slot 1 is Profile2.dat; initialising
		// the slot writes the file at once.
		Assert.True(File.Exists(Path.Combine(folder, "Profile2.dat")));
		COverviewManager.Instance.Money = 77;
		CZaltetixPlayerDataManager.Instance.PlayerFaction = CTypes.EFaction.JUNGLE;
		Assert.True(save.GetCurrentSlot().Dirty);
		save.SaveCurrentSlotIfDirty();
		Assert.False(save.GetCurrentSlot().Dirty);

		// The second boot reloads every slot from disk; a log without "Mismatch" shows the hashes
		// written by the save still match.
		string log = DataGame.Log(() => TestGame.Boot(30));
		Assert.DoesNotContain("Mismatch", log);
		save = CSaveDataManager.Instance;
		Assert.True(save.GetSlot(1).IsSlotUsed);
		Assert.False(save.GetSlot(0).IsSlotUsed);
		Assert.Equal(77, save.GetSlot(1).GetOverview().Money);
		save.SetCurrentSlotId(1);
		Assert.Equal(77, COverviewManager.Instance.Money);
		Assert.Equal(CTypes.EFaction.JUNGLE, CZaltetixPlayerDataManager.Instance.PlayerFaction);
	}

	[Fact]
	public void OnlyADirtySlotIsWrittenAndResetEmptiesIt()
	{
		string folder = TestGame.NewSaveFolder();
		TestGame.Boot(30);
		string file = Path.Combine(folder, "Profile1.dat");
		CSaveDataManager save = CSaveDataManager.Instance;
		save.SaveMenuInitSaveGame(0);
		// Deleting the file right after init and then saving shows that a slot that is not dirty
		// is not written.
		File.Delete(file);
		save.SaveCurrentSlotIfDirty();
		Assert.False(File.Exists(file));

		COverviewManager.Instance.Money = 10;
		// Marking the game won makes the slot dirty, so the next save writes the file again.
		CZaltetixPlayerDataManager.Instance.MarkGameWon();
		save.SaveCurrentSlotIfDirty();
		Assert.True(File.Exists(file));

		// a slot number out of range selects nothing
		save.SetCurrentSlotId(4);
		// Slot id 4 is outside the four slots, so the current id stays 0.
		Assert.Equal(0, save.GetCurrentSlotId());

		save.SaveMenuResetSaveGame(0);
		Assert.Equal(0, save.GetCurrentSlot().GetOverview().Money);
		Assert.False(save.GetCurrentSlot().GetPlayerData().IsGameWon);
		Assert.False(save.GetCurrentSlot().IsSlotUsed);
		// Booting again shows the reset reached the disk and did not only clear memory.
		TestGame.Boot(30);
		Assert.False(CSaveDataManager.Instance.GetSlot(0).IsSlotUsed);
		Assert.Equal(0, CSaveDataManager.Instance.GetSlot(0).GetOverview().Money);
	}

	[Fact]
	public void BrokenHashOrBrokenFileIsCaughtOnLoad()
	{
		string folder = TestGame.NewSaveFolder();
		TestGame.Boot(30);
		CSaveDataManager.Instance.SaveMenuInitSaveGame(2);
		COverviewManager.Instance.Money = 5;
		CSaveDataManager.Instance.SaveCurrentSlotIfDirty();
		string file = Path.Combine(folder, "Profile3.dat");

		// data changed outside the game: its hash no longer matches (the slot's data is marked IGNOREHASH: reported, then taken)
		byte[] bytes = File.ReadAllBytes(file);
		// Only the money text changes, and the stored hash stays as it was, so the next load sees
		// a mismatch.
		File.WriteAllBytes(file, Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(bytes).Replace("\"Money\":5", "\"Money\":9")));
		string log = DataGame.Log(() => TestGame.Boot(30));
		Assert.Contains("DataBlock Hash Mismatch for File: Profile3 Block: Slot2 Data: SlotOverview", log);
		Assert.Equal(9, CSaveDataManager.Instance.GetSlot(2).GetOverview().Money);

		// a file without its UTF-8 mark is refused: the slot stays empty
		File.WriteAllBytes(file, bytes[3..]);
		// The three bytes cut off are the UTF-8 byte order mark; the boot log must report it, and
		// the slot loads as unused.
		log = DataGame.Log(() => TestGame.Boot(30));
		Assert.Contains("Missing UTF8-Bom for File: Profile3", log);
		Assert.False(CSaveDataManager.Instance.GetSlot(2).IsSlotUsed);
		Assert.Equal(0, CSaveDataManager.Instance.GetSlot(2).GetOverview().Money);
	}
}

/*
 * Checks what the static data manager reads at boot from the XML files under Data/Resources/Data:
 * typed globals, creature, mini, special attack and passive configs, world map sequences and
 * arenas, dialogs and creature shouts. A second test checks the faction rules for picking special
 * attacks, dialogs, speaker variants and shouts, before and after the player chooses a faction.
 * The last test copies the shipped files to a temporary Assets folder and appends globals of more
 * value types. It then points the engine's data path there and adds the manager by hand so it
 * parses the copy.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dralavia.Utils;
using Game;
using Game.Data;
using UnityEngine;
using Xunit;
using Shouts = Game.Data.CCreatureShoutsConfig;

// CStaticDataManager.OnAddManager reads the 8 XML files under Data/Resources/Data
public class StaticDataTests
{
	[Fact]
	public void BootLoadsTheEightDataFiles()
	{
		TestGame.NewSaveFolder();
		TestGame.Boot(30);
		CStaticDataManager data = CStaticDataManager.Instance;

		// Globals.xml: typed values, a string list, the mini reward pool
		Assert.Equal(3, data.GetInt("NumTips"));
		Assert.Equal(4f, data.GetFloat("MoveSpeedDefault"));
		Assert.Equal(new List<string> { "Game.HudPause.CHudPause" }, data.GetValue<List<string>>("AdditionalWaitForDialogsClosed"));
		// The default mini reward pool is expected to weigh ATTACK_INSTANT with 2.
		Assert.Equal(2, data.DefaultMiniPool.GetValueForMiniType(EMiniModifierType.ATTACK_INSTANT));
		// Creatures.xml, attributes left out take the global defaults
		CCreatureData ranged = data.GetCreatureConfig(CTypes.EUnitType.RANGED, CTypes.EFaction.ICE);
		// The tuple holds health, damage, armor, min and max attack range, move speed and passive;
		// the 4f matches the MoveSpeedDefault global read above.
		Assert.Equal((8, 3, 0, 2, 3, 4f, CTypes.EPassiveType.COUNTER), (ranged.m_health, ranged.m_damage, ranged.m_armor, ranged.m_minAttackRange, ranged.m_attackRange, ranged.m_moveSpeed, ranged.m_passiveType));
		// Minis.xml, SpecialAttacks.xml, Passives.xml
		Assert.Equal((EMiniTargetType.UNIT_OWN, Game.Arena.EModificationFlags.SHIELDED, 1), (data.GetMiniData(EMiniModifierType.SHIELD_BOOST).m_targetType, data.GetMiniData(EMiniModifierType.SHIELD_BOOST).m_modification, data.GetMiniData(EMiniModifierType.SHIELD_BOOST).m_value));
		// BURN's damage is a list, expected as 3 and then 1.
		Assert.Equal(new List<int> { 3, 1 }, data.GetSpecialAttackData(ESpecialAttackType.BURN).m_damage);
		Assert.Equal((1, 3), (data.GetSpecialAttackData(ESpecialAttackType.ENERGY_TRANSFER).m_minRange, data.GetSpecialAttackData(ESpecialAttackType.ENERGY_TRANSFER).m_maxRange));
		Assert.Equal(new List<int> { 20, 40 }, data.GetPassiveConfig(CTypes.EPassiveType.CRIT).m_chances);
		// WorldMap_Demo.xml
		Assert.Equal(new List<int> { 2, 1 }, data.GetWorldLocationSequence(CTypes.EFaction.JUNGLE).Sequence);
		Assert.Equal(2, data.GetWorldContinentSequence(CTypes.EFaction.ICE).IndexOfContinent(CTypes.EFaction.JUNGLE));
		// Location 2 for a LAVA player maps to arena 1 of the Region1 package with the JUNGLE
		// theme.
		global::Data.Arena.SArenaId arena = data.GetArenaForFaction(2, CTypes.EFaction.LAVA);
		Assert.Equal(("Region1", 1, CTypes.EFaction.JUNGLE), (arena.m_packageId, arena.m_arenaIdx, arena.m_theme));
		// Dialogs.xml, CreatureShouts.xml
		Assert.Equal(new[] { 310, 311 }, data.GetDialogEntries("wm_outro_won").Select(_e => _e.LocaId));
		Assert.Equal(new[] { CTypes.EUnitType.STARTER, CTypes.EUnitType.NONE }, data.GetDialogEntries("wm_outro_won").Select(_e => _e.Speaker));
		// An unknown dialog id gives null, not an empty sequence.
		Assert.Null(data.GetDialogEntries("no_such_dialog"));
		// The faction masks are bit masks; 1 is the bit of the faction whose enum value is 0.
		Assert.NotEmpty(data.CreatureShoutsConfig.FilterShoutLists(new Shouts.CFilterParams { Type = ECreatureShoutType.KILL, MyFactionMask = 1 }));
	}

	[Fact]
	public void FactionPicksSpecialsDialogsShoutsAndSpeakerVariants()
	{
		TestGame.NewSaveFolder();
		TestGame.Boot(30);
		CStaticDataManager data = CStaticDataManager.Instance;

		// a faction-less entry serves every faction, a faction entry only its own
		Assert.Equal(ESpecialAttackType.BURN, data.GetSpecialAttackData(CTypes.EUnitType.DAMAGER, CTypes.EFaction.LAVA).m_type);
		Assert.Equal(ESpecialAttackType.FOSSILIZE, data.GetSpecialAttackData(CTypes.EUnitType.DAMAGER, CTypes.EFaction.STONE).m_type);
		Assert.Equal(ESpecialAttackType.SHIELD, data.GetSpecialAttackData(CTypes.EUnitType.TANK, CTypes.EFaction.STONE).m_type);

		// dialogs: all entries while no faction is chosen, then only the player's faction's
		Assert.Equal(new[] { 304, 305 }, data.GetDialogEntries("wm_congratulate_on_choice").Select(_e => _e.LocaId));
		CSaveDataManager.Instance.SaveMenuInitSaveGame(0);
		CZaltetixPlayerDataManager.Instance.PlayerFaction = CTypes.EFaction.ICE;
		Assert.Equal(new[] { 305 }, data.GetDialogEntries("wm_congratulate_on_choice").Select(_e => _e.LocaId));
		// With ICE chosen, TANK speaks with variant b.
		Assert.Equal("b", data.GetSpeakerVariant(CTypes.EUnitType.TANK));

		// kill shouts: by the killer's faction or by the faction it refers to; faction-less ones always
		int lava = 1 << (int)CTypes.EFaction.LAVA;
		// Filtering by MyFactionMask adds 402 to the faction-less 400 and 401; filtering by
		// RefersFactionMask adds 403 instead.
		Assert.Equal(new[] { 400, 401, 402 }, data.CreatureShoutsConfig.FilterShoutLists(new Shouts.CFilterParams { Type = ECreatureShoutType.KILL, MyFactionMask = lava }).SelectMany(_s => _s.LocaIds));
		Assert.Equal(new[] { 400, 401, 403 }, data.CreatureShoutsConfig.FilterShoutLists(new Shouts.CFilterParams { Type = ECreatureShoutType.KILL, RefersFactionMask = lava }).SelectMany(_s => _s.LocaIds));
		// No START_COMBAT shout matches LAVA, so the result is empty.
		Assert.Empty(data.CreatureShoutsConfig.FilterShoutLists(new Shouts.CFilterParams { Type = ECreatureShoutType.START_COMBAT, MyFactionMask = lava }));
	}

	[Fact]
	public void GlobalsOfEveryRegisteredTypeAreParsed()
	{
		// the shipped data files, with a globals file that also holds values of the types the manager registers
		string assets = Path.Combine(Path.GetTempPath(), "t3_" + System.Guid.NewGuid().ToString("N"), "Assets");
		string dir = Directory.CreateDirectory(Path.Combine(assets, "Data", "Resources", "Data")).FullName;
		// DataPath is cleared first so that Application.dataPath yields the shipped data folder to
		// copy from.
		EnginePlayer.DataPath = null;
		foreach (string file in Directory.GetFiles(Path.Combine(Application.dataPath, "Data", "Resources", "Data"), "*.xml"))
			File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
		// The extra values go just before the closing globals tag, one per type: weighted int and
		// string sets, an int range, a float range given as one number, a float list and a bool.
		string globals = File.ReadAllText(Path.Combine(dir, "Globals.xml")).Replace("</globals>",
			"<value name=\"Rewards\" type=\"IntSet\" value=\"5:0,7:1\"/><value name=\"Waves\" type=\"IntRange\" value=\"2-4\"/>" +
			"<value name=\"Speed\" type=\"FloatRange\" value=\"1.5\"/><value name=\"Names\" type=\"StringSet\" value=\"a;b:0\"/>" +
			"<value name=\"Steps\" type=\"FloatList\" value=\"0.5;1.5\"/><value name=\"On\" type=\"bool\" value=\"true\"/></globals>");
		File.WriteAllText(Path.Combine(dir, "Globals.xml"), globals);

		// Reset clears the game before DataPath points to the copy; the finally block clears
		// DataPath again so later tests read the shipped data.
		TestGame.Reset();
		EnginePlayer.DataPath = assets;
		try
		{
			CStaticDataManager data = CDralaviaMasterManager.Instance.AddManager<CStaticDataManager>("StaticDataManager");
			// The test expects only 7 from "5:0,7:1" and only "a" from "a;b:0", so the number
			// after a colon is a weight and 0 is never drawn.
			Assert.Equal(7, data.GetValue<CWeightedIntSet>("Rewards").GetRandomValue());
			Assert.Equal("a", data.GetValue<CWeightedStringSet>("Names").GetRandomValue());
			IntRange waves = data.GetValue<IntRange>("Waves");
			Assert.Equal((2, 4), (waves.min, waves.maxInclusive));
			Assert.InRange(waves.GetRandomValue(), 2, 4);
			// A float range written as one number has that number at both ends, so every draw is
			// 1.5.
			Assert.Equal(1.5f, data.GetValue<FloatRange>("Speed").GetRandomValue());
			Assert.Equal(new List<float> { 0.5f, 1.5f }, data.GetValue<List<float>>("Steps"));
			Assert.True(data.GetValue<bool>("On"));
			Assert.True(data.HasValue("Waves"));
			Assert.False(data.HasValue("Nothing"));
			// HasValue answers false for a missing name, while GetInt throws KeyNotFoundException.
			Assert.Throws<KeyNotFoundException>(() => data.GetInt("Nothing"));
		}
		finally { EnginePlayer.DataPath = null; }
	}
}

using System.Collections.Generic;
using Game;
using Game.Data;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CreatureShoutTests : ArenaTest
{
	static SCreatureShoutResult Kill(CTypes.EFaction _victim)
	{
		// Every kill is by a STARTER; the victim's faction decides which shouts fit.
		return CCreatureShoutsManager.Instance.PlayShout(ECreatureShoutType.KILL, CTypes.EUnitType.STARTER, _victim);
	}

	[Fact]
	public void KillShoutInTheArenaPlaysItsSpeechAndShowsItsSubtitleForTheSpeechLength()
	{
		ArenaScene.Start();
		ArenaScene.PlayerTurn();
		// the shipped speech of shout 400 for a STARTER of the default faction (STONE: variant b); art is blank, so the test gives it a length
		CAudioManager.Instance.FetchAudio(Game.Sound.CSoundManager.SpeachLocaConvert("sph_400_starter_b")).AudioSource.clip = AudioClip.Create("speech", 2000, 1, 1000, false);

		SCreatureShoutResult shout = Kill(CTypes.EFaction.ICE);
		for (int i = 0; i < 2 && shout.LocaId != 400; i++) shout = Kill(CTypes.EFaction.ICE); // the three shouts come in random order
		Assert.Equal((true, 400), (shout.WasPlayed, shout.LocaId));
		Assert.True(Game.Sound.CSoundManager.IsSpeachPlaying("sph_400_starter_b"));
		TextAssignerDRALAVIA subtitle = GameObject.Find("txt_Subtitle").GetComponent<TextAssignerDRALAVIA>();
		Assert.Equal(CDralaviaLocaManager.GetInstance().Get(shout.LocaId), subtitle.Text);
		// The subtitle is still up shortly before the clip's two seconds end and gone shortly
		// after.
		EnginePlayer.RunFrames(110);
		Assert.True(subtitle.gameObject.activeSelf);
		EnginePlayer.RunFrames(20);
		Assert.False(subtitle.gameObject.activeSelf);
		Assert.False(Game.Sound.CSoundManager.IsSpeachPlaying("sph_400_starter_b"));
	}

	[Fact]
	public void ShoutsFitThePlayerFactionAndComeBackWhenAllWereUsed()
	{
		ArenaScene.Boot();
		CZaltetixPlayerDataManager.Instance.PlayerFaction = CTypes.EFaction.LAVA;
		// Initialize again so the shout lists fit the LAVA faction just set.
		CCreatureShoutsManager.Instance.Initialize();

		// a kill of an ICE creature: the general shouts and LAVA's shout about ICE, never ICE's shout about LAVA
		HashSet<int> played = new HashSet<int>();
		for (int i = 0; i < 3; i++)
			played.Add(Kill(CTypes.EFaction.ICE).LocaId);
		Assert.Equal(new HashSet<int> { 400, 401, 402 }, played);
		// Once all three were used they come back, so a fourth kill still plays one of them.
		Assert.Contains(Kill(CTypes.EFaction.ICE).LocaId, played);

		// a kill of the player's own faction gets a general shout only
		for (int i = 0; i < 4; i++)
			Assert.Contains(Kill(CTypes.EFaction.LAVA).LocaId, new[] { 400, 401 });

		// With shouts switched off in the save, nothing plays and LocaId is -1.
		CSaveDataManager.Instance.GetCurrentSlot().GetOverview().ToggleCreatureShoutsEnabled();
		SCreatureShoutResult off = Kill(CTypes.EFaction.ICE);
		Assert.False(off.WasPlayed);
		Assert.Equal(-1, off.LocaId);
	}
}

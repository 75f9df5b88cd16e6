/*
 * Drives level 1 of the arena through the in-game HUD and checks what it shows: the turn list,
 * unit overlays, the action selection, damage numbers, subtitles, dialog sequences and shield
 * markers. Each test starts the level and waits for a player turn. It then acts through button
 * clicks, grid submits or scripted input, and polls with TestGame.RunUntil until the expected
 * state appears.
 */
using System.Linq;
using Game;
using Game.Arena;
using Game.Hud;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The in-game HUD on level 1 of Region1 (P1, P2 against E1, E2).
public class HudTests : ArenaTest
{
	static ConcreteEntityUnit Unit(string _id) { return SpecialAttackTests.Unit(_id); }
	/// <summary>
	/// Only overlays active in the hierarchy count, so hidden overlays don't affect the lengths and
	/// Single queries below.
	/// </summary>
	static CUIOverlayUnit[] Overlays { get { return Object.FindObjectsOfType<CUIOverlayUnit>().Where(o => o.gameObject.activeInHierarchy).ToArray(); } }

	[Fact]
	public void HudShowsTheTurnListOverlaysActionsAndDamageNumbers()
	{
		ArenaScene.Start(1);
		CPlayerUnitBehaviour player = ArenaScene.PlayerTurn();
		CIngameHUD hud = CIngameHUD.CurrentInstance;
		Assert.True(hud.TurnList.Active);
		UiList turns = GameObject.Find("TurnList").GetComponent<UiList>();
		Assert.Equal(6, turns.Entries.Count); // the 4 units, the minis, the trap
		// Polls rather than asserting at once, since the entry only reaches its preferred width of
		// 200 after some frames.
		Assert.True(TestGame.RunUntil(() => ((CUITurnEntry)turns.Entries[0]).m_layoutElement.preferredWidth == 200f));
		hud.ActivateTurnList(false);
		hud.ActivateTurnList(true); // shown again, it lists each turn once
		Assert.Equal(6, turns.Entries.Count);
		Assert.Equal(4, Overlays.Length);
		Assert.Same(player, hud.ActionSelection.DataProvider);
		Assert.True(TestGame.RunUntil(() => hud.ActionSelection.Active));

		ArenaEndTests.Click("Attack"); // the action selection switches the mode
		Assert.Equal(EBehaviourMode.Attack, player.Mode);
		ArenaEndTests.Click("Move");
		ArenaScene.Submit(new SGridCoord(0, 3));
		// After the move the player must be back in Attack mode and unpaused before the next
		// submit can target a cell.
		Assert.True(TestGame.RunUntil(() => player.Mode == EBehaviourMode.Attack && !player.IsPaused));
		ArenaScene.Submit(new SGridCoord(0, 4));
		Assert.True(TestGame.RunUntil(() => Object.FindObjectOfType<CDamageIndicator>() != null));
		Assert.Equal("-3", Object.FindObjectOfType<CDamageIndicator>().m_damageVal.text);
		Assert.True(TestGame.RunUntil(() => !player.IsRunning));
		// The attacked enemy is the only unit below full health, so Single fails if the hit also
		// touched another unit.
		CUIOverlayUnit enemyOverlay = Overlays.Single(o => o.m_hpIndicator.fillAmount < 1f);
		Assert.Equal(0.7f, enemyOverlay.m_hpIndicator.fillAmount, 3);
		// Once the player stops running, the damage indicator has been removed from the scene.
		Assert.Null(Object.FindObjectOfType<CDamageIndicator>());
	}

	[Fact]
	public void SubtitlesTimeOutDialogSequencesWaitForEachSubmitAndOverlaysShowShields()
	{
		ArenaScene.Start(1);
		CPlayerUnitBehaviour player = ArenaScene.PlayerTurn();
		CIngameHUD hud = CIngameHUD.CurrentInstance;

		bool said = false;
		hud.DisplaySubtitle(new CHudSubtitleParams { LocaId = 300, fDuration = 1f, OnComplete = () => said = true });
		TextAssignerDRALAVIA subtitle = GameObject.Find("txt_Subtitle").GetComponent<TextAssignerDRALAVIA>();
		Assert.Equal(CDralaviaLocaManager.GetInstance().Get(300), subtitle.Text);
		Assert.True(TestGame.RunUntil(() => said));
		Assert.False(subtitle.gameObject.activeSelf);

		bool done = false;
		CDialogSequenceParams dialog = new CDialogSequenceParams { OnCompleted = () => done = true };
		dialog.Entries.Add(new Game.Data.CDialogData.CEntry { LocaId = 300 });
		dialog.Entries.Add(new Game.Data.CDialogData.CEntry { LocaId = 301 });
		hud.PlayDialogSequence(dialog);
		// Each of the two entries needs its own submit, and the sequence completes only after the
		// second one.
		for (int i = 0; i < 2; i++)
		{
			Assert.True(hud.IsDialogOpen);
			Assert.False(done);
			EnginePlayer.RunFrames(30);
			// Holding the button for one step and then releasing it gives exactly one press, so
			// one entry advances at a time.
			ScriptedInput.SetButton("UISUBMIT", true);
			EnginePlayer.Step();
			ScriptedInput.SetButton("UISUBMIT", false);
			EnginePlayer.RunFrames(2);
		}
		Assert.True(done);
		Assert.False(hud.IsDialogOpen);

		// P2's shield shows on its overlay and goes with it
		player.EndPhase();
		player = SpecialAttackTests.PlayerTurnOf("P2");
		player.NotifyActionTriggeredByGui();
		Assert.True(TestGame.RunUntil(() => Unit("P2").HasModificationFlag(EModificationFlags.SHIELDED)));
		// Exactly one active overlay, P2's, may show its Shielded child.
		Assert.Single(Overlays, o => o.transform.Find("Shielded").gameObject.activeSelf);
	}
}

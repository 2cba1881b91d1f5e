/*
 * These tests check the battle HUD by building a battle scene with SpellBookTests.Scene, driving
 * it through Host key input, direct UIManager calls or SendMessage, and stepping frames. After
 * each step they assert on which widgets are active, label texts, PlayerPrefs keys, LevelLoader
 * statics and whether the game is paused. Hud attaches extra HUD components beside the UI manager,
 * and LevelTo raises the player's level. Every test ends by requiring that Host.Errors is empty,
 * so any error logged while stepping fails it.
 */
using UnityEngine;
using Xunit;

/// <summary>The battle's HUD and panels: slot unlocks, pause, stats and book, game over, retry, tutorials.</summary>
public class UiTests : GameTest {
	/// <summary>
	/// One frame at 30 frames a second. Each Host.Step with this lets per-frame updates react once
	/// to the state just set.
	/// </summary>
	const float f_frame = 1f / 30f;

	/// <summary>A HUD component T under the UI root, its widget fields filled, built as the scene holds it.</summary>
	static T Hud<T>(BattleScene s) where T : Component {
		T c = null;
		Host.Build(delegate {
			c = new GameObject(typeof(T).Name).AddComponent<T>();
			// Parents the component to the UI manager's parent, so it sits beside UIManager under
			// the same root.
			c.transform.parent = s.uiManager.transform.parent;
			SpellBookTests.Fill(c);
		});
		return c;
	}

	/// <summary>
	/// Levels up one step at a time, so each level in between goes through LevelUp. For example,
	/// from 3 to 5 it calls LevelUp twice. A level already reached makes no calls, and one frame is
	/// still stepped.
	/// </summary>
	static void LevelTo(BattleScene s, int i_level) {
		while (s.player.Level < i_level) {
			s.player.LevelUp();
		}
		Host.Step(f_frame);
	}

	[Fact]
	public void SlotLocksOpenAtLevelsThreeFiveAndTenAndHighlightOnce() {
		BattleScene s = SpellBookTests.Scene();
		SlotPurchase sp = Hud<SlotPurchase>(s);
		// The effects are switched off first. A later assert that they are active then shows the
		// unlock turned them on, rather than the build leaving them on.
		sp.flashEffect.SetActive(false);
		sp.otherFlashEffect.SetActive(false);
		sp.textPopUp.SetActive(false);
		LevelTo(s, 2);
		// At level 2 every lock and notice is still up.
		Assert.True(sp.notEnough.active && sp.secondarySlotLock.active && sp.notHighEnoughLock3.active && sp.ultimateNotUnlocked.active);
		Assert.False(sp.flashEffect.active);

		LevelTo(s, 3);
		Assert.False(sp.notEnough.active || sp.secondarySlotLock.active);
		Assert.True(sp.flashEffect.active);
		Assert.Equal(1, PlayerPrefs.GetInt("secondarySpellPurchased"));
		Assert.True(sp.tertiarySlotLock.active && sp.notHighEnoughLock3.active);
		// After the flash is turned off, one more frame at the same level must not light it again,
		// so the highlight fires once per unlock.
		sp.flashEffect.SetActive(false);
		Host.Step(f_frame);
		Assert.False(sp.flashEffect.active);

		LevelTo(s, 5);
		Assert.False(sp.tertiarySlotLock.active || sp.notHighEnoughLock3.active);
		Assert.True(sp.otherFlashEffect.active);
		Assert.Equal(1, PlayerPrefs.GetInt("tertiarySpellPurchased"));
		Assert.True(sp.ultimateGaugeLock.active && !sp.textPopUp.active);

		LevelTo(s, 10);
		Assert.False(sp.ultimateGaugeLock.active || sp.ultimateNotUnlocked.active);
		Assert.True(sp.textPopUp.active);
		Assert.Equal(1, PlayerPrefs.GetInt("ultimateGaugeUnlocked"));
		// The unlocks are also kept in static flags on SlotPurchase, beside the PlayerPrefs keys.
		Assert.True(SlotPurchase.UnlockedSpellSlot2 && SlotPurchase.UnlockedSpellSlot3 && SlotPurchase.UnlockedUltimate);
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// The order matters. AssertColliders checks only the first i_count entries, so a count of 3
	/// covers pause, spell and stats.
	/// </summary>
	static Collider[] HudColliders(BattleScene s) {
		UIManager ui = s.uiManager;
		return new Collider[] { ui.pauseBoxCollider, ui.spellBoxCollider, ui.statsBoxCollider, ui.inGameHelpCollider, GameObject.Find("UltimateGauge").GetComponent<Collider>() };
	}

	/// <summary>
	/// i_count must not exceed 5, the length of the array HudColliders returns.
	/// </summary>
	static void AssertColliders(BattleScene s, bool b_enabled, int i_count) {
		Collider[] a = HudColliders(s);
		for (int i = 0; i < i_count; i++) {
			Assert.Equal(b_enabled, a[i].enabled);
		}
	}

	[Fact]
	public void EscapePausesAndPanelsOpenOneAtATimeWithTheirTutorials() {
		BattleScene s = SpellBookTests.Scene();
		UIManager ui = s.uiManager;
		// Escape is held for exactly one frame, then released, so the pause toggles only once.
		Host.SetKey(KeyCode.Escape, true);
		Host.Step(f_frame);
		Host.SetKey(KeyCode.Escape, false);
		Assert.True(s.gameManager.paused && ui.rootPause.active);
		// While paused, all five HUD colliders are off.
		AssertColliders(s, false, 5);
		ui.LeavePause();
		Assert.False(s.gameManager.paused || ui.rootPause.active);
		AssertColliders(s, true, 5);
		// SendMessage calls the method by name, as a button would, rather than through a direct
		// call.
		ui.SendMessage("ShowPause");
		Assert.True(s.gameManager.paused && ui.rootPause.active);
		ui.LeavePause();

		// Stats pauses the game and disables the pause button. Book then swaps to its own page, so
		// only one panel is open at a time.
		ui.Stats();
		Assert.True(s.gameManager.paused && ui.rootStats.active && ui.highlightCharacterFrame.active && ui.characterPage_enable.active);
		Assert.False(ui.pauseBoxCollider.enabled);
		ui.Book();
		Assert.True(s.gameManager.paused && ui.rootBook.active && ui.highlightBookFrame.active && ui.tutorialPage_enable.active);
		Assert.False(ui.rootStats.active || ui.highlightCharacterFrame.active);
		ui.Stats();
		Assert.True(ui.rootStats.active && !ui.rootBook.active);
		ui.Book();
		ui.SendMessage("Resume");
		Assert.False(s.gameManager.paused || ui.rootStats.active || ui.rootBook.active);
		Assert.True(ui.pauseBoxCollider.enabled);

		// Once the tutorial is ended, the book opens without it.
		ui.tutorialPage_enable.SetActive(false);
		// Ending the tutorial must keep the next Book call from showing its page. Only the last
		// achievement reported is checked.
		ui.BtnTutorialEnd();
		ui.Book();
		Assert.True(ui.rootBook.active && !ui.tutorialPage_enable.active);
		Assert.Equal("<ACHIEVEMENT_ID_ERUDITE>", Host.Reported[Host.Reported.Count - 1].Key);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void DeathShowsGameOverAndRepairsRestoreLifeAndManaThreeTimes() {
		BattleScene s = SpellBookTests.Scene();
		UIManager ui = s.uiManager;
		// The remaining-repair text for after each of the three repairs. The count turns red once
		// 1 or fewer remain.
		string[] a_labels = { "You have 2 Repairs remaining", "You have [ff0000]1[-] Repair remaining", "You have [ff0000]0[-] Repair remaining" };
		// Four deaths in a row. The first three are repaired, and the fourth finds none left.
		for (int i = 0; i < 4; i++) {
			// Negative health forces death. Low mana lets the repair show that it refilled both
			// life and mana.
			s.player.health = -5;
			s.player.mana = 3;
			Host.Step(f_frame);
			Assert.True(s.gameManager.paused && ui.rootGameOver.active);
			AssertColliders(s, false, 3);
			ui.SendMessage("RepairTower");
			Host.Step(f_frame);
			// With no repairs left, the game stays paused on game over and health is held at 0
			// rather than -5.
			if (i == 3) {
				Assert.True(s.gameManager.paused && ui.rootGameOver.active);
				Assert.Equal(0f, s.player.health);
				break;
			}
			Assert.False(s.gameManager.paused || ui.rootGameOver.active);
			// Closing the panels opens no tutorial behind the running game.
			Assert.False(ui.characterPage_enable.active || ui.tutorialPage_enable.active);
			AssertColliders(s, true, 3);
			Assert.Equal(s.player.MaxHealth(), s.player.health);
			Assert.True(s.player.mana >= s.player.MaxMana);
			Assert.Equal(a_labels[i], ui.repairCount.text);
		}
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void RetryReloadsTheLevelFromTheStartOrTheLastCheckpointAndQuitLoadsTheMenu() {
		BattleScene s = SpellBookTests.Scene();
		// Checkpoint 2, a pending level of 2 and a current scene index of 4. These show which
		// value each retry path uses.
		LevelLoader.crowsLastCheckpoint = 2;
		LevelLoader.crowsLevelToLoad = 2;
		Application.loadedLevel = 4;
		s.uiManager.SendMessage("Retry");
		// Retry clears the pending level to 0 and reloads the current scene index, 4.
		Assert.Equal(0, LevelLoader.crowsLevelToLoad);
		Assert.Equal(4, Host.LevelIndexRequested);
		s.uiManager.SendMessage("RetryCheckpoint");
		// RetryCheckpoint copies the last checkpoint, 2, into the level to load.
		Assert.Equal(2, LevelLoader.crowsLevelToLoad);
		s.uiManager.SendMessage("Quit");
		Assert.Equal("MainMenu", Host.LevelRequested);

		// The reloaded level starts at the checkpoint's wave.
		Host.Reset();
		// The LevelLoader statics are not cleared by Host.Reset, so the rebuilt scene starts at
		// wave index 2. The label shows it as "Wave 3".
		s = BattleScene.Build();
		Host.Step(f_frame);
		Host.Step(f_frame);
		Assert.Equal("Wave 3", s.waveStatusBar.waveNumber.text);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void HudPanelsShowWhatTheyReadEveryFrame() {
		// These prefs are set before the scene is built, so the panels read them from the start.
		PlayerPrefs.SetInt("stats_power", 2);
		PlayerPrefs.SetInt("stats_vitality", 3);
		PlayerPrefs.SetInt("statsPointsAvailable", 1);
		PlayerPrefs.SetInt("skillsPointsAvailable", 2);
		PlayerPrefs.SetInt("stats_currentXP", 20);
		PlayerPrefs.SetInt("arcaneDust", 40);
		BattleScene s = SpellBookTests.Scene();
		StatWindow sw = Hud<StatWindow>(s);
		SkillManager sm = Hud<SkillManager>(s);
		Timer timer = Hud<Timer>(s);
		Host.Step(f_frame);
		Host.Step(f_frame);
		UILabel[] a_labels = { sw.powerLabel, sw.vitalityLabel, sw.levelLabel, sw.lifeLabel, sw.manaLabel, sw.statsPointsRemaining, sw.xpCurrentAmount, sw.xpRequired, sw.arcaneDustAmount, sm.skillPointsRemaining, sm.arcaneDustAmount,
			s.manaPanel.ManaAmount, s.xpBar.currentXpAmount, s.xpBar.neededXpAmount, s.waveStatusBar.waveNumber };
		// XP 20 of 50 needed gives the 0.4 bar value checked below.
		string[] a_texts = { "2", "3", "1", "130", "100", "1", "20", "50", "40", "2", "40", "100/100", "20", "50", "Wave 1" };
		for (int i = 0; i < a_labels.Length; i++) {
			Assert.Equal(a_texts[i], a_labels[i].text);
		}
		Assert.Equal(0.4f, sw.xpBar.value, 4);
		Assert.Equal(0.4f, s.xpBar.experienceBar.value, 4);
		Assert.True(sw.statUp.active && s.uiManager.statsGlow.active && s.uiManager.skillsGlow.active);
		Assert.Equal("You have 3 Repairs remaining", s.uiManager.repairCount.text);

		// Raising power takes it from 2 to 3. Health 65 of 130 gives a 0.5 gauge, and dust goes
		// from 40 + 5 to 45. One kill brings wave progress to a third.
		s.player.IncreasePower();
		s.player.health = 65;
		s.arcaneDustManager.AddArcane(5);
		s.waveManager.Kill();
		Host.Step(f_frame);
		Assert.Equal(1f / 3f, s.waveStatusBar.waveProgressBar.value);
		Assert.Equal("3", sw.powerLabel.text);
		Assert.Equal("45", sw.arcaneDustAmount.text);
		Assert.Equal("45", sm.arcaneDustAmount.text);
		Assert.Equal("65/130", s.lifePanel.LifeAmount.text);
		Assert.Equal(0.5f, s.lifePanel.lifeGauge.value);
		// With the stat point spent, the stat-up marker and the stats glow go out.
		Assert.False(sw.statUp.active || s.uiManager.statsGlow.active);

		// Even while paused, the timer counts on: 25 steps of 5 seconds make 125 seconds, shown as
		// 2:05.
		s.gameManager.paused = true;
		for (int i = 0; i < 25; i++) {
			Host.Step(5f);
		}
		Host.Step(f_frame);
		Assert.Equal("2:05", timer.counter.text);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void FirstRunTutorialPausesAndButtonGroupsAndLongTapsAct() {
		BattleScene s = SpellBookTests.Scene();
		// The tutorial is given a page to show and the wave bar to hide, so both effects can be
		// seen on the first run.
		ShowFirstTimeTutorial tut = null;
		Host.Build(delegate {
			tut = new GameObject("Tutorial").AddComponent<ShowFirstTimeTutorial>();
			tut.go_enable = new GameObject[] { s.uiManager.tutorialPage_enable };
			tut.go_disable = new GameObject[] { s.waveStatusBar.gameObject };
		});
		Host.Step(f_frame);
		Host.Step(f_frame);
		Assert.True(s.gameManager.paused && s.uiManager.tutorialPage_enable.active && !s.waveStatusBar.gameObject.active);

		UIButtonActivateGroup group = Hud<UIButtonActivateGroup>(s);
		// A child under rootBook lets the group's recursive flag be tested.
		GameObject go_child = new GameObject("Child");
		go_child.transform.parent = s.uiManager.rootBook.transform;
		group.activationGroup = new GameObject[] { s.uiManager.rootBook, s.uiManager.rootStats };
		group.activate = true;
		group.SendMessage("OnClick");
		Assert.True(s.uiManager.rootBook.active && s.uiManager.rootStats.active);
		// The child is switched off first. Only the recursive activation below turns it back on,
		// since the earlier plain activation left it untouched.
		go_child.SetActive(false);
		group.activate = false;
		group.SendMessage("OnClick");
		Assert.False(s.uiManager.rootBook.active || s.uiManager.rootStats.active);
		group.activate = true;
		group.handleRecursively = true;
		group.SendMessage("OnClick");
		Assert.True(s.uiManager.rootBook.active && go_child.active);

		SpellBook_Info info = Hud<SpellBook_Info>(s);
		Host.Step(f_frame);
		Assert.Equal("[5B5E6E]100[-]", info.damageLabel.text);
		// A long tap records its duration only while the object is active. The tap on the inactive
		// object leaves 0.25.
		EasyTouch.LongTap(info.gameObject, 0.25f);
		Assert.Equal(0.25f, info.pressDuration);
		info.gameObject.SetActive(false);
		EasyTouch.LongTap(info.gameObject, 0.5f);
		Assert.Equal(0.25f, info.pressDuration);

		// Once the tutorial has been seen, a new run starts unpaused.
		Host.Reset();
		// With tutorialShowed set to 0 after the reset, the same setup leaves the game running and
		// the page off.
		PlayerPrefs.SetInt("tutorialShowed", 0);
		s = SpellBookTests.Scene();
		Host.Build(delegate {
			tut = new GameObject("Tutorial").AddComponent<ShowFirstTimeTutorial>();
			tut.go_enable = new GameObject[] { s.uiManager.tutorialPage_enable };
			// An empty disable list, so only the page and the pause are at stake.
			tut.go_disable = new GameObject[0];
		});
		Host.Step(f_frame);
		Host.Step(f_frame);
		Assert.False(s.gameManager.paused || s.uiManager.tutorialPage_enable.active);
		Assert.Empty(Host.Errors);
	}
}

/*
 * Drives the mage's PCManager through a battle scene built with one empty wave, advancing the host
 * one 30 fps frame at a time. Saved values go into PlayerPrefs before the scene is built, because
 * the tests expect them to be read at load. Results are checked on the manager, its HUD panels and
 * PlayerPrefs. Level-ups and death land only on the next Host.Step, so those tests call a method,
 * step once and then assert. Most tests that run the game also expect Host.Errors to stay empty.
 */
using UnityEngine;
using Xunit;

/// <summary>The mage in the battle scene: saved progress, XP and levels, stat points, damage and death, mana.</summary>
public class PlayerTests : GameTest {
	/// <summary>
	/// One frame at 30 fps, so 30 steps make one second of game time.
	/// </summary>
	internal const float F = 1f / 30f;

	// The battle scene with one empty wave, after its first frame (SpellDatabase and PCManager started).
	internal static BattleScene Quiet() {
		// A fixed seed makes the scene's random choices the same on every run.
		UnityEngine.Random.seed = 7;
		BattleScene s = BattleScene.Build(sc => new[] { BattleScene.MakeWave(1, 1) });
		Host.Step(F);
		return s;
	}

	/// <summary>
	/// Advances the host i_count frames of F each. A count of zero or less does nothing.
	/// </summary>
	internal static void Steps(int i_count) {
		for (int i = 0; i < i_count; i++) {
			Host.Step(F);
		}
	}

	[Fact]
	public void FirstLoadGivesFireSlashInSlotOne() {
		// With no saved prefs, level 1 needs 50 XP and FireSlash (spellPrefabs[0]) goes into slot
		// 1 and is saved. firstLoad is written back as 0. The game and input managers both point
		// at this same PCManager.
		BattleScene s = Quiet();
		PCManager pc = s.player;
		Assert.Equal(1, pc.Level);
		Assert.Equal(50f, pc.requiredXP);
		Assert.Same(s.spellPrefabs[0], pc.activeSlot.prefabSpell);
		Assert.Equal("FireSlash", PlayerPrefs.GetString("spellSlot1"));
		Assert.Equal(0, pc.selectedSpellSlot);
		Assert.Equal(0, PlayerPrefs.GetInt("firstLoad", 1));
		Assert.Same(pc, s.gameManager.Player);
		Assert.Same(pc, s.inputManager._player);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SavedGameLoadsProgressAndSlots() {
		// firstLoad 0 makes the load read the saved values. Required XP is 50 per level (50, 100,
		// 150), so level 3 needs 150.
		PlayerPrefs.SetInt("firstLoad", 0);
		PlayerPrefs.SetInt("stat_playerLevel", 3);
		PlayerPrefs.SetInt("stats_currentXP", 20);
		PlayerPrefs.SetInt("statsPointsAvailable", 2);
		PlayerPrefs.SetInt("skillsPointsAvailable", 1);
		PlayerPrefs.SetInt("totalSkillPoints", 2);
		PlayerPrefs.SetInt("stats_vitality", 2);
		PlayerPrefs.SetInt("stats_power", 1);
		PlayerPrefs.SetString("spellSlot2", "FireBall");
		PlayerPrefs.SetString("spellSlot3", "Zap");
		BattleScene s = Quiet();
		PCManager pc = s.player;
		Assert.Equal(new object[] { 3, 20, 150f, 2, 1, 2, 2, 1 },
			new object[] { pc.Level, pc.currentXP, pc.requiredXP, pc.UnspentPoints, pc.UnspentSkill, pc.TotalSkillPoints, pc.Vitality, pc.Power });
		// Full health counts the saved vitality: 100 + 10 per point.
		Assert.Equal(120f, pc.health);
		Assert.Equal("120/120", s.lifePanel.LifeAmount.text);
		// No spellSlot1 is saved, so slot 1 stays empty. FireBall and Zap map to spellPrefabs 1
		// and 3.
		Assert.Null(pc.activeSlot.prefabSpell);
		Assert.Same(s.spellPrefabs[1], pc.activeSlot2.prefabSpell);
		Assert.Same(s.spellPrefabs[3], pc.activeSlot3.prefabSpell);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void FullXpBarLevelsUpAndCarriesTheSurplus() {
		BattleScene s = Quiet();
		PCManager pc = s.player;
		pc.health = 40;
		pc.mana = 10;
		// AddXP saves the new total (60) at once, but the level-up waits for the next frame.
		pc.AddXP(60);
		Assert.Equal(60, PlayerPrefs.GetInt("stats_currentXP"));
		Host.Step(F);
		// 60 XP against 50 needed gives level 2 with 10 carried over and 100 now needed, so the
		// bar reads 10 / 100 = 0.1. Health and mana refill to 100, and one stat point and one
		// skill point are granted.
		Assert.Equal(2, pc.Level);
		Assert.Equal(10, pc.currentXP);
		Assert.Equal(100f, pc.requiredXP);
		Assert.Equal(0.1f, s.xpBar.experienceBar.value, 4);
		Assert.Equal(new[] { 1, 1 }, new[] { pc.UnspentPoints, pc.UnspentSkill });
		Assert.Equal(new[] { 1, 1, 1, 2, 10 }, new[] { PlayerPrefs.GetInt("statsPointsAvailable"), PlayerPrefs.GetInt("skillsPointsAvailable"),
			PlayerPrefs.GetInt("totalSkillPoints"), PlayerPrefs.GetInt("stat_playerLevel"), PlayerPrefs.GetInt("stats_currentXP") });
		Assert.Equal(100f, pc.health);
		Assert.Equal(100f, pc.mana);
		Assert.Contains("LevelUpFlash", s.playmakerEffect.eventsSent);
		Assert.True(pc.levelUpFX.isPlaying);
		// Only tenth levels report an achievement, so level 2 reports none.
		Assert.DoesNotContain(Host.Reported, kv => kv.Key.Contains("LEVEL"));
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(9, "FireUltimateUnlocked", "LEVEL_10")]
	[InlineData(19, "IceUltimateUnlocked", "LEVEL_20")]
	[InlineData(29, "LightningUltimateUnlocked", "LEVEL_30")]
	[InlineData(39, "PoisonUltimateUnlocked", "LEVEL_40")]
	public void EveryTenthLevelUnlocksAnUltimateAndFortyIsTheLast(int i_from, string s_key, string s_id) {
		// One level short of a tenth level, exactly requiredXP lifts the mage over it on the next
		// frame.
		PlayerPrefs.SetInt("stat_playerLevel", i_from);
		BattleScene s = Quiet();
		PCManager pc = s.player;
		pc.AddXP((int)pc.requiredXP);
		Host.Step(F);
		Assert.Equal(i_from + 1, pc.Level);
		Assert.Equal(1, PlayerPrefs.GetInt(s_key));
		Assert.Contains(Host.Reported, kv => kv.Key.Contains(s_id));
		// 5000 XP over two frames raises the level by only one more, and from 39 it stops at 40.
		pc.AddXP(5000);
		Steps(2);
		Assert.Equal(i_from == 39 ? 40 : i_from + 2, pc.Level);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void StatPointsBuyPowerAndVitality() {
		PlayerPrefs.SetInt("statsPointsAvailable", 2);
		BattleScene s = Quiet();
		PCManager pc = s.player;
		// Two saved points buy one power and one vitality, and the extra calls find no point left.
		// Each point adds 1 to damageModifier or 10 to health and max health (100 + 10 = 110), and
		// both are saved.
		pc.IncreasePower();
		pc.IncreaseVitality();
		// No point left: nothing changes.
		pc.IncreasePower();
		pc.IncreaseVitality();
		Assert.Equal(1, pc.Power);
		Assert.Equal(1f, pc.damageModifier);
		Assert.Equal(1, pc.Vitality);
		Assert.Equal(110f, pc.health);
		Assert.Equal(110f, pc.MaxHealth());
		Assert.Equal(0, pc.UnspentPoints);
		Assert.Equal(new[] { 0, 1, 1 }, new[] { PlayerPrefs.GetInt("statsPointsAvailable"), PlayerPrefs.GetInt("stats_power"), PlayerPrefs.GetInt("stats_vitality") });
	}

	[Fact]
	public void GearTotalsApplyAsDeltasWithinTheCaps() {
		BattleScene s = Quiet();
		PCManager pc = s.player;
		// The arguments are gear totals, so the second call with 15 leaves damageModifier at 15,
		// not 25. Only the change from the last total is applied.
		pc.UpdatePlayerStats(10, 5, 5, 5, 5, 10, 20, 30, 5);
		pc.UpdatePlayerStats(15, 5, 5, 5, 5, 10, 20, 30, 5);
		Assert.Equal(15f, pc.damageModifier);
		// Totals past the caps stop at them.
		pc.UpdatePlayerStats(120, 130, 140, 150, 160, 70, 20, 30, 110);
		// The first five values cap at 100 and mana-cost reduction caps at 50.
		Assert.Equal(new[] { 100f, 100f, 100f, 100f, 100f, 50f, 100f, 130f, 120f }, new[] { pc.damageModifier, pc.fireModifier, pc.iceModifier,
			pc.lightningModifier, pc.poisonModifier, pc.manaCostReductionModifier, pc.slowEffectModifier, pc.MaxMana, pc.MaxHealth() });
		// Taking all gear off returns every stat to where it started.
		pc.UpdatePlayerStats(0, 0, 0, 0, 0, 0, 0, 0, 0);
		Assert.Equal(new[] { 0f, 0f, 0f, 0f, 0f, 0f, 0f, 100f, 100f }, new[] { pc.damageModifier, pc.fireModifier, pc.iceModifier,
			pc.lightningModifier, pc.poisonModifier, pc.manaCostReductionModifier, pc.slowEffectModifier, pc.MaxMana, pc.MaxHealth() });
	}

	[Fact]
	public void HitsHurtAndZeroHealthEndsTheGame() {
		BattleScene s = Quiet();
		PCManager pc = s.player;
		// In god mode a hit is accepted (true) but takes no health.
		pc.b_godMode = true;
		Assert.True(pc.OnDamage(30, Vector3.zero));
		Assert.Equal(100f, pc.health);
		pc.b_godMode = false;
		Assert.True(pc.OnDamage(55, Vector3.zero));
		Assert.True(pc.OnDamage(10, Vector3.zero));
		// 55 + 10 taken from 100 leaves 35, and the ultimate charge equals the 65 damage taken. At
		// 35 health only the first damage-fire overlay is on.
		Assert.Equal(35f, pc.health);
		Assert.Equal(65f, s.ultimateSpellManager.charge);
		Assert.True(pc.damageFire[0].active);
		Assert.False(pc.damageFire[1].active);
		pc.OnDamage(15, Vector3.zero);
		pc.OnDamage(10, Vector3.zero);
		// At 10 health the second overlay is on as well.
		Assert.True(pc.damageFire[1].active);
		Assert.True(pc.prefabFxOnHit.isPlaying || pc.prefabFxOnHitAlt.isPlaying);
		Host.Step(F);
		Assert.False(pc.damageFire[2].active);
		Assert.False(s.uiManager.rootGameOver.active);

		pc.OnDamage(15, Vector3.zero);
		// A hit past zero leaves -5 until the next frame. Then health is clamped to 0 and death is
		// handled: game over is shown, the game pauses, overlays 2–4 turn on and overlay 1 turns
		// off.
		Assert.Equal(-5f, pc.health);
		Host.Step(F);
		Assert.Equal(0f, pc.health);
		Assert.False(pc.damageFire[1].active);
		Assert.True(s.uiManager.rootGameOver.active);
		Assert.True(s.gameManager.paused);
		Assert.True(pc.damageFire[2].active && pc.damageFire[3].active && pc.damageFire[4].active);
		// A dead mage refuses further hits, and death is reported exactly once.
		Assert.False(pc.OnDamage(5, Vector3.zero));
		Assert.Single(Host.Reported, kv => kv.Key.Contains("DIED"));
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(1, 5f)]
	[InlineData(12, 6f)]
	[InlineData(30, 10f)]
	public void ManaRegeneratesAfterTheDelayAtTheLevelRate(int i_level, float f_rate) {
		// The regen rate depends on level: 5 per second at level 1, 6 at 12 and 10 at 30.
		PlayerPrefs.SetInt("stat_playerLevel", i_level);
		BattleScene s = Quiet();
		PCManager pc = s.player;
		Steps(30);
		// This cast costs 5 mana (100 to 95).
		pc.FireWeapon(Vector3.zero);
		Assert.Equal(95f, pc.mana);
		// Regen waits after a cast: no mana returns within 27 frames, and it is running by frame
		// 33.
		Steps(27);
		Assert.Equal(95f, pc.mana);
		Steps(6);
		float f_mana = pc.mana;
		Host.Step(F);
		// One more frame adds rate × 1/30, for example 5 / 30 ≈ 0.167 at level 1. The panel shows
		// the truncated mana over 100.
		Assert.Equal(f_mana + f_rate * F, pc.mana, 3);
		Assert.Equal(((int)pc.mana).ToString() + "/100", s.manaPanel.ManaAmount.text);
	}

	[Fact]
	public void LowManaWarnsAndRefillsFlash() {
		BattleScene s = Quiet();
		PCManager pc = s.player;
		// With 2 mana the cast fails, and the next frame replaces the amount with a warning in the
		// tween's "to" colour.
		pc.mana = 2;
		pc.FireWeapon(Vector3.zero);
		Host.Step(F);
		Assert.Equal("NOT ENOUGH MANA", s.manaPanel.ManaAmount.text);
		Assert.True(s.manaPanel.color.value == s.manaPanel.color.to);
		// After the first quarter of the timer the amount shows again, still in the warning colour.
		Steps(20);
		Assert.Equal("2/100", s.manaPanel.ManaAmount.text);
		Assert.True(s.manaPanel.color.value == s.manaPanel.color.to);
		// Eighty frames after the failed cast the colour is back to "from".
		Steps(60);
		Assert.True(s.manaPanel.color.value == s.manaPanel.color.from);

		pc.health = 10;
		// ResetLife and ResetMana refill to 100, and each sends its flash event.
		pc.ResetLife();
		pc.ResetMana();
		Assert.Equal(100f, pc.health);
		Assert.Equal(100f, pc.mana);
		// ResetMana leaves mana above 100 as it is but still sends a flash, which is the second
		// ManaFlash.
		pc.mana = 150;
		pc.ResetMana();
		Assert.Equal(150f, pc.mana);
		Assert.Equal(new[] { "LifeFlash", "ManaFlash", "ManaFlash" }, s.playmakerEffect.eventsSent.ToArray());
		Assert.Empty(Host.Errors);
	}
}

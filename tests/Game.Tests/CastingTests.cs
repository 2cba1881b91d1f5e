/*
 * Tests spell casting in a built battle scene. Each test drives the pointer and mouse button
 * through Host, steps frames, then reads mana, cooldown flags, spawned projectile clones, goblin
 * health and saved PlayerPrefs. Battle builds one wave of two goblins. Press taps at a world
 * point, and StepUntilHit advances until a goblin's health moves. Prefab and player fields are set
 * before the frames that read them. Mana moves from 100 by whole casts and charges, so each
 * expected figure can be traced as a sum of costs.
 */
using UnityEngine;
using Xunit;

/// <summary>Casting in the battle scene: tap and hold spells, slots, a spell's flight and hit, its residual area.</summary>
public class CastingTests : GameTest {
	/// <summary>
	/// Using PlayerTests' frame length keeps step counts comparable between the two classes.
	/// </summary>
	const float F = PlayerTests.F;

	// One wave of two goblins with the given health, walked in for a second.
	static BattleScene Battle(float f_goblinHealth) {
		// A fixed seed makes the goblins' random rolls repeat between runs.
		UnityEngine.Random.seed = 3;
		BattleScene s = BattleScene.Build(sc => new[] { BattleScene.MakeWave(1, 1, sc.goblinPrefab, sc.goblinPrefab) });
		// Health is set on the prefab before the walking steps, so the goblins carry it; Battle(1)
		// makes a single hit kill.
		s.goblinPrefab.GetComponent<NpcStats>().health = f_goblinHealth;
		PlayerTests.Steps(30);
		return s;
	}

	/// <summary>
	/// The button is held for one frame and released for one, so every Press costs two steps and
	/// ends with the button up.
	/// </summary>
	static void Press(BattleScene s, Vector3 v_world) {
		Host.SetPointer(s.camera.WorldToScreenPoint(v_world));
		Host.SetMouseButton(true);
		Host.Step(F);
		Host.SetMouseButton(false);
		Host.Step(F);
	}

	/// <summary>
	/// The first Enemy-tagged object is the goblin every test aims at.
	/// </summary>
	static NpcStats Goblin() {
		return GameObject.FindGameObjectsWithTag("Enemy")[0].GetComponent<NpcStats>();
	}

	// Steps until the goblin's health changes (a hit), at most two seconds.
	static void StepUntilHit(NpcStats npc) {
		// The loop ends on the first frame that health differs; a miss just returns after 60 steps
		// and leaves the caller's assertions to fail.
		float f_health = npc.health;
		for (int i = 0; i < 60 && npc.health == f_health; i++) {
			Host.Step(F);
		}
	}

	[Fact]
	public void PointerPressCastsTheTapSpellAtItsSavedRank() {
		// Rank 3 is saved before the scene is built, so the primary FireSlash casts at that rank:
		// it costs 7 mana (100 to 93) and rolls damage between 13 and 19.
		PlayerPrefs.SetInt("FireSlashLevel", 3);
		BattleScene s = PlayerTests.Quiet();
		PCManager pc = s.player;
		Press(s, new Vector3(0, 0, 5));
		PlayerProjectile p = GameObject.Find("FireSlash(Clone)").GetComponent<PlayerProjectile>();
		Assert.InRange(p.damage, 13, 19);
		Assert.InRange(p.elementalDamage, 3f, 6f);
		Assert.Equal(93f, pc.mana);
		Assert.True(s.primarySpell.IsOnCooldown);
		// Still cooling down: no cast, no cost.
		Press(s, new Vector3(0, 0, 5));
		Assert.Equal(93f, pc.mana);
		// Fourteen more steps end the cooldown; the cast toward the other side costs another 7,
		// taking mana from 93 to 86.
		PlayerTests.Steps(14);
		Assert.False(s.primarySpell.IsOnCooldown);
		Press(s, new Vector3(0, 0, -5));
		Assert.Equal(86f, pc.mana);
		// Too little mana: nothing fires and nothing is spent.
		PlayerTests.Steps(20);
		// 3 mana is below the 7 the spell costs.
		pc.mana = 3;
		Press(s, new Vector3(0, 0, 5));
		Assert.Equal(3f, pc.mana);
		Assert.False(s.primarySpell.IsOnCooldown);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ModifiersCutCostAndCooldownAndGodModeCastsFree() {
		BattleScene s = PlayerTests.Quiet();
		PCManager pc = s.player;
		// A 50 reduction halves the cost, so mana ends at 97.5, and with 0.5 on cooldown seven
		// steps are enough to clear it.
		pc.manaCostReductionModifier = 50;
		pc.cooldownModifier = 0.5f;
		Press(s, new Vector3(0, 0, 5));
		Assert.Equal(97.5f, pc.mana);
		PlayerTests.Steps(7);
		Assert.False(s.primarySpell.IsOnCooldown);
		// In god mode the cast still starts the cooldown, but mana stays at 97.5.
		pc.b_godMode = true;
		Press(s, new Vector3(0, 0, 5));
		Assert.Equal(97.5f, pc.mana);
		Assert.True(s.primarySpell.IsOnCooldown);
	}

	[Fact]
	public void HoldSpellChargesWhileHeldAndHitsHarderOnRelease() {
		BattleScene s = Battle(200);
		// Index 1 is FireBall, as the slot test confirms. It becomes a Hold spell charging every
		// 0.2 with at most 3 charges, and is placed in the first slot.
		PlayerProjectile prefab = s.spellPrefabs[1].GetComponent<PlayerProjectile>();
		prefab.spellType = PlayerProjectile.SpellFireType.Hold;
		prefab.chargeInterval = 0.2f;
		prefab.maxChargeIntervals = 3;
		PCManager pc = s.player;
		// No recharge, so mana moves only by charge and cast costs.
		pc.manaRechargeAmount = 0;
		s.magicManager.AssignSpellToSlot(0, "FireBall");
		NpcStats npc = Goblin();
		Host.SetPointer(s.camera.WorldToScreenPoint(npc.transform.position));
		Host.SetMouseButton(true);
		PlayerTests.Steps(30);
		// Nothing spawns while the button is held; thirty steps span more than three 0.2
		// intervals, so the charge reaches its cap.
		Assert.Null(GameObject.Find("FireBall(Clone)"));
		// Three charges at 2.5 each; intervals past the cap cost nothing.
		Assert.Equal(92.5f, pc.mana);
		// The pointer is aimed again because the goblin kept walking; the release spends 10 more
		// (92.5 to 82.5) and fires the ball.
		Host.SetPointer(s.camera.WorldToScreenPoint(npc.transform.position));
		Host.SetMouseButton(false);
		Host.Step(F);
		PlayerProjectile p = GameObject.Find("FireBall(Clone)").GetComponent<PlayerProjectile>();
		Assert.Equal(82.5f, pc.mana);
		float f_health = npc.health;
		StepUntilHit(npc);
		// At full charge the base damage is scaled by 1.3, while elemental damage is added
		// unscaled.
		Assert.Equal(p.damage * 1.3f + p.elementalDamage, f_health - npc.health, 3);

		// Running dry while charging ends the charge at zero mana, with the warning.
		PlayerTests.Steps(40);
		// 3 mana cannot pay two charges of 2.5, so the charge stops with mana at exactly 0 and the
		// panel shows the warning.
		pc.mana = 3;
		Host.SetMouseButton(true);
		PlayerTests.Steps(30);
		Assert.Equal(0f, pc.mana);
		Assert.Equal("NOT ENOUGH MANA", s.manaPanel.ManaAmount.text);
		Host.SetMouseButton(false);
		Host.Step(F);
		// That charge is spent: with the slot then emptied, a later press and release do nothing.
		pc.UpdateSpellSlot(0, -2);
		Press(s, Vector3.zero);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SlotsHoldEachSpellOnceAndRejectUnknownNames() {
		// Slot indices start at 0, but the saved keys are spellSlot2 and spellSlot3 for indices 1
		// and 2; a filled slot shows Icon_ followed by the spell name.
		BattleScene s = PlayerTests.Quiet();
		MagicManager mm = s.magicManager;
		PCManager pc = s.player;
		GameObject[] a_spells = s.spellPrefabs;
		mm.AssignSpellToSlot(1, "FireBall");
		Assert.Same(a_spells[1], pc.activeSlot2.prefabSpell);
		Assert.Equal("Icon_FireBall", s.secondarySpell.GetComponent<UISprite>().spriteName);
		Assert.Equal("FireBall", PlayerPrefs.GetString("spellSlot2"));
		// Moving it to the third slot empties the second.
		mm.AssignSpellToSlot(2, "FireBall");
		Assert.Null(pc.activeSlot2.prefabSpell);
		// An emptied slot shows Extra_SpellSlot_Background and saves an empty string.
		Assert.Equal("Extra_SpellSlot_Background", s.secondarySpell.GetComponent<UISprite>().spriteName);
		Assert.Equal("", PlayerPrefs.GetString("spellSlot2"));
		Assert.Same(a_spells[1], pc.activeSlot3.prefabSpell);
		Assert.Equal("Icon_FireBall", s.tertiarySpell.GetComponent<UISprite>().spriteName);
		// The first spell of the list goes to the third slot as well.
		mm.AssignSpellToSlot(2, "FireSlash");
		Assert.Same(a_spells[0], pc.activeSlot3.prefabSpell);
		// Moving FireSlash to the third slot takes it out of the first.
		Assert.Null(pc.activeSlot.prefabSpell);
		Assert.Equal("FireSlash", PlayerPrefs.GetString("spellSlot3"));
		// Clearing the second or third slot leaves the others.
		mm.AssignSpellToSlot(0, "Zap");
		mm.AssignSpellToSlot(1, "ColdSnap");
		pc.UpdateSpellSlot(1, -2);
		pc.UpdateSpellSlot(2, -2);
		Assert.Null(pc.activeSlot2.prefabSpell);
		Assert.Null(pc.activeSlot3.prefabSpell);
		Assert.Same(a_spells[3], pc.activeSlot.prefabSpell);
		// An empty name logs nothing; an unknown name logs exactly one error and leaves the slot
		// holding Zap.
		mm.AssignSpellToSlot(0, "");
		Assert.Empty(Host.Errors);
		mm.AssignSpellToSlot(0, "Nope");
		Assert.Same(a_spells[3], pc.activeSlot.prefabSpell);
		Assert.Single(Host.Errors);
	}

	[Fact]
	public void SelectingAnEmptySlotFallsBack() {
		BattleScene s = PlayerTests.Quiet();
		MagicManager mm = s.magicManager;
		PCManager pc = s.player;
		// Slots 1 and 2 are empty here, so the selection stays at 0 and that slot's frame stays
		// shown.
		mm.SelectSpellSlot(1);
		Assert.Equal(0, pc.selectedSpellSlot);
		mm.SelectSpellSlot(2);
		Assert.Equal(0, pc.selectedSpellSlot);
		Assert.True(s.primarySpell.selectedFrame.active);
		mm.AssignSpellToSlot(2, "Zap");
		mm.SelectSpellSlot(2);
		Assert.Equal(2, pc.selectedSpellSlot);
		// After ResetSpell empties the first slot, selecting it moves the selection to index 1,
		// and the highlight frame follows.
		mm.ResetSpell(0);
		Assert.Equal("Extra_SpellSlot_Background", s.primarySpell.GetComponent<UISprite>().spriteName);
		mm.SelectSpellSlot(0);
		Assert.Equal(1, pc.selectedSpellSlot);
		Assert.True(s.secondarySpell.selectedFrame.active);
		Assert.False(s.primarySpell.selectedFrame.active);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SecondAndThirdSlotsFireOnTheirOwnBars() {
		// Levels are saved before the build: FireBall at 1 costs 10 (100 to 90) and Zap at 2 costs
		// 6 (90 to 84).
		PlayerPrefs.SetInt("FireBallLevel", 1);
		PlayerPrefs.SetInt("ZapLevel", 2);
		BattleScene s = PlayerTests.Quiet();
		MagicManager mm = s.magicManager;
		PCManager pc = s.player;
		mm.AssignSpellToSlot(1, "FireBall");
		mm.AssignSpellToSlot(2, "Zap");
		// With slot 1 selected the press fires FireBall, and only the secondary bar starts
		// cooling.
		mm.SelectSpellSlot(1);
		Press(s, new Vector3(0, 0, 5));
		Assert.NotNull(GameObject.Find("FireBall(Clone)"));
		Assert.Equal(90f, pc.mana);
		Assert.True(s.secondarySpell.IsOnCooldown);
		Assert.False(s.primarySpell.IsOnCooldown);
		// A slot cooling down keeps its spell.
		mm.AssignSpellToSlot(1, "ColdSnap");
		Assert.Same(s.spellPrefabs[1], pc.activeSlot2.prefabSpell);
		mm.SelectSpellSlot(2);
		Press(s, new Vector3(0, 0, -5));
		Assert.NotNull(GameObject.Find("Zap(Clone)"));
		Assert.Equal(84f, pc.mana);
		Assert.True(s.tertiarySpell.IsOnCooldown);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SpellAcceleratesToItsCapAndExplodesAtTargetOrFieldEdge() {
		BattleScene s = PlayerTests.Quiet();
		PCManager pc = s.player;
		// FireWeapon aims at a world point without the pointer; each step's speed is the x moved
		// during that step divided by F.
		pc.FireWeapon(new Vector3(6, 0, 0));
		Transform tr = GameObject.Find("FireSlash(Clone)").transform;
		float f_x = tr.position.x;
		float[] a_speed = new float[20];
		for (int i = 0; i < a_speed.Length; i++) {
			Host.Step(F);
			a_speed[i] = (tr.position.x - f_x) / F;
			f_x = tr.position.x;
		}
		// Speed starts at 12.8, rises, and is 24 by the twentieth step; fifteen more steps stop
		// the spell at exactly x = 6, where it deactivates without overshooting.
		Assert.Equal(12.8f, a_speed[0], 2);
		Assert.True(a_speed[5] > a_speed[1]);
		Assert.Equal(24f, a_speed[19], 2);
		PlayerTests.Steps(15);
		Assert.Equal(6f, tr.position.x, 3);
		Assert.False(tr.gameObject.active);

		// After fifteen steps, a target at x = 60 is far out: the spell deactivates between x 20
		// and 21, well short of it.
		PlayerTests.Steps(15);
		pc.FireWeapon(new Vector3(60, 0, 0));
		tr = GameObject.Find("FireSlash(Clone)").transform;
		PlayerTests.Steps(75);
		Assert.False(tr.gameObject.active);
		Assert.InRange(tr.position.x, 20f, 21f);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void HitDamagesWithModifiersConditionAndSlowThenDespawns() {
		BattleScene s = Battle(200);
		PCManager pc = s.player;
		// A damageModifier of 100 doubles base damage, and a fireModifier of 0.5 adds half again
		// to elemental damage, giving damage × 2 + elemental × 1.5 below.
		pc.damageModifier = 100;
		pc.fireModifier = 0.5f;
		pc.slowEffectModifier = 100;
		s.spellPrefabs[0].GetComponent<PlayerProjectile>().slowEffect = 0.25f;
		NpcStats npc = Goblin();
		float f_speed = npc.CurrentSpeed;
		Press(s, npc.transform.position);
		PlayerProjectile p = GameObject.Find("FireSlash(Clone)").GetComponent<PlayerProjectile>();
		float f_health = npc.health;
		StepUntilHit(npc);
		Assert.Equal(p.damage * 2f + p.elementalDamage * 1.5f, f_health - npc.health, 3);
		// The slow modifier counts as a percentage: 0.25 * 2.
		Assert.Equal(f_speed * 0.5f, npc.CurrentSpeed, 3);
		// One step after the hit, the non-piercing spell is inactive.
		Host.Step(F);
		Assert.False(p.gameObject.active);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void KillsAreCountedAndPiercingSpellsCountMultikills() {
		BattleScene s = Battle(1);
		// Index 2 is ColdSnap, made piercing; it is aimed half a unit to the goblin's left.
		s.spellPrefabs[2].GetComponent<PlayerProjectile>().piercing = true;
		s.magicManager.AssignSpellToSlot(0, "ColdSnap");
		NpcStats npc = Goblin();
		Press(s, npc.transform.position + new Vector3(-0.5f, 0, 0));
		PlayerProjectile p = GameObject.Find("ColdSnap(Clone)").GetComponent<PlayerProjectile>();
		StepUntilHit(npc);
		Assert.False(npc.isAlive);
		// The kill is counted both in SpellStatTracker and in the saved stat_ColdSnapKills.
		Assert.Equal(1, SpellStatTracker.coldSnapKills);
		Assert.Equal(1, PlayerPrefs.GetInt("stat_ColdSnapKills"));
		// A piercing spell flies on and reports its kills when it despawns.
		Host.Step(F);
		Assert.True(p.gameObject.active);
		PlayerTests.Steps(30);
		Assert.False(p.gameObject.active);
		Assert.Equal(1, PlayerPrefs.GetInt("stat_ColdSnapMultikills"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ConstantBeamTicksAndLeechesUpToTheMaxima() {
		BattleScene s = Battle(500);
		PlayerProjectile prefab = s.spellPrefabs[0].GetComponent<PlayerProjectile>();
		prefab.piercing = true;
		prefab.constant = true;
		prefab.lifeLeech = true;
		prefab.manaLeech = true;
		prefab.slowEffect = 0.25f;
		// A 3 by 3 footprint keeps the constant beam touching the goblin from one frame to the
		// next.
		prefab.GetComponent<BoxCollider>().size = new Vector3(3, 1, 3);
		PCManager pc = s.player;
		pc.manaRechargeAmount = 0;
		pc.slowEffectModifier = 100;
		NpcStats npc = Goblin();
		float f_speed = npc.CurrentSpeed;
		Press(s, npc.transform.position + new Vector3(-0.5f, 0, 0));
		PlayerProjectile p = GameObject.Find("FireSlash(Clone)").GetComponent<PlayerProjectile>();
		// Health and mana are set just under 100, so the 0.25 life and 0.5 mana leeched would
		// overshoot, showing the cap at 100.
		pc.health = 99.9f;
		pc.mana = 99.8f;
		float f_health = npc.health;
		// The first contact hits, the next frame ticks and leeches (0.25 life, 0.5 mana), capped.
		StepUntilHit(npc);
		Host.Step(F);
		// The loss is twice the elemental damage, one for the contact and one for the tick; base
		// damage adds nothing on this path.
		Assert.Equal(2 * p.elementalDamage, f_health - npc.health, 3);
		// The slow modifier counts as a percentage on this path too: 0.25 * 2.
		Assert.Equal(f_speed * 0.5f, npc.CurrentSpeed, 3);
		Assert.Equal(100f, pc.health);
		Assert.Equal(100f, pc.mana);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(0.5f, ConditionSprite.Conditions.Slow)]
	[InlineData(0f, ConditionSprite.Conditions.Burn)]
	public void ResidualAreaTicksOnEnemiesInsideUntilItExpires(float f_slow, ConditionSprite.Conditions condition) {
		// With slow 0.5 the goblin is expected to show Slow at half speed; with slow 0 it shows
		// Burn at full speed.
		BattleScene s = Battle(500);
		PlayerProjectile prefab = s.spellPrefabs[1].GetComponent<PlayerProjectile>();
		prefab.spellName = "LavaBeam";
		// An empty object made into a prefab serves as the explosion; the residual area appears as
		// Blast(Clone) carrying a ResidualDamageEffect.
		GameObject go_blast = new GameObject("Blast");
		Host.MakePrefab(go_blast);
		prefab.prefabExplosion = go_blast;
		prefab.tickBetweenDamage = 0.2f;
		prefab.aoeDuration = 4f;
		prefab.areaOfEffectSize = 3f;
		prefab.speedDecreaseWalkingInAoe = f_slow;
		s.magicManager.AssignSpellToSlot(0, "LavaBeam");
		NpcStats npc = Goblin();
		float f_speed = npc.CurrentSpeed;
		Press(s, npc.transform.position);
		StepUntilHit(npc);
		ResidualDamageEffect area = GameObject.Find("Blast(Clone)").GetComponent<ResidualDamageEffect>();
		// Each tick deals 5, and the size of 3 is stored squared as 9 for distance checks.
		Assert.Equal(5f, area.damage);
		Assert.Equal(9f, area.aoeSquared);
		float f_health = npc.health;
		// An enemy-tagged object without stats inside is left alone.
		GameObject go_crate = new GameObject("Crate");
		go_crate.tag = "Enemy";
		go_crate.transform.position = area.transform.position;
		// Ten steps give exactly one 5-point tick on the goblin, and the stat-less crate logs no
		// error.
		PlayerTests.Steps(10);
		Object.DestroyImmediate(go_crate);
		Assert.Equal(f_health - 5f, npc.health, 3);
		Assert.Equal(condition, npc.condition.currentCondition);
		Assert.Equal(f_speed * (1f - f_slow), npc.CurrentSpeed, 3);
		// Once the goblin walks out it is let go; when time runs out the area despawns.
		Transform tr_area = area.transform;
		// Steps while the goblin is within squared distance 9 (radius 3), for at most 150 steps.
		for (int i = 0; i < 150 && VectorExtensions.SquaredDistance(tr_area.position, npc.transform.position) <= 9f; i++) {
			Host.Step(F);
		}
		// Seven more steps let the area release the goblin, restoring its speed and clearing its
		// condition.
		PlayerTests.Steps(7);
		Assert.Equal(f_speed, npc.CurrentSpeed, 3);
		Assert.Equal(ConditionSprite.Conditions.None, npc.condition.currentCondition);
		// After 150 more steps, past the 4-second duration, the area is inactive and its effect
		// component is removed.
		PlayerTests.Steps(150);
		Assert.False(tr_area.gameObject.active);
		Assert.Null(tr_area.GetComponent<ResidualDamageEffect>());
		Assert.Empty(Host.Errors);
	}
}

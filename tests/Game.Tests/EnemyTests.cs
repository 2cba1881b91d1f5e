/*
 * Exercises enemies in a built battle scene. Each test builds its waves with Build or
 * BuildStanding, advances the clock with Run or Host.Step, and then checks positions, speeds,
 * health, floating texts, PlayerPrefs counters and reported achievements. Waits are bounded loops
 * that step in small increments until an event or state appears, so a stall fails an assertion
 * instead of hanging. Small static helpers find a living enemy by name, test collider overlap on
 * the ground plane and gather the floating labels. Each test ends by asserting that the host
 * logged no errors.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Enemies in the battle scene: walking, attacks, damage, conditions and what a kill gives.</summary>
public class EnemyTests : BattleTest {

	/// <summary>
	/// Returns the first living enemy whose npcName matches. List.Find gives null when none does,
	/// so a misspelt name fails later with a NullReferenceException.
	/// </summary>
	static NpcStats Find(string s_name) {
		return Alive().Find(n => n.npcName == s_name);
	}

	/// <summary>
	/// Overlap is tested on X and Z only, so height is ignored. The comparisons are inclusive, so
	/// edges that merely meet count as touching: a box spanning 0..2 and one spanning 2..4 on X
	/// pass. Both components need a collider.
	/// </summary>
	static bool Touch(Component a, Component b) {
		Bounds x = a.collider.bounds, y = b.collider.bounds;
		return x.min.x <= y.max.x && y.min.x <= x.max.x && x.min.z <= y.max.z && y.min.z <= x.max.z;
	}

	/// <summary>
	/// Gathers the label text of every object FindGameObjectsWithTag returns for "Text". Tests that
	/// tag the floating text prefab find its spawned copies here, and tests that read index 0 and 1
	/// rely on the order that call returns.
	/// </summary>
	static List<string> Texts() {
		List<string> l = new List<string>();
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("Text")) {
			l.Add(go.GetComponent<UILabel>().text);
		}
		return l;
	}

	[Fact]
	public void EnemiesWalkTheirPathAndStopAtThePlayerOrTheFireZone() {
		Build(sc => new WaveManager.Wave[] { BattleScene.MakeWave(1, 2, sc.goblinPrefab, sc.impPrefab) });
		// A tenth of a second lets the wave spawn both enemies before Find looks them up.
		Run(0.1f);
		NpcStats goblin = Find("Goblin"), imp = Find("Imp");
		tk2dSpriteAnimator anim = goblin.transform.FindChild("sprite").GetComponent<tk2dSpriteAnimator>();
		Assert.Equal("Run", anim.clipName);
		Vector3 v_start = goblin.transform.position;
		Assert.True(s.spawnZone.bounds.Contains(v_start));
		Assert.True(s.spawnZone.bounds.Contains(imp.transform.position));

		// Speed 2 or 3 along a path of about 28 units.
		Run(1f);
		// The distance is straight-line from the start point, so a bend in the path shortens it;
		// the range admits either of the two speeds.
		Assert.InRange(Vector3.Distance(v_start, goblin.transform.position), 1.5f, 3.2f);
		// While paused, neither the position nor the sprite animation may advance.
		s.gameManager.paused = true;
		Vector3 v_paused = goblin.transform.position;
		Run(1f);
		Assert.Equal(v_paused, goblin.transform.position);
		Assert.True(anim.Paused);
		s.gameManager.paused = false;
		// One 0.05 s step after unpausing is enough for the animator to resume.
		Host.Step(0.05f);
		Assert.False(anim.Paused);

		// At speed 2, the 28 units take about 14 s, so 20 s in 0.1 s steps lets both enemies reach
		// their stopping points.
		Run(20f, 0.1f);
		Assert.Equal(0f, goblin.CurrentSpeed);
		Assert.True(Touch(goblin, s.player));
		Assert.InRange(goblin.transform.position.z, -8.6f, 8.6f);
		// The imp is the ranged enemy, so it halts on reaching the fire zone and never reaches the
		// player.
		Assert.Equal(0f, imp.CurrentSpeed);
		Assert.True(Touch(imp, s.fireZone.transform));
		Assert.False(Touch(imp, s.player));
		Vector3 v_end = goblin.transform.position;
		// Once stopped, an enemy must not drift during a further second.
		Run(1f);
		Assert.Equal(v_end, goblin.transform.position);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SlowsNeitherStackNorRestartAStoppedEnemy() {
		Build(sc => new WaveManager.Wave[] { BattleScene.MakeWave(1, 2, sc.goblinPrefab, sc.wolfPrefab) });
		Run(0.1f);
		NpcStats goblin = Find("Goblin"), wolf = Find("Wolf");
		// The base speed is read after the spawn, before any slow.
		float f_speed = goblin.CurrentSpeed;
		// The second argument is the fraction removed: 0.5 halves the speed, and 1 (used below)
		// brings it to zero.
		goblin.Slow(1f, 0.5f);
		Assert.Equal(f_speed * 0.5f, goblin.CurrentSpeed, 6);
		// A second, stronger slow while one is active changes nothing, so the speed stays at half
		// rather than 0.05 of the base.
		goblin.Slow(1f, 0.9f);
		Assert.Equal(f_speed * 0.5f, goblin.CurrentSpeed, 6);
		// After 1.2 s the 1 s slow has ended and the full speed is back.
		Run(1.2f);
		Assert.Equal(f_speed, goblin.CurrentSpeed, 6);
		// A full stop (a freeze) ends with the speed back.
		goblin.Slow(5f, 1f);
		Assert.Equal(0f, goblin.CurrentSpeed);
		goblin.ResetSpeed();
		Assert.Equal(f_speed, goblin.CurrentSpeed, 6);
		goblin.immunity.isSlowImmune = true;
		goblin.Slow(1f, 0.5f);
		Assert.Equal(f_speed, goblin.CurrentSpeed, 6);

		// Slowed when it reaches the player: it stays stopped when the slow ends.
		wolf.Reset(new Vector3(-10, 0, 0), s.waveManager);
		wolf.Slow(8f, 0.5f);
		for (int i = 0; i < 200 && wolf.CurrentSpeed > 0; i++) {
			Host.Step(0.05f);
		}
		// Eight more seconds make sure the slow has run out while the wolf stands at the player.
		Run(8f, 0.1f);
		Assert.True(Touch(wolf, s.player));
		Assert.Equal(0f, wolf.CurrentSpeed);
		// A slow applied to a stopped enemy must keep it at zero.
		wolf.Slow(1f, 0.5f);
		Assert.Equal(0f, wolf.CurrentSpeed);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void MeleeEnemyHitsThePlayerEachIntervalUntilItIsGone() {
		// Wave index 1 (a level started there): 10 * (1 + 0.25) rounds to 13 a hit.
		LevelLoader.crowsLevelToLoad = 1;
		// The prefab values are set before the scene wakes, so the spawned goblin uses them. The
		// wolf wave comes first, so starting at wave index 1 puts the goblin wave in play.
		Build(sc => {
			sc.goblinPrefab.GetComponent<MeleeNPC>().damageBasePoints = 10;
			sc.goblinPrefab.GetComponent<NpcStats>().damagePointAddedPerWave = 0.25f;
			return new WaveManager.Wave[] { BattleScene.MakeWave(1, 2, sc.wolfPrefab), BattleScene.MakeWave(1, 2, sc.goblinPrefab) };
		});
		Run(0.1f);
		NpcStats goblin = Find("Goblin");
		// Moving the goblin to x = -10 puts it near the player. The loop then waits for the first
		// event the player's damage sends.
		goblin.Reset(new Vector3(-10, 0, 0), s.waveManager);
		float f_health = s.player.health;
		List<string> l_events = s.playmakerEffect.eventsSent;
		for (int i = 0; i < 200 && l_events.Count == 0; i++) {
			Host.Step(0.05f);
		}
		Assert.True(Touch(goblin, s.player));
		Assert.Equal("Fight", goblin.transform.FindChild("sprite").GetComponent<tk2dSpriteAnimator>().clipName);
		Assert.Equal(f_health - 13, s.player.health);
		Assert.Equal(new[] { "DamageFlash" }, l_events);
		// The ultimate charge gains the same 13 points the player lost.
		Assert.Equal(13f, s.ultimateSpellManager.charge);
		// The attack interval is about a second: nothing more arrives within 0.9 s, and the second
		// hit lands by 1.1 s.
		Run(0.9f);
		Assert.Single(l_events);
		Run(0.2f);
		Assert.Equal(2, l_events.Count);
		Assert.Equal(f_health - 26, s.player.health);

		MeleeNPC melee = goblin.GetComponent<MeleeNPC>();
		// DestroyImmediate removes the player at once. The melee enemy must then stop attacking,
		// with no further hits and no errors.
		Object.DestroyImmediate(s.player.gameObject);
		Run(3f);
		Assert.False(melee.Attacking);
		Assert.Equal(2, l_events.Count);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void RangedEnemyFiresFromTheFireZoneAndItsBoltHurtsThePlayer() {
		AudioClip clip = Clip("ImpShot");
		GameObject fx = null;
		Build(sc => {
			RangedNPC ranged = sc.impPrefab.GetComponent<RangedNPC>();
			fx = new GameObject("ImpFlash");
			// The flash is made a prefab so that firing spawns a copy named "ImpFlash(Clone)",
			// which is found below.
			Host.MakePrefab(fx);
			// The "hand" child under the imp prefab is the point where the firing effect appears.
			GameObject go_hand = new GameObject("hand");
			go_hand.transform.parent = sc.impPrefab.transform;
			Host.MakePrefab(sc.impPrefab);
			ranged.projectileSpawnFx = fx;
			ranged.projectileSpawnFxLocation = go_hand.transform;
			ranged.soundWhenFiring = clip;
			// The boss flag and the loop clip make the imp play bossSound, which the pool check
			// below relies on.
			sc.impPrefab.GetComponent<NpcStats>().isBossNPC = true;
			sc.impPrefab.GetComponent<NpcStats>().bossSound = Clip("BossLoop");
			return new WaveManager.Wave[] { BattleScene.MakeWave(1, 2, sc.impPrefab) };
		});
		Run(0.1f);
		NpcStats imp = Find("Imp");
		// The position (1, 0, 4) is close to the fire zone. The loop steps up to 100 times (5 s)
		// until the first NPC_projectile exists.
		imp.Reset(new Vector3(1, 0, 4), s.waveManager);
		float f_health = s.player.health;
		NPC_projectile bolt = null;
		for (int i = 0; i < 100 && bolt == null; i++) {
			Host.Step(0.05f);
			bolt = (NPC_projectile)Object.FindObjectOfType(typeof(NPC_projectile));
		}
		Assert.True(Touch(imp, s.fireZone.transform));
		Assert.Equal("Fight", imp.transform.FindChild("sprite").GetComponent<tk2dSpriteAnimator>().clipName);
		Assert.True(Playing(clip));
		Assert.NotNull(GameObject.Find("ImpFlash(Clone)"));
		Vector3 v_shot = bolt.transform.position;
		Host.Step(0.1f);
		Vector3 v_flight = bolt.transform.position - v_shot;
		// A move of 0.8 units in 0.1 s means the bolt flies at 8 units per second. Its negative X
		// shows it heads toward smaller X.
		Assert.Equal(0.8f, v_flight.magnitude, 3);
		Assert.True(v_flight.x < 0);

		List<string> l_events = s.playmakerEffect.eventsSent;
		for (int i = 0; i < 100 && l_events.Count == 0; i++) {
			Host.Step(0.05f);
		}
		// Each bolt takes 5 health from the player and sends one DamageFlash.
		Assert.Equal(f_health - 5, s.player.health);
		Assert.Equal(new[] { "DamageFlash" }, l_events);
		Run(0.1f);
		// After the hit, the bolt object is deactivated rather than destroyed.
		Assert.False(bolt.gameObject.active);
		// The boss's loop went back to the pool at the fire zone; the boss no longer plays that source.
		Assert.DoesNotContain(Pool(), go => !go.active && go.GetComponent<AudioSource>().isPlaying);
		// The next bolt follows fireInterval (2 s) after the first.
		Run(2.2f);
		Assert.Equal(2, l_events.Count);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PooledBoltTakesTheDamageOfTheWaveThatFiresIt() {
		Build(sc => {
			// The per-wave bonus is 0.3 on a bolt base of 7. In the first wave (index 0) nothing
			// is added: (int)(7 * 1 + 0.5) = 7.
			sc.impPrefab.GetComponent<NpcStats>().damagePointAddedPerWave = 0.3f;
			sc.npcProjectilePrefab.GetComponent<NPC_projectile>().damageBasePoints = 7;
			return new WaveManager.Wave[] { BattleScene.MakeWave(1, 2, sc.impPrefab), BattleScene.MakeWave(1, 2, sc.impPrefab) };
		});
		List<string> l_events = s.playmakerEffect.eventsSent;
		int[] a_loss = new int[2];
		for (int i_wave = 0; i_wave < 2; i_wave++) {
			Run(0.1f);
			NpcStats imp = Find("Imp");
			imp.Reset(new Vector3(1, 0, 4), s.waveManager);
			float f_health = s.player.health;
			// The event count equals the wave index until this wave's first hit lands, so the loop
			// ends on exactly one new hit.
			for (int i = 0; i < 200 && l_events.Count == i_wave; i++) {
				Host.Step(0.05f);
			}
			a_loss[i_wave] = (int)(f_health - s.player.health);
			// The 1000 damage kills the imp so that its wave ends. Then 2.5 s lets the next wave
			// spawn before the loop repeats.
			imp.OnDamage(1000, imp.transform.position);
			Run(2.5f);
		}
		// Wave 2: (int)(7 * 1.3 + 0.5), from the bolt wave 1 put back.
		Assert.Equal(new[] { 7, 9 }, a_loss);
		Assert.Empty(Host.Errors);
	}

	/// <summary>Taps on npc until a spell has hit it (its health changed) or it died.</summary>
	void CastAt(NpcStats npc) {
		// The health is recorded before the tap, so any change shows that the spell landed. The
		// loop is capped at 150 frames (5 s at 30 fps) and also ends early on death.
		float f_health = npc.health;
		Tap(npc.transform.position);
		for (int i = 0; i < 150 && npc.health == f_health && npc.isAlive; i++) {
			Host.Step(1f / 30f);
		}
		Assert.NotEqual(f_health, npc.health);
	}

	[Fact]
	public void SpellHitDamagesShowsTextFillsTheBarAndChargesTheUltimate() {
		// Both labels are attached before the hit so their update can be observed.
		BuildStanding(0, sc => sc.goblinPrefab);
		s.floatingTextManager.textPrefab.tag = "Text";
		NpcStats goblin = Find("Goblin");
		goblin.healthbar = new GameObject("Bar").AddComponent<UISlider>();
		goblin.healthAmount = new GameObject("Amount").AddComponent<UILabel>();
		CastAt(goblin);
		// FireSlash, rank 1: 8-12 damage and 2-4 fire.
		float f_loss = 27.5f - goblin.health;
		List<string> l_texts = Texts();
		Assert.Equal(2, l_texts.Count);
		int i_damage = int.Parse(l_texts[0]);
		Assert.InRange(i_damage, 8, 12);
		// The elemental label starts with five characters (newline, space, newline, space, plus),
		// so Substring(5) leaves the number. For example, "\n \n +3" gives 3.
		Assert.StartsWith("\n \n +", l_texts[1]);
		// The health lost is the base damage plus the elemental damage. The ultimate charge gains
		// that same amount.
		Assert.Equal(f_loss, i_damage + int.Parse(l_texts[1].Substring(5)));
		Assert.Equal(f_loss, s.ultimateSpellManager.charge);
		Assert.Equal(goblin.health / 27.5f, goblin.healthbar.value, 5);
		// The amount label updates one frame later and shows the health rounded to nearest: 15.6
		// becomes "16".
		Host.Step(0.05f);
		Assert.Equal(((int)(goblin.health + 0.5f)).ToString(), goblin.healthAmount.text);
		// The texts go after their lifetime; with text off no more come.
		Run(1.1f);
		Assert.Empty(Texts());
		s.floatingTextManager.useText = false;
		// With useText false, even an elemental hit creates no label.
		goblin.OnDamage(1, Vector3.zero, PlayerProjectile.SpellElement.Fire, 1, true);
		Assert.Empty(Texts());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ASpellThatDoesNotPierceHitsOneOfTwoEnemiesOnOneSpot() {
		BuildStanding(0, sc => sc.goblinPrefab, sc => sc.goblinPrefab);
		List<NpcStats> l = Alive();
		// Both goblins stand at x = 6, so a single tap targets the one spot they share.
		foreach (NpcStats npc in l) npc.Reset(new Vector3(6, 0, 0), s.waveManager);
		Tap(l[0].transform.position);
		Run(1f, 1f / 30f);
		// Only one goblin drops below its full 27.5, so the spell stopped at its first target.
		Assert.Single(l, npc => npc.health < 27.5f);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData("", PlayerProjectile.SpellElement.Fire, 10, 20, 30, "+20")]
	[InlineData("isFireImmune", PlayerProjectile.SpellElement.Fire, 10, 20, 10, "Resisted")]
	[InlineData("isFireImmune absorbFire", PlayerProjectile.SpellElement.Fire, 10, 20, 9, "absorbed [-1]")]
	[InlineData("isFireImmune absorbFire", PlayerProjectile.SpellElement.Fire, 0, 200, 0, "absorbed [-10]")]
	[InlineData("isFireWeak", PlayerProjectile.SpellElement.Fire, 10, 20, 40, "+30")]
	[InlineData("isFireImmune", PlayerProjectile.SpellElement.Ice, 10, 20, 30, "+20")]
	[InlineData("isIceImmune", PlayerProjectile.SpellElement.Ice, 10, 20, 10, "Resisted")]
	[InlineData("isLightningImmune absorbLightning", PlayerProjectile.SpellElement.Lightning, 10, 20, 9, "absorbed [-1]")]
	[InlineData("isPoisonWeak", PlayerProjectile.SpellElement.Poison, 10, 20, 40, "+30")]
	[InlineData("isDmgImmune", PlayerProjectile.SpellElement.Fire, 10, 20, 20, "+20")]
	public void DamageFollowsImmunityAbsorbAndWeakness(string s_flags, PlayerProjectile.SpellElement element, float f_damage, float f_elemental, float f_loss, string s_text) {
		BuildStanding(100, sc => sc.goblinPrefab);
		s.floatingTextManager.textPrefab.tag = "Text";
		NpcStats goblin = Find("Goblin");
		// RemoveEmptyEntries makes the "" row set no flag. Each name must be an exact public field
		// of NpcStats.Immunity, since GetField returns null for any other name and SetValue then
		// throws.
		foreach (string s_flag in s_flags.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries)) {
			typeof(NpcStats.Immunity).GetField(s_flag).SetValue(goblin.immunity, true);
		}
		// Traced rows: a weak goblin takes 10 plus a raised elemental of 30, which is 40. One
		// immune to all damage loses only the 20 elemental. An absorbing one loses the base damage
		// minus the absorbed amount, 10 - 1 = 9.
		goblin.OnDamage(f_damage, Vector3.zero, element, f_elemental, true);
		// Each row expects the health to drop by the same loss that the ultimate charge gains, to
		// three decimals.
		Assert.Equal(110f - f_loss, goblin.health, 3);
		Assert.Equal(f_loss, s.ultimateSpellManager.charge, 3);
		// Index 1 is the elemental label, whose ending carries the bonus, "Resisted" or the
		// absorbed amount.
		Assert.EndsWith(s_text, Texts()[1]);
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// Creates an empty child ParticleSystem, so a ConditionSprite effect can be checked with
	/// isPlaying.
	/// </summary>
	ParticleSystem Fx(NpcStats npc, string s_name) {
		GameObject go = new GameObject(s_name);
		go.transform.parent = npc.transform;
		return go.AddComponent<ParticleSystem>();
	}

	[Fact]
	public void BurnAndPoisonTickEachSecondWhileUnpausedAndFreezeStops() {
		// These keys are set before the build so the scene starts with FireBall in the first slot.
		PlayerPrefs.SetString("spellSlot1", "FireBall");
		PlayerPrefs.SetInt("firstLoad", 0);
		BuildStanding(100, sc => sc.goblinPrefab, sc => sc.wolfPrefab);
		NpcStats goblin = Find("Goblin"), wolf = Find("Wolf");
		ConditionSprite cs = goblin.condition;
		cs.burningEffect = Fx(goblin, "Burning");
		cs.poisonEffect = Fx(goblin, "Poison");
		// A FireBall hit sets a 3 s burn: a point of fire each second.
		CastAt(goblin);
		Assert.Equal(ConditionSprite.Conditions.Burn, cs.currentCondition);
		Assert.True(cs.burningEffect.isPlaying);
		float f_health = goblin.health;
		// Just over a second of burning costs one point.
		Run(1.1f, 0.1f);
		Assert.Equal(f_health - 1, goblin.health, 3);
		// Five paused seconds cost nothing.
		s.gameManager.paused = true;
		Run(5f, 0.1f);
		Assert.Equal(f_health - 1, goblin.health, 3);
		s.gameManager.paused = false;
		// Three more unpaused seconds bring the total to two points and end the burn, which clears
		// the condition and stops its effect.
		Run(3f, 0.1f);
		Assert.Equal(f_health - 2, goblin.health, 3);
		Assert.Equal(ConditionSprite.Conditions.None, cs.currentCondition);
		Assert.False(cs.burningEffect.isPlaying);

		// Immune to poison: no effect, no harm.
		goblin.immunity.isPoisonImmune = true;
		// The poison condition is set directly, bypassing any spell. Immunity keeps its effect
		// from starting and the health unchanged.
		cs.SetCondition(ConditionSprite.Conditions.Poison, 3);
		Assert.False(cs.poisonEffect.isPlaying);
		Run(3.2f, 0.1f);
		Assert.Equal(f_health - 2, goblin.health, 3);

		// A freeze stops a walker for its time; one immune to slows keeps walking.
		wolf.Reset(new Vector3(10, 0, 0), s.waveManager);
		float f_speed = wolf.CurrentSpeed;
		wolf.condition.frozenEffect = Fx(wolf, "Frozen");
		wolf.condition.SetCondition(ConditionSprite.Conditions.Freeze, 1);
		Assert.Equal(0f, wolf.CurrentSpeed);
		Assert.True(wolf.condition.frozenEffect.isPlaying);
		// After 1.2 s the 1 s freeze is over, the original speed is back and the frozen effect has
		// stopped.
		Run(1.2f, 0.1f);
		Assert.Equal(f_speed, wolf.CurrentSpeed);
		Assert.False(wolf.condition.frozenEffect.isPlaying);
		// Immunity to slows also covers a freeze: the speed is unchanged and no effect starts.
		wolf.immunity.isSlowImmune = true;
		wolf.condition.SetCondition(ConditionSprite.Conditions.Freeze, 1);
		Assert.Equal(f_speed, wolf.CurrentSpeed);
		Assert.False(wolf.condition.frozenEffect.isPlaying);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void KillGivesLootXpWaveProgressCountsAndLoreOnce() {
		AudioClip clip = Clip("GoblinDeath");
		GameObject go_death = null;
		// The death sound, a corpse prefab and a common rate of 1 with all other rates at 0 make
		// each kill yield a common Loot.
		BuildStanding(1, sc => {
			NpcStats npc = sc.goblinPrefab.GetComponent<NpcStats>();
			npc.deathSound = clip;
			npc.deathPrefab = go_death = new GameObject("GoblinCorpse");
			Host.MakePrefab(go_death);
			npc.commonTreasureRate = 1;
			npc.uncommonTreasureRate = npc.rareTreasureRate = npc.epicTreasureRate = npc.legendaryTreasureRate = 0;
			return sc.goblinPrefab;
		});
		NpcStats goblin = Find("Goblin");
		Vector3 v_at = goblin.transform.position;
		CastAt(goblin);
		Assert.False(goblin.isAlive);
		// Ten XP comes from the kill. Since the only enemy died, WaveProgress reaches 1.
		Assert.Equal(10, s.player.currentXP);
		Assert.Equal(1f, s.waveManager.WaveProgress);
		Assert.Equal(1, PlayerPrefs.GetInt("totalNPCKilled"));
		Assert.Equal(1, PlayerPrefs.GetInt("stat_goblinKilled"));
		// A first kill of this creature opens the lore popup.
		Assert.Equal("New Lore: Goblin", s.challengeManager.loreText.text);
		Assert.True(s.challengeManager.lorePopup.enabled);
		Assert.True(Playing(clip));
		// The corpse and the loot both appear where the goblin stood.
		Assert.Equal(v_at, GameObject.Find("GoblinCorpse(Clone)").transform.position);
		Loot loot = (Loot)Object.FindObjectOfType(typeof(Loot));
		Assert.Equal(TreasureManager.TreasureRarity.Common, loot.rarity);
		Assert.Equal(v_at, loot.transform.position);
		// Hitting the dead goblin again must grant no more XP and count no more kills.
		goblin.OnDamage(100, v_at);
		Assert.Equal(10, s.player.currentXP);
		Assert.Equal(1, PlayerPrefs.GetInt("totalNPCKilled"));
		Assert.Equal(1, PlayerPrefs.GetInt("stat_goblinKilled"));
		// The enemy is deactivated one frame after death, and no achievement was reported.
		Host.Step(0.05f);
		Assert.False(goblin.gameObject.active);
		Assert.Empty(Host.Reported);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData("Goblin", "stat_goblinKilled", 9, "<ACHIEVEMENT_ID_GOBLIN_10>", 25, 0)]
	[InlineData("Wolf", "stat_wolfKilled", 9, "<ACHIEVEMENT_ID_WOLF_10>", 50, 0)]
	[InlineData("Imp", "stat_impKilled", 49, "<ACHIEVEMENT_ID_IMP_50>", 250, 0)]
	[InlineData("Goblin", "stat_goblinKilled", 499, "<ACHIEVEMENT_ID_GOBLIN_500>", 1000, 250)]
	[InlineData("Wolf", "stat_wolfKilled", 10, null, 0, 0)]
	public void KillMilestonesPerCreature(string s_name, string s_key, int i_before, string s_achievement, int i_xp, int i_dust) {
		PlayerPrefs.SetInt(s_key, i_before);
		// The prefab is chosen by name; any name other than Goblin or Wolf builds the imp.
		BuildStanding(1, sc => s_name == "Goblin" ? sc.goblinPrefab : s_name == "Wolf" ? sc.wolfPrefab : sc.impPrefab);
		NpcStats npc = Find(s_name);
		int i_dustBefore = s.arcaneDustManager.Arcane;
		// The 10 damage kills the standing enemy. Each row's counter moves from i_before to the
		// next value, and the matching rows reach a milestone: 9 becomes 10, 49 becomes 50, 499
		// becomes 500.
		npc.OnDamage(10, Vector3.zero);
		Assert.Equal(i_before + 1, PlayerPrefs.GetInt(s_key));
		// XP is the creature's own reward plus the milestone XP, which is 0 for the row with no
		// milestone.
		Assert.Equal(npc.experienceOnDeath + i_xp, s.player.currentXP);
		Assert.Equal(i_dust, s.arcaneDustManager.Arcane - i_dustBefore);
		if (s_achievement == null) {
			Assert.Empty(Host.Reported);
		} else {
			Assert.Equal(s_achievement, Host.Reported[0].Key);
			// The reward text shows the milestone XP followed by " XP".
			Assert.Equal(i_xp + " XP", s.challengeManager.rewardText.text);
		}
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(-1)]
	[InlineData(1)]
	[InlineData(2)]
	[InlineData(4)]
	public void LootComesFromTheRolledTierOrTheUniqueDrop(int i_tier) {
		GameObject go_unique = null;
		BuildStanding(1, sc => {
			NpcStats npc = sc.goblinPrefab.GetComponent<NpcStats>();
			// There are five tier rates in rarity order, and the one at i_tier is set to 1. A tier
			// of -1 switches to the unique drop instead.
			float[] a_rates = new float[5];
			if (i_tier >= 0) {
				a_rates[i_tier] = 1;
			} else {
				npc.uniqueDrop = true;
				// The crown is an inactive child of the goblin prefab and is kept as
				// uniqueLootObject.
				go_unique = new GameObject("Crown");
				go_unique.transform.parent = npc.transform;
				go_unique.SetActive(false);
				Host.MakePrefab(sc.goblinPrefab);
				npc.uniqueLootObject = go_unique;
			}
			npc.commonTreasureRate = a_rates[0];
			npc.uncommonTreasureRate = a_rates[1];
			npc.rareTreasureRate = a_rates[2];
			npc.epicTreasureRate = a_rates[3];
			npc.legendaryTreasureRate = a_rates[4];
			return sc.goblinPrefab;
		});
		Find("Goblin").OnDamage(10, Vector3.zero);
		// The unique drop spawns no Loot. Instead, the crown is detached from the goblin, so its
		// parent is null.
		Run(0.1f);
		Loot loot = (Loot)Object.FindObjectOfType(typeof(Loot));
		if (i_tier < 0) {
			Assert.Null(loot);
			GameObject go_crown = GameObject.Find("Crown");
			Assert.Null(go_crown.transform.parent);
		} else {
			TreasureManager tm = s.treasureManager;
			// The rolled tier's table is picked in the same order as the rates.
			TreasureManager.WeighedLoot[] a_tier = new[] { tm.commonLoot, tm.uncommonLoot, tm.rareLoot, tm.epicLoot, tm.legendaryLoot }[i_tier];
			// Removing "(Clone)" from the instance name leaves the name of the prefab it came from
			// in that table.
			Assert.Contains(loot.name.Replace("(Clone)", ""), System.Array.ConvertAll(a_tier, wl => wl.prefab.name));
		}
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SpellKillsAreCountedAndGrantTheSpellAndClassMilestones() {
		// Four FireSlash kills saved, and every other class complete but one fire milestone.
		PlayerPrefs.SetInt("stat_FireSlashKills", 4);
		// Setting these keys makes HasKey true for them, which leaves FireMage1 as the only
		// missing fire milestone.
		foreach (string s_key in new[] { "FireMage2", "FireMage3", "FireMage4", "FireMage5", "FrostMageComplete", "ArcaneMageComplete", "NecroMancerComplete" }) {
			PlayerPrefs.SetInt(s_key, 0);
		}
		BuildStanding(1, sc => sc.goblinPrefab);
		// The saved kill count is loaded into the static tracker during the build.
		Assert.Equal(4, SpellStatTracker.fireSlashKills);
		CastAt(Find("Goblin"));
		Assert.Equal(5, SpellStatTracker.fireSlashKills);
		Assert.Equal(5, PlayerPrefs.GetInt("stat_FireSlashKills"));
		// The spell's despawn grants its milestones; ChallengeManager's next Update the classes.
		Host.Step(0.05f);
		Assert.True(PlayerPrefs.HasKey("FireMage1"));
		Assert.True(PlayerPrefs.HasKey("CatchingFire"));
		// The spell milestone's reward adds 15 XP to the 10 the kill gave.
		Assert.Equal("15 XP", s.challengeManager.rewardText.text);
		Assert.Equal(10 + 15, s.player.currentXP);
		// A second step lets the class milestones follow, each reported once and in this order.
		Host.Step(0.05f);
		List<string> l_ids = Host.Reported.ConvertAll(kv => kv.Key);
		Assert.Equal(new[] { "<ACHIEVEMENT_ID_CATCHING_FIRE>", "<ACHIEVEMENT_ID_FIRE_MAGE>", "<ACHIEVEMENT_ID_ARCH_MAGE>" }, l_ids);
		Assert.Equal("2500 XP", s.challengeManager.rewardText.text);
		// Half a second more must report nothing new.
		Run(0.5f);
		Assert.Equal(3, Host.Reported.Count);

		// Clearing the static and then reloading shows that the 5 was saved to PlayerPrefs.
		SpellStatTracker.fireSlashKills = 0;
		SpellStatTracker.LoadSaveData();
		Assert.Equal(5, SpellStatTracker.fireSlashKills);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PiercingSpellSavesItsBestMultikill() {
		PlayerPrefs.SetString("spellSlot1", "FireBall");
		PlayerPrefs.SetInt("firstLoad", 0);
		PlayerPrefs.SetInt("stat_FireBallMultikills", 2);
		// spellPrefabs[1] is made piercing before the scene wakes.
		BuildStanding(1, sc => { sc.spellPrefabs[1].GetComponent<PlayerProjectile>().piercing = true; return sc.goblinPrefab; },
			sc => sc.goblinPrefab, sc => sc.goblinPrefab);
		List<NpcStats> l = Alive();
		for (int i = 0; i < 3; i++) {
			// The three goblins stand at x = 6, 8 and 10. The tap aims at the farthest, so the
			// spell crosses the other two on its way.
			l[i].Reset(new Vector3(6 + 2 * i, 0, 0), s.waveManager);
		}
		Tap(l[2].transform.position);
		Run(3f, 1f / 30f);
		Assert.Empty(Alive());
		Assert.Equal(3, PlayerPrefs.GetInt("stat_FireBallKills"));
		// Three kills in one cast beat the saved best of 2.
		Assert.Equal(3, PlayerPrefs.GetInt("stat_FireBallMultikills"));
		Assert.True(PlayerPrefs.HasKey("FireMage2"));
		// A lower multikill count leaves the saved best at 3.
		SpellStatTracker.Multikills("FireBall", 1);
		Assert.Equal(3, PlayerPrefs.GetInt("stat_FireBallMultikills"));
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(9, "<ACHIEVEMENT_ID_MURDERER>")]
	[InlineData(99, "<ACHIEVEMENT_ID_MURDERER> <ACHIEVEMENT_ID_MASSACRE>")]
	public void TotalKillsGrantEachAchievementReachedOnce(int i_before, string s_achievements) {
		// The total is one short of a threshold. At 99, reaching 100 reports both the 10-kill and
		// the 100-kill achievement, each once.
		PlayerPrefs.SetInt("totalNPCKilled", i_before);
		PlayerPrefs.SetInt("stat_goblinKilled", 1);
		BuildStanding(1, sc => sc.goblinPrefab);
		Find("Goblin").OnDamage(10, Vector3.zero);
		Run(0.5f);
		Assert.Equal(i_before + 1, PlayerPrefs.GetInt("totalNPCKilled"));
		// The reported keys are joined with single spaces and compared with the row string.
		Assert.Equal(s_achievements, string.Join(" ", Host.Reported.ConvertAll(kv => kv.Key)));
		Assert.Empty(Host.Errors);
	}
}

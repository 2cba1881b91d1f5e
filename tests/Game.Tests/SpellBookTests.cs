/*
 * Tests the spell book's SpellLevelButton and the HUD's UtilitySpellButton against a full battle
 * scene, building every widget in code. Fill uses reflection to give each empty public widget
 * field a child object, so the buttons run without a prefab. Book and UtilityButtons wire buttons
 * to the scene, and Point places the pointer over a transform as the GUI camera sees it. Saved
 * ranks, charges, slots and dust go into PlayerPrefs before Scene() builds the battle. Tests open
 * the book with UIManager.Book and step a frame before sending button messages. After a level-up
 * they close and reopen the book so the buttons refresh.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The spell book (ranks, data, dragging onto slots, respec) and the utility spells, in the battle scene.</summary>
public class SpellBookTests : GameTest {
	/// <summary>
	/// One frame at 30 fps.
	/// </summary>
	const float f_frame = 1f / 30f;
	const PlayerProjectile.SpellElement fire = PlayerProjectile.SpellElement.Fire;

	/// <summary>Gives every unset widget field of c (labels, sprites, sliders, objects, tweens) its own object under c.</summary>
	internal static void Fill(Component c) {
		// Type.GetFields with no flags lists only public fields, so non-public widgets stay unset.
		foreach (FieldInfo f in c.GetType().GetFields()) {
			bool b_go = f.FieldType == typeof(GameObject);
			// Skips a field that already holds a value, or whose type is not a GameObject, an NGUI
			// widget, a tweener or a slider.
			if (f.GetValue(c) != null || !(b_go || typeof(UIWidget).IsAssignableFrom(f.FieldType) || typeof(UITweener).IsAssignableFrom(f.FieldType) || f.FieldType == typeof(UISlider))) {
				continue;
			}
			GameObject go = new GameObject(f.Name);
			go.transform.parent = c.transform;
			go.transform.localPosition = Vector3.zero;
			if (b_go) {
				f.SetValue(c, go);
			}
			else {
				// Widgets, tweeners and sliders get a component of the field's exact type through
				// AddComponent(Type).
				Component w = go.AddComponent(f.FieldType);
				f.SetValue(c, w);
				// A disabled MonoBehaviour gets no Update calls, so the tweener stays still until
				// code enables it.
				if (w is UITweener) ((UITweener)w).enabled = false;
			}
		}
	}

	/// <summary>The battle scene with potion strengths set, and one frame run.</summary>
	internal static BattleScene Scene() {
		// A fixed seed makes spawns repeatable. crowsLevelToLoad is static, so it is reset rather
		// than carried over from an earlier test.
		Random.seed = 8;
		LevelLoader.crowsLevelToLoad = 0;
		BattleScene s = BattleScene.Build();
		// Per-rank potion strengths: a rank 1 heal restores 30 health and a rank 1 mana potion
		// restores 25 mana, which the utility tests add up.
		s.utilitySpell.healValue = new int[] { 30, 40, 50, 60, 70 };
		s.utilitySpell.manaRestore = new int[] { 25, 35, 45, 55, 65 };
		Host.Step(f_frame);
		return s;
	}

	/// <summary>
	/// Writes level and skill points, with the total equal to the available count. The respec test
	/// expects the refund to restore that total.
	/// </summary>
	static void Prefs(int i_level, int i_skill) {
		PlayerPrefs.SetInt("stat_playerLevel", i_level);
		PlayerPrefs.SetInt("skillsPointsAvailable", i_skill);
		PlayerPrefs.SetInt("totalSkillPoints", i_skill);
	}

	/// <summary>
	/// Created on a test's first Book call and shared by its later buttons. xUnit makes a new
	/// instance for each test, so each test gets its own cameras.
	/// </summary>
	Camera bookCam;
	Camera guiCam;

	/// <summary>A spell's button in the (closed) book; the GUI camera looks down on the HUD.</summary>
	SpellLevelButton Book(BattleScene s, string s_name, int i_default, bool b_locked, bool b_utility, PlayerProjectile.SpellElement element = fire) {
		SpellLevelButton b = null;
		Host.Build(delegate {
			// The book camera looks along +z from z -10. The GUI camera sits 110 above the HUD and
			// is turned 90° to look straight down.
			if (bookCam == null) {
				bookCam = new GameObject("Book Camera").AddComponent<Camera>();
				bookCam.transform.position = new Vector3(0, 0, -10);
				guiCam = new GameObject("GUI Camera").AddComponent<Camera>();
				guiCam.transform.position = new Vector3(0, 110, 0);
				guiCam.transform.rotation = Quaternion.Euler(90, 0, 0);
				guiCam.orthographicSize = 13;
			}
			b = new GameObject(s_name + "Button").AddComponent<SpellLevelButton>();
			b.transform.parent = s.uiManager.rootBook.transform;
			b.spellName = s_name;
			b.defaultLevel = i_default;
			b.locked = b_locked;
			b.isUtility = b_utility;
			b.element = element;
			b.bookCam = bookCam;
			b.mainGuiCam = guiCam;
			b.gameManager = s.gameManager;
			Fill(b);
			// This is the icon's home position and depth. A drag raises the depth to 200, and
			// TouchUp must restore both.
			b.spellIcon.transform.localPosition = new Vector3(3, 4, 0);
			b.spellIcon.depth = 40;
			b.rankUp.SetActive(false);
			// The lock icon starts out matching b_locked, and the book's refresh updates it later.
			b.lockIcon.SetActive(b_locked);
		});
		return b;
	}

	/// <summary>The two utility buttons "Utility Spell_1/_2" on the HUD, each the other's alternate.</summary>
	internal static UtilitySpellButton[] UtilityButtons(BattleScene s) {
		// The saved key "utilitySlot1" feeds slots[1], as the boost and drag tests show.
		UtilitySpellButton[] a = new UtilitySpellButton[2];
		Host.Build(delegate {
			for (int i = 0; i < 2; i++) {
				GameObject go = new GameObject("Utility Spell_" + (i + 1));
				go.transform.parent = s.uiManager.transform.parent;
				go.transform.localPosition = new Vector3(2 + 2 * i, 0, -9);
				go.AddComponent<BoxCollider>();
				a[i] = go.AddComponent<UtilitySpellButton>();
				a[i].utilityManager = s.utilitySpell;
				a[i].slot = i;
				a[i].defaultSpriteName = "Extra_SpellSlot_Background";
				Fill(a[i]);
			}
			// Each button is the other's alternate. Moving a spell onto one clears it from the
			// other, as the drag test checks.
			a[0].alternateSpellButton = a[1];
			a[1].alternateSpellButton = a[0];
		});
		return a;
	}

	/// <summary>
	/// Moves the simulated pointer to where the GUI camera sees tr, so a drop lands on that widget.
	/// </summary>
	void Point(Transform tr) {
		Host.SetPointer(guiCam.WorldToScreenPoint(tr.position));
	}

	[Fact]
	public void RankUpRaisesTheSavedRankSpendsAPointAndSpellsUnlockAtTheirLevel() {
		// Level 4 with two skill points. FireBoost is set to unlock at 5, the same level
		// FireBall's data gives.
		Prefs(4, 2);
		BattleScene s = Scene();
		s.utilitySpell.fireBoostUnlockNeededLevel = 5;
		SpellLevelButton slash = Book(s, "FireSlash", 1, false, false);
		SpellLevelButton ball = Book(s, "FireBall", 0, true, false);
		SpellLevelButton boost = Book(s, "FireBoost", 1, true, true);
		s.uiManager.Book();
		Host.Step(f_frame);
		Assert.Equal("1", slash.rankLevel.text);
		Assert.True(slash.rankUp.active);
		Assert.True(ball.locked && ball.lockIcon.active && !ball.rankUp.active);
		Assert.Equal(5, ball.lockLevel);
		Assert.True(boost.locked && boost.lockLevel == 5);

		// Three rank-ups with two points: the first two raise FireSlash from 1 to 3, and the third
		// is ignored.
		slash.SendMessage("RankUp");
		slash.SendMessage("RankUp");
		slash.SendMessage("RankUp");
		Host.Step(f_frame);
		Assert.Equal(3, PlayerPrefs.GetInt("FireSlashLevel"));
		Assert.Equal(0, s.player.UnspentSkill);
		Assert.Equal(0, PlayerPrefs.GetInt("skillsPointsAvailable"));
		// SpellRankIncreased records that a rank was bought, and the respec tests depend on it.
		Assert.True(PlayerPrefs.HasKey("SpellRankIncreased"));
		Assert.Equal("3", slash.rankLevel.text);
		Assert.False(slash.rankUp.active);

		// Level 5: the book, opened again, unlocks FireBall and FireBoost and offers the new point.
		s.player.LevelUp();
		// LevelUp to 5 adds one skill point. Closing and reopening the book makes the buttons
		// re-read the level and points.
		s.uiManager.Book();
		s.uiManager.Book();
		Host.Step(f_frame);
		Assert.True(!ball.locked && !ball.lockIcon.active && ball.rankUp.active);
		Assert.True(!boost.locked && !boost.lockIcon.active);
		ball.SendMessage("RankUp");
		Assert.Equal(1, PlayerPrefs.GetInt("FireBallLevel"));

		// At rank 5 FireSlash is maxed: its label reads Max in red and it has no rank-up arrow.
		// FireBall, at rank 1, still offers the new point.
		PlayerPrefs.SetInt("FireSlashLevel", 5);
		s.player.LevelUp();
		s.uiManager.Book();
		s.uiManager.Book();
		Host.Step(f_frame);
		Assert.Equal("Max", slash.rankLevel.text);
		Assert.Equal(Color.red, slash.rankLevel.color);
		Assert.False(slash.rankUp.active);
		Assert.True(ball.rankUp.active);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TapForDataShowsThisAndTheNextRankOrTheUnlockLevel() {
		PlayerPrefs.SetInt("FireSlashLevel", 4);
		BattleScene s = Scene();
		SpellLevelButton slash = Book(s, "FireSlash", 1, false, false);
		SpellLevelButton ball = Book(s, "FireBall", 0, true, false);
		s.uiManager.Book();
		Host.Step(f_frame);
		// At rank 4 the data shows rank 4 against rank 5: mana 8 → 9, physical 15–23 → 18–26,
		// element 4–8 → 4–9.
		slash.SendMessage("TapForData");
		Assert.True(slash.dataInfoAlpha.enabled);
		Assert.Equal("Mana Cost: 8", slash.manaLabel.text);
		Assert.Equal("Inflicts 15 - 23 Physical Damage", slash.damage.text);
		Assert.Equal("Inflicts 4 - 8 Element Damage", slash.elementalDamage.text);
		Assert.Equal("Spell Cooldown: 0.5", slash.cooldownLabel.text);
		Assert.Equal("Mana Cost: 9", slash.nextLevelMana.text);
		Assert.Equal("Inflicts 18 - 26 Physical Damage", slash.nextLevelDamage.text);
		Assert.Equal("Inflicts 4 - 9 Element Damage", slash.nextLevelElemental.text);

		PlayerPrefs.SetInt("FireSlashLevel", 5);
		// At the top rank the current lines show rank 5, the next-rank damage line reads Max Rank
		// Reached and the next mana line is empty.
		slash.SendMessage("TapForData");
		Assert.Equal("Mana Cost: 9", slash.manaLabel.text);
		Assert.Equal("Max Rank Reached", slash.nextLevelDamage.text);
		Assert.Equal("", slash.nextLevelMana.text);
		// A locked spell shows its unlock level instead of its data.
		ball.SendMessage("TapForData");
		Assert.True(ball.lockInfoAlpha.enabled);
		Assert.Equal("Unlock at level 5", ball.lockedInfo.text);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void DatabaseFindsSpellsByNameRankAndElement() {
		BattleScene s = Scene();
		SpellDatabase db = SpellDatabase.instance;
		SpellData zap = db.GetData("Zap", 3, PlayerProjectile.SpellElement.Lightning);
		// Zap at rank 3 in order: rank, physical min and max, mana cost, element min and max,
		// unlock rank and cooldown.
		Assert.Equal(new float[] { 3, 10, 19, 7, 5, 8, 3, 0.5f }, new float[] { zap.SpellRank, zap.MinSpellDamage, zap.MaxSpellDamage, zap.ManaCost, zap.MinElemDamage, zap.MaxElemDamage, zap.UnlockRank, zap.CoolDown });
		Assert.Equal(PlayerProjectile.SpellElement.Lightning, zap.Element);
		// Rank 0, and rank 6 with the last argument true, return null without an error. Asking for
		// Zap as a fire spell returns null and logs exactly one error.
		Assert.Null(db.GetData("Zap", 0, PlayerProjectile.SpellElement.Lightning));
		Assert.Null(db.GetData("Zap", 6, PlayerProjectile.SpellElement.Lightning, true));
		Assert.Empty(Host.Errors);
		Assert.Null(db.GetData("Zap", 1, fire));
		Assert.Single(Host.Errors);
		// An unknown name returns -1 rather than throwing.
		Assert.Equal(2, db.GetUnlockLevel("ColdSnap"));
		Assert.Equal(-1, db.GetUnlockLevel("Nothing"));
	}

	[Fact]
	public void HeldIconFollowsThePointerAndDropsOntoTheSlotUnderIt() {
		PlayerPrefs.SetInt("ColdSnapLevel", 1);
		BattleScene s = Scene();
		// ColdSnap has rank 1 saved, Zap keeps its default of 0, and AddLife is a utility at rank
		// 1.
		SpellLevelButton snap = Book(s, "ColdSnap", 0, false, false, PlayerProjectile.SpellElement.Ice);
		SpellLevelButton zap = Book(s, "Zap", 0, false, false, PlayerProjectile.SpellElement.Lightning);
		SpellLevelButton life = Book(s, "AddLife", 1, false, true);
		UtilitySpellButton[] slots = UtilityButtons(s);
		s.uiManager.Book();
		Host.Step(f_frame);
		Vector3 v_home = snap.spellIcon.transform.position;

		Point(s.secondarySpell.transform);
		// After 0.3 s of holding the icon is still home. After 0.6 s it follows the pointer,
		// projected through the book camera at z 0, at depth 200.
		snap.TouchDown();
		Host.Step(0.3f);
		Assert.Equal(v_home, snap.spellIcon.transform.position);
		Host.Step(0.3f);
		Vector3 v_held = bookCam.ScreenToWorldPoint(Input.mousePosition);
		v_held.z = 0;
		Assert.Equal(v_held, snap.spellIcon.transform.position);
		Assert.Equal(200, snap.spellIcon.depth);
		// Dropping on the secondary slot saves ColdSnap as spellSlot2, gives the mage
		// spellPrefabs[2] and gives the slot its icon. The icon then goes home at depth 40.
		snap.TouchUp();
		Assert.Equal("ColdSnap", PlayerPrefs.GetString("spellSlot2"));
		Assert.Same(s.spellPrefabs[2], s.player.activeSlot2.prefabSpell);
		Assert.Equal("Icon_ColdSnap", s.secondarySpell.GetComponent<UISprite>().spriteName);
		Assert.Equal(v_home, snap.spellIcon.transform.position);
		Assert.Equal(40, snap.spellIcon.depth);

		// AddLife sits in Utility Spell_1 by default; dropped on _2 it moves there.
		Assert.Equal("AddLife", slots[0].utilitySpellName);
		// The same drag onto the other utility button moves AddLife there and leaves the first
		// showing the empty background sprite.
		Point(slots[1].transform);
		life.TouchDown();
		Host.Step(0.6f);
		life.TouchUp();
		Assert.Equal("AddLife", slots[1].utilitySpellName);
		Assert.Equal("AddLife", PlayerPrefs.GetString("utilitySlot1"));
		Assert.Equal("Extra_SpellSlot_Background", slots[0].sprite.spriteName);

		// A utility on a spell slot, and a spell of rank 0, change nothing.
		Point(s.primarySpell.transform);
		// AddLife is released at once over the primary slot, and Zap, at rank 0, is held and
		// dropped there. Slot 1 stays FireSlash and Zap's icon returns home.
		life.TouchDown();
		life.TouchUp();
		zap.TouchDown();
		Host.Step(0.6f);
		zap.TouchUp();
		Assert.Equal("FireSlash", PlayerPrefs.GetString("spellSlot1"));
		Assert.Equal(v_home, zap.spellIcon.transform.position);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ChargesLoadWithAOneTimeGiftAndScrollsCostDust() {
		// LifePotionReceived is already set, so AddLife keeps its saved 1 charge. AddMana, with
		// nothing saved, loads 3 and saves that.
		PlayerPrefs.SetInt("LifePotionReceived", 1);
		PlayerPrefs.SetInt("AddLifeCharges", 1);
		PlayerPrefs.SetInt("arcaneDust", 120);
		PlayerPrefs.SetInt("FireBoostLevel", 2);
		BattleScene s = Scene();
		UtilitySpell u = s.utilitySpell;
		// FireBoost at rank 2 reads index 1 of the duration table, giving 6 s.
		u.fireBoostDuration = new float[] { 4, 6, 8, 10, 12 };
		u.iceBoostUnlockNeededLevel = 7;
		SpellLevelButton scroll = Book(s, "FireBoost", 1, false, true);
		// The 120 dust on hand covers the price of 100, but the 70 left later does not.
		scroll.scrollPrice = 100;
		s.uiManager.Book();
		Host.Step(f_frame);
		Assert.False(scroll.notEnoughArcane.active);
		Assert.Equal(1, u.GetCharges("AddLife"));
		Assert.Equal(3, u.GetCharges("AddMana"));
		Assert.Equal(3, PlayerPrefs.GetInt("AddManaCharges"));
		Assert.Equal("0", scroll.scrollCount.text);

		// Of three purchases only FireBoost gains a charge. The dust falls from 120 to 70 and is
		// saved.
		u.PurchaseScroll("FireBoost", 1);
		u.PurchaseScroll("AddLife", 1);
		u.PurchaseScroll("RegenLife", 1);
		Host.Step(f_frame);
		Assert.Equal(70, s.arcaneDustManager.Arcane);
		Assert.Equal(70, PlayerPrefs.GetInt("arcaneDust"));
		Assert.Equal(1, u.GetCharges("FireBoost"));
		Assert.Equal(1, PlayerPrefs.GetInt("FireBoostCharges"));
		Assert.Equal("1", scroll.scrollCount.text);
		Assert.True(scroll.notEnoughArcane.active);
		Assert.Equal(1, u.GetCharges("AddLife"));
		Assert.Equal(0, u.GetCharges("RegenLife"));

		// AddCharge changes the live count without saving it.
		u.AddCharge("IceBoost", 2);
		Assert.Equal(2, u.GetCharges("IceBoost"));
		Assert.Equal(0, PlayerPrefs.GetInt("IceBoostCharges"));
		Assert.Equal(6f, u.GetDuration("FireBoost"));
		Assert.Equal(3f, u.GetDuration("AddMana"));
		// IceBoost unlocks at the level set above, and RegenLife reports 0.
		Assert.Equal(7, u.GetLevelForUnlock("IceBoost"));
		Assert.Equal(0, u.GetLevelForUnlock("RegenLife"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void UtilityButtonsSpendChargesUnlessPausedAndEmptyAfterTheLast() {
		BattleScene s = Scene();
		UtilitySpellButton[] slots = UtilityButtons(s);
		Host.Step(f_frame);
		Assert.Equal("AddLife", slots[0].utilitySpellName);
		Assert.Equal("AddMana", slots[1].utilitySpellName);
		Assert.Equal("x3", slots[0].utilitySlotCount.text);
		Assert.Equal("Icon_AddMana", slots[1].sprite.spriteName);

		s.player.health = 20;
		// From 20 health a rank 1 heal gives 50. The second press lands during the slot's
		// cooldown, so only one of three charges is spent.
		slots[0].TriggerUtilitySpell();
		slots[0].TriggerUtilitySpell();
		Assert.Equal(50f, s.player.health);
		Assert.Equal(2, PlayerPrefs.GetInt("AddLifeCharges"));
		Assert.True(s.utilitySlot1.IsOnCooldown);
		// While paused a press does nothing and mana stays 10. Unpaused, it adds 25 to reach 35.
		s.gameManager.paused = true;
		s.player.mana = 10;
		slots[1].TriggerUtilitySpell();
		Assert.Equal(10f, s.player.mana);
		s.gameManager.paused = false;
		slots[1].TriggerUtilitySpell();
		Assert.Equal(35f, s.player.mana);
		Assert.True(s.utilitySlot2.IsOnCooldown);

		// Each 5.1 s step outlasts the cooldown, so both presses spend a charge and AddLife
		// reaches 0.
		for (int i = 0; i < 2; i++) {
			Host.Step(5.1f);
			slots[0].TriggerUtilitySpell();
		}
		Assert.Equal(0, s.utilitySpell.GetCharges("AddLife"));
		// The name stays for two more frames. Then the slot shows the empty background and hides
		// its counter.
		Assert.Equal("AddLife", slots[0].utilitySpellName);
		Host.Step(f_frame);
		Host.Step(f_frame);
		Assert.Equal("Extra_SpellSlot_Background", slots[0].sprite.spriteName);
		Assert.False(slots[0].utilitySlotCount.gameObject.active);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AUtilitySpellMovedToTheOtherSlotStartsThereNextTime() {
		// FireBoost saved in utilitySlot1 starts in slots[1]. Assigning it to slots[0] is kept, so
		// the rebuilt scene starts it there and slots[1] falls back to AddMana.
		PlayerPrefs.SetInt("FireBoostCharges", 1);
		PlayerPrefs.SetString("utilitySlot1", "FireBoost");
		UtilitySpellButton[] slots = UtilityButtons(Scene());
		Host.Step(f_frame);
		slots[0].AssignSpell("FireBoost");
		Host.Reset(true);
		slots = UtilityButtons(Scene());
		Host.Step(f_frame);
		Assert.Equal("Icon_FireBoost", slots[0].sprite.spriteName);
		Assert.Equal("AddMana", slots[1].utilitySpellName);
	}

	[Theory]
	[InlineData("FireBoost", "fire")]
	[InlineData("IceBoost", "ice")]
	[InlineData("LightningBoost", "lightning")]
	[InlineData("PoisonBoost", "poison")]
	public void BoostsAddToTheirModifierWithEffectsAndTakeBackExactlyThat(string s_spell, string s_element) {
		PlayerPrefs.SetInt(s_spell + "Charges", 1);
		PlayerPrefs.SetString("utilitySlot1", s_spell);
		BattleScene s = Scene();
		UtilitySpell u = s.utilitySpell;
		// The element's tables, effects and modifier are found by name through reflection (e.g.
		// fireBoost, fireModifier), so one test covers all four elements.
		typeof(UtilitySpell).GetField(s_element + "Boost").SetValue(u, new float[] { 15, 20, 25, 30, 35 });
		typeof(UtilitySpell).GetField(s_element + "BoostDuration").SetValue(u, new float[] { 3, 4, 5, 6, 7 });
		FieldInfo fi_mod = typeof(PCManager).GetField(s_element + "Modifier");
		ParticleSystem fx = (ParticleSystem)typeof(PCManager).GetField(s_element + "BoostFX").GetValue(s.player);
		ParticleSystem uiFx = (ParticleSystem)typeof(UIManager).GetField(s_element + "BoostUiFx").GetValue(s.uiManager);
		UtilitySpellButton[] slots = UtilityButtons(s);
		Host.Step(f_frame);
		Assert.Equal(s_spell, slots[1].utilitySpellName);
		// The modifier starts at 3. A rank 1 boost adds 15 to make 18 and spends the only charge.
		fi_mod.SetValue(s.player, 3f);

		slots[1].TriggerUtilitySpell();
		Assert.Equal(18f, fi_mod.GetValue(s.player));
		Assert.True(fx.isPlaying && uiFx.isPlaying);
		Assert.True(s.utilitySlot2.IsOnCooldown);
		Assert.Equal(0, PlayerPrefs.GetInt(s_spell + "Charges"));
		// Gear worn meanwhile adds 7; the boost's end takes back only its 15.
		fi_mod.SetValue(s.player, 25f);
		// At 2.9 s of the 3 s boost it still counts. After 3.1 s and one frame it has ended: 25 −
		// 15 = 10, the effects are off and the slot is emptied.
		Host.Step(2.9f);
		Assert.Equal(25f, fi_mod.GetValue(s.player));
		Assert.Equal("Icon_" + s_spell, slots[1].sprite.spriteName);
		Host.Step(0.2f);
		Host.Step(f_frame);
		Assert.Equal(10f, fi_mod.GetValue(s.player));
		Assert.False(fx.isPlaying || uiFx.isPlaying);
		Assert.Equal("Extra_SpellSlot_Background", slots[1].sprite.spriteName);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void RegenTicksManaBoostRaisesMaxManaAndManaCostRemovalEnds() {
		BattleScene s = Scene();
		UtilitySpell u = s.utilitySpell;
		u.regenValue = new int[] { 5, 6, 7, 8, 9 };
		u.regenDuration = new float[] { 3, 3, 3, 3, 3 };
		u.manaIncrease = new int[] { 50, 60, 70, 80, 90 };
		u.manaBoostDuration = new float[] { 2, 2, 2, 2, 2 };
		u.manaCostReduction = new float[] { 20, 25, 30, 35, 40 };
		u.manaCostReductionDuration = new float[] { 2, 2, 2, 2, 2 };
		// These are live charges: one each of RegenLife and RemoveManaCost.
		u.AddCharge("RegenLife", 1);
		u.AddCharge("RemoveManaCost", 1);
		UtilitySpellButton[] slots = UtilityButtons(s);
		Host.Step(f_frame);
		slots[0].AssignSpell("RegenLife");
		slots[1].AssignSpell("BoostMana");
		s.player.health = 20;
		slots[0].TriggerUtilitySpell();
		// BoostMana raises max mana by 50 to 150 and fills mana to it. Its charges drop from 3 to
		// 2.
		slots[1].TriggerUtilitySpell();
		Assert.Equal(150f, s.player.MaxMana);
		Assert.Equal(150f, s.player.mana);
		Assert.Equal(2, u.GetCharges("BoostMana"));
		float[] a_health = new float[8];
		// Health is sampled every 0.5 s and rises by the rank 1 regen of 5 twice: 20 → 25 → 30.
		for (int i = 0; i < 8; i++) {
			s.player.mana = 150;
			Host.Step(0.5f);
			a_health[i] = s.player.health;
		}
		Assert.Equal(new float[] { 20, 20, 20, 25, 25, 25, 25, 30 }, a_health);
		// After 4.5 s no more regen arrives, and the 2 s mana boost has ended with max mana back
		// at 100.
		Host.Step(0.5f);
		Assert.Equal(30f, s.player.health);
		Assert.Equal(100f, s.player.MaxMana);

		// This slot just cast BoostMana, and five seconds pass before it casts again.
		Host.Step(5f);
		slots[1].AssignSpell("RemoveManaCost");
		slots[1].TriggerUtilitySpell();
		// RemoveManaCost adds the rank 1 reduction of 20 for 2 s and then takes it back to 0.
		Assert.Equal(20f, s.player.manaCostReductionModifier);
		Host.Step(1.9f);
		Assert.Equal(20f, s.player.manaCostReductionModifier);
		Host.Step(0.2f);
		Host.Step(f_frame);
		Assert.Equal(0f, s.player.manaCostReductionModifier);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void RespecTakesThePriceClearsRanksRefundsPointsAndRedrawsTheBook() {
		// Level 3 with three points, 80 dust and Zap at rank 2 in slot 2.
		Prefs(3, 3);
		PlayerPrefs.SetInt("arcaneDust", 80);
		PlayerPrefs.SetInt("ZapLevel", 2);
		PlayerPrefs.SetString("spellSlot2", "Zap");
		BattleScene s = Scene();
		UIManager ui = s.uiManager;
		SpellLevelButton slash = Book(s, "FireSlash", 1, false, false);
		SpellLevelButton boost = Book(s, "FireBoost", 1, false, true);
		// Before any rank is bought the label says there is nothing to unlearn, and no popup
		// opens.
		ui.ShowRespecPrice();
		Assert.Equal("[ff0000]No Spells to Unlearn[-]", ui.respecPriceLabel.text);
		Assert.False(ui.respecPopUp.active);

		ui.Book();
		Host.Step(f_frame);
		slash.SendMessage("RankUp");
		slash.SendMessage("RankUp");
		// Two FireSlash ranks (1 → 3) and one FireBoost rank (1 → 2) spend all three points.
		boost.SendMessage("RankUp");
		Assert.Equal(2, PlayerPrefs.GetInt("FireBoostLevel"));
		ui.ShowRespecPrice();
		// Respec level 0 costs 50. The label uses NGUI colour tags.
		Assert.Equal("[26fcff]Unlearn ALL Spells for[-][ff0000] 50[-][26fcff] Arcane Dust?[-]", ui.respecPriceLabel.text);
		Assert.True(ui.respecPopUp.active);
		// The respec takes 80 − 50 = 30 dust, deletes the saved ranks and the rank flag, refunds
		// all 3 points and sets respec level 1. It also keeps the book open with ranks back at
		// their defaults. Slot 1 keeps FireSlash, while Zap is cleared from slot 2 and from the
		// mage.
		ui.resetSpells();
		Host.Step(f_frame);
		Assert.Equal(30, s.arcaneDustManager.Arcane);
		Assert.False(PlayerPrefs.HasKey("ZapLevel") || PlayerPrefs.HasKey("SpellRankIncreased"));
		Assert.Equal(3, s.player.UnspentSkill);
		Assert.Equal(3, PlayerPrefs.GetInt("skillsPointsAvailable"));
		Assert.Equal(1, PlayerPrefs.GetInt("ReSpec Level"));
		Assert.True(ui.rootBook.active);
		Assert.Equal("1", slash.rankLevel.text);
		Assert.Equal("1", boost.rankLevel.text);
		Assert.Equal("FireSlash", PlayerPrefs.GetString("spellSlot1"));
		Assert.Equal("", PlayerPrefs.GetString("spellSlot2"));
		Assert.Null(s.player.activeSlot2.prefabSpell);

		// The next respec costs 100: with 30 dust it shows the notice and changes nothing.
		slash.SendMessage("RankUp");
		// A bought rank (points 3 → 2) makes the label show a price again.
		ui.ShowRespecPrice();
		Assert.Contains(" 100[-]", ui.respecPriceLabel.text);
		ui.resetSpells();
		Assert.True(ui.notEnoughArcane.enabled);
		Assert.Equal(2, PlayerPrefs.GetInt("FireSlashLevel"));
		Assert.Equal(30, s.arcaneDustManager.Arcane);
		Assert.Equal(2, s.player.UnspentSkill);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void RespecPriceFollowsTheSavedLevelUpToTen() {
		// A saved respec level of 12 is clamped to 10 when the scene loads.
		PlayerPrefs.SetInt("ReSpec Level", 12);
		BattleScene s = Scene();
		Assert.Equal(10, PlayerPrefs.GetInt("ReSpec Level"));
		// Prices for respec levels 0 to 10. Level 11 also returns the last price, 5000.
		int[] a_prices = { 50, 100, 200, 300, 400, 500, 750, 1000, 1500, 2000, 5000 };
		for (int i = 0; i < a_prices.Length; i++) {
			Assert.Equal(a_prices[i], s.uiManager.GetRespecPrice(i));
		}
		Assert.Equal(5000, s.uiManager.GetRespecPrice(11));
		Host.Reset();
		// Level 3 prices at 300. SpellRankIncreased is saved so the label shows a price rather
		// than the nothing-to-unlearn notice.
		PlayerPrefs.SetInt("ReSpec Level", 3);
		PlayerPrefs.SetInt("SpellRankIncreased", 0);
		s = Scene();
		s.uiManager.ShowRespecPrice();
		Assert.Contains(" 300[-]", s.uiManager.respecPriceLabel.text);
	}
}

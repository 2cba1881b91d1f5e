/*
 * Tests gear generation, saving, equipping and the tooltip in a battle scene that has no enemies.
 * Gear.Scene seeds Random and builds one wave whose two numbers set the gear level range.
 * Gear.Loot instantiates the equipment prefab for a rarity and taps it into the backpack, and
 * Gear.Drag replays a press, a hold, a move and a release on the character page. The test class
 * checks names, stat points and the PlayerPrefs save format. It also checks equipping through
 * attachments, moves and swaps in the bag, dust from the anvil, reloading after a restart that
 * keeps PlayerPrefs, predefined gear and the tooltip. Lookup helpers map slot types and rarities
 * to attachments, tints and the player's modifiers.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Scene and input helpers for the loot and gear tests.</summary>
static class Gear {
	/// <summary>
	/// One frame lasts 1/30 s, so a second takes 30 steps.
	/// </summary>
	public const float F = 1f / 30f;

	/// <summary>
	/// The battle with one wave, no enemies, the given gear levels; setup may change inspector
	/// values before the scene wakes; one frame runs Start.
	/// </summary>
	public static BattleScene Scene(int i_seed, int i_min = 1, int i_max = 2, System.Action<BattleScene> setup = null) {
		// Seeding Random makes every roll in a test repeat run after run.
		Random.seed = i_seed;
		BattleScene s = BattleScene.Build(delegate(BattleScene sc) {
			if (setup != null) setup(sc);
			return new WaveManager.Wave[] { BattleScene.MakeWave(i_min, i_max) };
		});
		Host.Step(F);
		return s;
	}

	/// <summary>
	/// Steps whole frames until f_seconds is reached. For example, 0.6 s takes about 18 frames, and
	/// float accumulation can add one more.
	/// </summary>
	public static void Run(float f_seconds) {
		for (float t = 0; t < f_seconds; t += F) Host.Step(F);
	}

	/// <summary>Equipment dropped as NpcStats drops it (instantiated), then tapped up.</summary>
	public static EquipmentObject Loot(BattleScene s, TreasureManager.TreasureRarity rarity) {
		// Prefabs are indexed by rarity, so their order must follow TreasureRarity.
		GameObject prefab = s.equipmentPrefabs[(int)rarity];
		GameObject go = (GameObject)Object.Instantiate(prefab, new Vector3(1, 0, 2), prefab.transform.rotation);
		// One frame lets the new object run Start before it is tapped, and a second frame lets the
		// tap take effect.
		Host.Step(F);
		EasyTouch.Tap(go);
		Host.Step(F);
		return go.GetComponent<EquipmentObject>();
	}

	public static Vector3 Screen(BattleScene s, Transform t) {
		return s.backpack.guiCam.WorldToScreenPoint(t.position);
	}

	/// <summary>
	/// With the character page open: press on the item (its TouchDown message), hold past the
	/// pickup delay, move to v_screen and let go (TouchUp).
	/// </summary>
	public static void Drag(BattleScene s, EquipmentObject item, Vector3 v_screen) {
		s.uiManager.ShowStats(true);
		Host.SetPointer(Screen(s, item.transform));
		Host.SetMouseButton(true);
		item.SendMessage("TouchDown");
		// 0.6 s is enough to pick the item up, whereas after 0.3 s it still sits in its slot.
		Run(0.6f);
		Host.SetPointer(v_screen);
		Host.Step(F);
		// The button is released before TouchUp, which then drops the item where the pointer is.
		Host.SetMouseButton(false);
		item.SendMessage("TouchUp");
		Host.Step(F);
	}

	public static void Drag(BattleScene s, EquipmentObject item, Transform target) {
		Drag(s, item, Screen(s, target));
	}
}

/// <summary>Gear generation, saving and loading, equipping, destroying and the tooltip.</summary>
public class GearTests : GameTest {
	/// <summary>
	/// Names indexed by slotType. Combined with "|" and the base name, they must form a line of the
	/// item names file.
	/// </summary>
	static readonly string[] a_types = { "Chest", "Helm", "Shoulders", "Bracers", "Ring", "Trinket", "Weapon", "Boots", "Offhand" };

	static EquipmentManager Em { get { return EquipmentManager.equipManager; } }

	static Transform Attachment(EquipmentManager.EquipmentSlots type) {
		// The array order must follow EquipmentSlots, because the enum value is used as the index.
		Transform[] a_slots = { Em.chestSlot, Em.helmSlot, Em.shoulderSlot, Em.bracerSlot, Em.ringSlot, Em.trinketSlot, Em.weaponSlot, Em.bootSlot, Em.offhandSlot };
		return a_slots[(int)type];
	}

	static Color Tint(TreasureManager.TreasureRarity rarity) {
		TreasureManager tm = TreasureManager.instance;
		// The colors follow TreasureRarity order and are indexed by the enum value.
		return new Color[] { tm.commonColor, tm.uncommonColor, tm.rareColor, tm.epicColor, tm.legendaryColor }[(int)rarity];
	}

	static float PlayerStat(PCManager p, GearStat.StatType type) {
		switch (type) {
		case GearStat.StatType.damage: return p.damageModifier;
		case GearStat.StatType.fireDamage: return p.fireModifier;
		case GearStat.StatType.iceDamage: return p.iceModifier;
		case GearStat.StatType.lightningDamage: return p.lightningModifier;
		case GearStat.StatType.poisonDamage: return p.poisonModifier;
		case GearStat.StatType.slow: return p.slowEffectModifier;
		case GearStat.StatType.manaCost: return p.manaCostReductionModifier;
		case GearStat.StatType.maxLife: return p.MaxHealth();
		// The default branch covers maxMana and any type not listed.
		default: return p.MaxMana;
		}
	}

	// Stat points spent: life and mana count a tenth of what they store.
	static float Points(EquipmentData data) {
		float f_sum = 0;
		foreach (StatToken tok in data.stats) {
			// For life and mana, 30 allocated counts as 3 points.
			bool b_ten = tok.Stat.statType == GearStat.StatType.maxLife || tok.Stat.statType == GearStat.StatType.maxMana;
			f_sum += b_ten ? tok.Allocation / 10 : tok.Allocation;
		}
		return f_sum;
	}

	[Fact]
	public void LootedGearIsRolledWithinItsAllowanceAndSaved() {
		// The levels are fixed at 3, so every item rolls at the same level.
		BattleScene s = Gear.Scene(5, 3, 3);
		string[] a_lines = System.IO.File.ReadAllLines(System.IO.Path.Combine(System.AppContext.BaseDirectory, "Resources/ItemNames_en.txt"));
		List<int> l_ids = new List<int>();
		for (int i = 0; i < 10; i++) {
			// The rarity cycles from Common to Legendary twice over the ten loots.
			TreasureManager.TreasureRarity rarity = (TreasureManager.TreasureRarity)(i % 5);
			EquipmentObject item = Gear.Loot(s, rarity);
			EquipmentData data = Em.GetData(item.equipmentId);
			Assert.NotEqual(0, item.equipmentId);
			Assert.DoesNotContain(item.equipmentId, l_ids);
			l_ids.Add(item.equipmentId);
			Assert.Equal(rarity, data.rarity);
			// Stripping the rarity and its space gives the base name. For Rare, Substring(5) drops
			// "Rare ".
			Assert.Contains(a_types[(int)data.slotType] + "|" + data.equipmentName.Substring(rarity.ToString().Length + 1), a_lines);
			Assert.StartsWith(rarity + " ", data.equipmentName);
			Assert.Equal("Gear", item.GetComponent<tk2dSprite>().spriteName.Substring(0, 4));
			Assert.Equal(data.spriteName, item.GetComponent<tk2dSprite>().spriteName);
			// Level 3: the allowance is 5 points per rarity step, its floor the tier below's.
			int r = (int)rarity;
			// Worked bounds: Common spends 1 to 5.99 points, Rare 10 to 15.99 and Legendary 20 to
			// 25.99.
			Assert.InRange(Points(data), r == 0 ? 1 : 5 * r, 5 * (r + 1) + 0.99f);
			List<GearStat.StatType> l_types = new List<GearStat.StatType>();
			foreach (StatToken tok in data.stats) {
				// An item never repeats a stat type, and its life and mana amounts are multiples
				// of 10.
				Assert.DoesNotContain(tok.Stat.statType, l_types);
				l_types.Add(tok.Stat.statType);
				if (tok.Stat.statType == GearStat.StatType.maxLife || tok.Stat.statType == GearStat.StatType.maxMana) {
					Assert.Equal(0, tok.Allocation % 10);
				}
			}
			// The bag starts empty, so the i-th item is saved as equipData i. Its string begins
			// id_name_sprite_slot_rarity_.
			Assert.StartsWith(item.equipmentId + "_" + data.equipmentName + "_" + data.spriteName + "_" + (int)data.slotType + "_" + r + "_", PlayerPrefs.GetString("equipData" + i));
			// A key equal to the item id stores its backpack slot index.
			Assert.Equal(i, PlayerPrefs.GetInt(item.equipmentId.ToString()));
			Assert.Equal(Tint(rarity), s.backpack.slots[i].slot.GetComponent<UISprite>().color);
		}
		Assert.Empty(Host.Errors);
	}
	// Looted items until two share a slot type: returns those two.
	static EquipmentObject[] Pair(BattleScene s, List<EquipmentObject> l_items) {
		// The rarity follows the list length. With nine slot types, two items must share a type by
		// the tenth loot at the latest.
		while (true) {
			EquipmentObject item = Gear.Loot(s, (TreasureManager.TreasureRarity)(l_items.Count % 5));
			foreach (EquipmentObject other in l_items) {
				if (other.data.slotType == item.data.slotType) {
					l_items.Add(item);
					return new EquipmentObject[] { other, item };
				}
			}
			l_items.Add(item);
		}
	}

	[Fact]
	public void DraggingGearOntoItsAttachmentEquipsIt() {
		BattleScene s = Gear.Scene(7);
		List<EquipmentObject> l_items = new List<EquipmentObject>();
		EquipmentObject[] a_pair = Pair(s, l_items);
		EquipmentObject a = a_pair[0], b = a_pair[1];
		EquipmentManager.EquipmentSlots type = a.data.slotType;
		Transform tr_att = Attachment(type);
		int i_slotA = s.backpack.GetBackPackSlot(a);
		StatToken tok = a.data.stats[0];
		// The stat is read before equipping so the gain can be measured.
		float f_before = PlayerStat(s.player, tok.Stat.statType);

		// Held: not yet picked up before the delay; then the icon follows and other slots dim.
		s.uiManager.ShowStats(true);
		Vector3 v_start = Gear.Screen(s, a.transform);
		Host.SetPointer(v_start);
		a.TouchDown();
		// At 0.3 s the item is still parented and positioned in its slot.
		Gear.Run(0.3f);
		Assert.Same(s.backpack.slots[i_slotA].slot, a.transform.parent);
		Assert.Equal(s.backpack.slots[i_slotA].slot.position, a.transform.position);
		Gear.Run(0.3f);
		// After the move, the next frame places the item under the pointer in X and Y, with its
		// collider off while it is carried.
		Host.SetPointer(v_start + new Vector3(-100, 0, 0));
		Host.Step(Gear.F);
		Vector3 v_pointer = s.backpack.guiCam.ScreenToWorldPoint(v_start + new Vector3(-100, 0, 0));
		Assert.Equal(v_pointer.x, a.transform.position.x, 3);
		Assert.Equal(v_pointer.y, a.transform.position.y, 3);
		Assert.False(a.collider.enabled);
		// While carrying, the attachment that matches the item's type stays at full alpha. Others,
		// sampled here by the next type modulo 9, dim to 0.2.
		Assert.Equal(1f, tr_att.GetComponent<UISprite>().alpha);
		Assert.Equal(0.2f, Attachment((EquipmentManager.EquipmentSlots)(((int)type + 1) % 9)).GetComponent<UISprite>().alpha);
		Host.SetPointer(Gear.Screen(s, tr_att));
		Host.Step(Gear.F);
		a.TouchUp();
		Host.Step(Gear.F);

		Assert.Same(tr_att, a.transform.parent);
		Assert.Equal(tr_att.position, a.transform.position);
		Assert.Null(s.backpack.slots[i_slotA].occupant);
		// Equipping deletes the backpack slot key, tints the attachment, restores the alpha of the
		// others and adds the first stat's allocation.
		Assert.False(PlayerPrefs.HasKey(a.equipmentId.ToString()));
		Assert.Equal(Tint(a.data.rarity), tr_att.GetComponent<UISprite>().color);
		Assert.Equal(1f, Attachment((EquipmentManager.EquipmentSlots)(((int)type + 1) % 9)).GetComponent<UISprite>().alpha);
		Assert.Equal(f_before + tok.Allocation, PlayerStat(s.player, tok.Stat.statType), 3);
		Assert.True(a.collider.enabled);

		// A second item for the same slot sends the first back to the bag.
		Gear.Drag(s, b, tr_att);
		Assert.Same(tr_att, b.transform.parent);
		// The equipped keys use their own spellings (Shoulder, Bracer, OffHand), which differ from
		// a_types.
		Assert.Equal(b.equipmentId, PlayerPrefs.GetInt("equipped" + new string[] { "Chest", "Helm", "Shoulder", "Bracer", "Ring", "Trinket", "Weapon", "Boots", "OffHand" }[(int)type]));
		int i_back = s.backpack.GetBackPackSlot(a);
		Assert.NotEqual(-1, i_back);
		Assert.Same(s.backpack.slots[i_back].slot, a.transform.parent);
		Assert.Empty(Host.Errors);
	}
	[Fact]
	public void DroppingGearElsewhereMovesSwapsOrSnapsBack() {
		BattleScene s = Gear.Scene(9);
		// The bag is empty, so a lands in slot 0 and b in slot 1.
		EquipmentObject a = Gear.Loot(s, TreasureManager.TreasureRarity.Epic);
		EquipmentObject b = Gear.Loot(s, TreasureManager.TreasureRarity.Rare);
		BackpackManager.BackpackSlot[] a_slots = s.backpack.slots;

		// Onto an empty slot: moved, both slots tinted anew, the slot index saved.
		Gear.Drag(s, a, a_slots[7].slot);
		Assert.Same(a, a_slots[7].occupant);
		Assert.Null(a_slots[0].occupant);
		Assert.Same(a_slots[7].slot, a.transform.parent);
		Assert.Equal(a_slots[7].slot.position, a.transform.position);
		Assert.Equal(7, PlayerPrefs.GetInt(a.equipmentId.ToString()));
		Assert.Equal(Tint(TreasureManager.TreasureRarity.Epic), a_slots[7].slot.GetComponent<UISprite>().color);
		// An emptied slot returns to the common tint.
		Assert.Equal(Tint(TreasureManager.TreasureRarity.Common), a_slots[0].slot.GetComponent<UISprite>().color);
		// Onto an occupied slot: swapped.
		Gear.Drag(s, a, a_slots[1].slot);
		Assert.Same(a, a_slots[1].occupant);
		Assert.Same(b, a_slots[7].occupant);
		Assert.Same(a_slots[7].slot, b.transform.parent);
		Assert.Equal(7, PlayerPrefs.GetInt(b.equipmentId.ToString()));
		Assert.Equal(Tint(TreasureManager.TreasureRarity.Rare), a_slots[7].slot.GetComponent<UISprite>().color);
		// Onto nothing, or onto another type's attachment: back in place.
		Gear.Drag(s, a, new Vector3(-3000, -3000, 0));
		Gear.Drag(s, a, Attachment((EquipmentManager.EquipmentSlots)(((int)a.data.slotType + 1) % 9)));
		Assert.Same(a, a_slots[1].occupant);
		Assert.Same(a_slots[1].slot, a.transform.parent);
		Assert.Equal(a_slots[1].slot.position, a.transform.position);
		Assert.True(a.collider.enabled);
		// An equipped item dropped on a slot is unequipped into it.
		Transform tr_att = Attachment(b.data.slotType);
		float f_before = PlayerStat(s.player, b.data.stats[0].Stat.statType);
		// Equip b first, then drop it on an empty slot to unequip it.
		Gear.Drag(s, b, tr_att);
		Gear.Drag(s, b, a_slots[4].slot);
		Assert.Same(b, a_slots[4].occupant);
		Assert.Null(a_slots[7].occupant);
		Assert.Equal(Color.white, tr_att.GetComponent<UISprite>().color);
		Assert.Equal(f_before, PlayerStat(s.player, b.data.stats[0].Stat.statType), 3);
		// GetInt returns 0 for a missing key, so a sum of 0 means no equipped entry is left.
		Assert.Equal(0, PlayerPrefs.GetInt("equippedChest") + PlayerPrefs.GetInt("equippedHelm") + PlayerPrefs.GetInt("equippedShoulder")
			+ PlayerPrefs.GetInt("equippedBracer") + PlayerPrefs.GetInt("equippedRing") + PlayerPrefs.GetInt("equippedTrinket")
			+ PlayerPrefs.GetInt("equippedWeapon") + PlayerPrefs.GetInt("equippedBoots") + PlayerPrefs.GetInt("equippedOffHand"));
		// With the bag full, it stays equipped and the slot keeps its item.
		Gear.Drag(s, b, tr_att);
		while (s.backpack.OpenSlotAvailable()) Gear.Loot(s, TreasureManager.TreasureRarity.Common);
		EquipmentObject c = a_slots[4].occupant;
		Gear.Drag(s, b, a_slots[4].slot);
		Assert.Same(tr_att, b.transform.parent);
		Assert.Equal(Tint(TreasureManager.TreasureRarity.Rare), tr_att.GetComponent<UISprite>().color);
		Assert.Same(c, a_slots[4].occupant);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void GearDroppedOnTheAnvilTurnsIntoDust() {
		BattleScene s = Gear.Scene(11);
		EquipmentObject a = Gear.Loot(s, TreasureManager.TreasureRarity.Legendary);
		EquipmentObject b = Gear.Loot(s, TreasureManager.TreasureRarity.Common);
		Transform tr_anvil = s.equipmentManager.transform.FindChild("Anvil");
		Transform tr_att = Attachment(a.data.slotType);
		GearStat.StatType type = a.data.stats[0].Stat.statType;
		float f_before = PlayerStat(s.player, type);
		Gear.Drag(s, a, tr_att);
		Assert.NotEqual(f_before, PlayerStat(s.player, type));
		// The expected dust is the slot type's base rate plus each stat's allocation, rounded.
		int i_value = s.equipmentManager.baseConversionRates[(int)a.data.slotType];
		foreach (StatToken tok in a.data.stats) i_value += Mathf.RoundToInt(tok.Allocation);
		int i_id = a.equipmentId;

		Gear.Drag(s, a, tr_anvil);
		// Unity's == reports a destroyed object as null, which Assert.Null would not detect.
		Assert.True(a == null);
		Assert.Null(s.equipmentManager.GetData(i_id));
		Assert.Equal(i_value, s.arcaneDustManager.Arcane);
		Assert.Equal(i_value, PlayerPrefs.GetInt("arcaneDust"));
		Assert.Equal(Color.white, tr_att.GetComponent<UISprite>().color);
		Assert.Equal(f_before, PlayerStat(s.player, type), 3);
		Assert.Null(s.backpack.slots[0].occupant);
		// Removing a's entry shifts b down from equipData1 to equipData0.
		Assert.False(PlayerPrefs.HasKey("equipData1"));
		Assert.StartsWith(b.equipmentId + "_", PlayerPrefs.GetString("equipData0"));

		// From the bag: the slot is freed.
		Gear.Drag(s, b, tr_anvil);
		Assert.True(b == null);
		Assert.Null(s.backpack.slots[1].occupant);
		Assert.False(PlayerPrefs.HasKey("equipData0"));
		// The freed save slots are taken again.
		Assert.Equal(0, Gear.Loot(s, TreasureManager.TreasureRarity.Common).data.saveSlot);
		Assert.Empty(Host.Errors);
	}
	// A new scene start: the scene ends, the saved game stays.
	static BattleScene Restart(int i_seed) {
		Host.Reset(true);
		return Gear.Scene(i_seed);
	}

	static string Describe(EquipmentData d) {
		// Joins every field into one string, so a whole item can be compared in one assert.
		string s_text = d.equipmentName + "|" + d.spriteName + "|" + d.slotType + "|" + d.rarity;
		foreach (StatToken tok in d.stats) s_text += "|" + tok.Stat.statType + "=" + tok.Allocation;
		return s_text;
	}

	[Fact]
	public void SavedGearComesBackInItsSlotsOnTheNextStart() {
		BattleScene s = Gear.Scene(13);
		EquipmentObject[] a_items = new EquipmentObject[4];
		// Four items go into slots 0 to 3 with rarities from Common to Epic. Then item 2 is
		// equipped, item 3 moves to slot 9 and item 1 is destroyed.
		for (int i = 0; i < 4; i++) a_items[i] = Gear.Loot(s, (TreasureManager.TreasureRarity)i);
		Gear.Drag(s, a_items[2], Attachment(a_items[2].data.slotType));
		Gear.Drag(s, a_items[3], s.backpack.slots[9].slot);
		Gear.Drag(s, a_items[1], s.equipmentManager.transform.FindChild("Anvil"));
		// RemoveDataEntry moved the later entries down.
		int[] a_ids = { a_items[0].equipmentId, a_items[2].equipmentId, a_items[3].equipmentId };
		for (int i = 0; i < 3; i++) Assert.StartsWith(a_ids[i] + "_", PlayerPrefs.GetString("equipData" + i));
		Assert.False(PlayerPrefs.HasKey("equipData3"));
		string[] a_described = new string[3];
		for (int i = 0; i < 3; i++) a_described[i] = Describe(Em.GetData(a_ids[i]));
		StatToken tok = a_items[2].data.stats[0];
		float f_stat = PlayerStat(s.player, tok.Stat.statType);
		// An older save with a gap between its keys.
		PlayerPrefs.SetString("equipData6", PlayerPrefs.GetString("equipData2"));
		PlayerPrefs.DeleteKey("equipData2");

		// A different seed shows that the reload does not depend on the rolls.
		s = Restart(14);
		Assert.Equal(3, Em.equipment.Count);
		for (int i = 0; i < 3; i++) {
			Assert.Equal(a_described[i], Describe(Em.GetData(a_ids[i])));
			// Loading numbers the save slots 0 to 2 and rewrites the keys without gaps, which
			// removes equipData6.
			Assert.Equal(i, Em.GetData(a_ids[i]).saveSlot);
			Assert.StartsWith(a_ids[i] + "_", PlayerPrefs.GetString("equipData" + i));
		}
		Assert.False(PlayerPrefs.HasKey("equipData6"));
		Assert.Equal(a_ids[0], s.backpack.slots[0].occupant.equipmentId);
		Assert.Equal(a_ids[2], s.backpack.slots[9].occupant.equipmentId);
		Assert.Equal("Gear", s.backpack.slots[9].occupant.GetComponent<tk2dSprite>().spriteName.Substring(0, 4));
		Transform tr_att = Attachment(Em.GetData(a_ids[1]).slotType);
		// The equipped item comes back as a clone under its attachment, with the tint and stat
		// restored.
		Assert.Equal(a_ids[1], tr_att.FindChild("EquipmentObject(Clone)").GetComponent<EquipmentObject>().equipmentId);
		Assert.Equal(Tint(TreasureManager.TreasureRarity.Rare), tr_att.GetComponent<UISprite>().color);
		Assert.Equal(f_stat, PlayerStat(s.player, tok.Stat.statType), 3);
		// Slot 0 still counts as taken.
		Assert.Equal(1, s.backpack.GetOpenSlot());
		Assert.Empty(Host.Errors);
	}
	[Fact]
	public void GearLevelComesFromTheWaveAndPredefinedGearKeepsItsStats() {
		BattleScene s = Gear.Scene(17, 1, 2);
		// Legendary at level 1 spends 12 to 15 points, at level 2 16 to 20 (plus under 1 of overshoot).
		bool b_one = false, b_two = false;
		for (int i = 0; i < 40; i++) {
			string s_name, s_sprite;
			float f_points = Points(Em.GetData(Em.GenerateEquipment(TreasureManager.TreasureRarity.Legendary, out s_name, out s_sprite)));
			Assert.InRange(f_points, 12, 20.99f);
			// Forty seeded rolls must include both a level 1 amount and a level 2 amount.
			b_one |= f_points < 16;
			b_two |= f_points >= 16;
		}
		Assert.True(b_one && b_two);
		// Level 0: no item.
		s.waveManager.nextWave.gearLevelMin = 0;
		s.waveManager.nextWave.gearLevelMax = 0;
		string s_gear, s_spr;
		// Level 0 returns id 0 with both names empty and adds no item, so the 40 from the loop
		// remain.
		Assert.Equal(0, Em.GenerateEquipment(TreasureManager.TreasureRarity.Rare, out s_gear, out s_spr));
		Assert.Equal("", s_gear + s_spr);
		Assert.Equal(40, Em.equipment.Count);
		Assert.False(PlayerPrefs.HasKey("equipData40"));

		// Predefined gear (an NPC's unique drop): hidden at start, shown on death, tapped up.
		GameObject prefab = s.equipmentPrefabs[3];
		EquipmentObject eo = prefab.GetComponent<EquipmentObject>();
		eo.predefinedStats = true;
		eo.gearName = "Crown of Crows";
		eo.spriteName = "GearCrown";
		eo.definedData = new PreloadedEquipmentData();
		eo.definedData.slotType = EquipmentManager.EquipmentSlots.helm;
		eo.definedData.rarity = TreasureManager.TreasureRarity.Epic;
		GearStat.StatType[] a_stats = { GearStat.StatType.maxLife, GearStat.StatType.fireDamage, GearStat.StatType.slow, GearStat.StatType.maxMana, GearStat.StatType.manaCost };
		foreach (GearStat.StatType type in a_stats) {
			PreloadedEquipmentData.PreloadStats ps = new PreloadedEquipmentData.PreloadStats();
			ps.stat = type;
			ps.statAllocation = 4;
			eo.definedData.stats.Add(ps);
		}
		GameObject go = (GameObject)Object.Instantiate(prefab, Vector3.zero, prefab.transform.rotation);
		Host.Step(Gear.F);
		Assert.False(go.active);
		go.SetActive(true);
		EasyTouch.Tap(go);
		EquipmentObject item = go.GetComponent<EquipmentObject>();
		Assert.Same(item, s.backpack.slots[0].occupant);
		Assert.Equal("GearCrown", go.GetComponent<tk2dSprite>().spriteName);
		Assert.Equal("Crown of Crows|GearCrown|helm|Epic|maxLife=4|fireDamage=4|slow=4|maxMana=4|manaCost=4", Describe(Em.GetData(item.equipmentId)));
		// The helm is slot type 1 and Epic is rarity 3, and each stat is saved under a short label
		// with its 4.
		Assert.StartsWith(item.equipmentId + "_Crown of Crows_GearCrown_1_3_life-4_fire-4_slow-4_mana-4_cost-4_", PlayerPrefs.GetString("equipData40"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TappingLootedGearTogglesItsTooltip() {
		BattleScene s = Gear.Scene(19);
		EquipmentTooltip tip = s.equipmentManager.tooltip;
		// This copy is never tapped up, so a Tapped call on it must leave the tooltip tween off.
		GameObject go_loot = (GameObject)Object.Instantiate(s.equipmentPrefabs[0], Vector3.zero, Quaternion.identity);
		Host.Step(Gear.F);
		go_loot.GetComponent<EquipmentObject>().Tapped();
		Assert.False(tip.tween.enabled);
		// The loop runs over every rarity from Legendary down to Common. The first tap shows the
		// tooltip, with 1.1 s for the tween to reach 1, and the second tap hides it.
		for (int r = 4; r >= 0; r--) {
			EquipmentObject item = Gear.Loot(s, (TreasureManager.TreasureRarity)r);
			EquipmentData data = item.data;
			item.Tapped();
			Gear.Run(1.1f);
			Assert.Equal(1f, tip.tween.value);
			Assert.Equal(data.equipmentName, tip.gearName.text);
			Assert.Equal(Tint((TreasureManager.TreasureRarity)r), tip.gearName.color);
			for (int i = 0; i < tip.statText.Length; i++) {
				// Only as many stat lines are active as the item has stats, each reading
				// "outputName: +allocation".
				Assert.Equal(i < data.stats.Count, tip.statText[i].gameObject.active);
				if (i < data.stats.Count) {
					Assert.Equal(data.stats[i].Stat.outputName + ": +" + data.stats[i].Allocation, tip.statText[i].text);
				}
			}
			item.Tapped();
			Gear.Run(1.1f);
			Assert.Equal(0f, tip.tween.value);
		}
		Assert.Empty(Host.Errors);
	}
}

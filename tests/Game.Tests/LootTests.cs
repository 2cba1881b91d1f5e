/*
 * Builds battle scenes through Gear and Host, taps dropped loot with EasyTouch, and checks player
 * stats, the backpack, the saved arcane dust and the achievement ids that Host records. Drop takes
 * loot from the pool and steps one frame before any tap. Count reads Host.Reported, which one test
 * clears before the part it checks. The treasure tests call GetRandomTreasure thousands of times
 * through Draw. They compare each prefab's share with its tier's chance times its slice of that
 * tier's weight ranges.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Picking up loot, the treasure tiers and the arcane dust, in the battle scene.</summary>
public class LootTests : GameTest {
	/// <summary>
	/// Achievement ids counted in Host.Reported: the first three follow a first pickup of a kind,
	/// the last two follow the saved dust total.
	/// </summary>
	const string DRINK = "<ACHIEVEMENT_ID_DRINK_ME>", SHINY = "<ACHIEVEMENT_ID_SHINY>", PICK = "<ACHIEVEMENT_ID_TREASURE_PICK>";
	const string RICH = "<ACHIEVEMENT_ID_RICH>", WEALTHY = "<ACHIEVEMENT_ID_WEALTHY>";

	/// <summary>
	/// Counts the Host.Reported entries with this key; 0 means the id was never reported.
	/// </summary>
	static int Count(string s_id) {
		int i_count = 0;
		foreach (KeyValuePair<string, double> kv in Host.Reported) {
			if (kv.Key == s_id) i_count++;
		}
		return i_count;
	}

	// Dropped as NpcStats drops it: from the pool.
	static GameObject Drop(GameObject prefab) {
		GameObject go = PoolManager.Spawn(prefab, new Vector3(2, 0, 1), prefab.transform.rotation, 0f);
		// The one-frame step lets the spawned loot run before the test taps it.
		Host.Step(Gear.F);
		return go;
	}

	[Fact]
	public void TappedLootGivesItsReward() {
		BattleScene s = Gear.Scene(3);
		// Health and mana start below their maximums so the potions' refill shows.
		s.player.health = 10;
		s.player.mana = 5;
		GameObject go_life = Drop(s.lifePotionPrefab);
		EasyTouch.Tap(go_life);
		Assert.Equal(s.player.MaxHealth(), s.player.health);
		Assert.False(go_life.active);
		GameObject go_mana = Drop(s.manaPotionPrefab);
		EasyTouch.Tap(go_mana);
		Assert.Equal(s.player.MaxMana, s.player.mana);
		Assert.False(go_mana.active);
		// Two potions were drunk, but the drink achievement counts once.
		Assert.Equal(1, Count(DRINK));

		GameObject go_orb = Drop(s.orbPrefab);
		// A third potion is taken between the orbs; the DRINK count below must still be 1.
		EasyTouch.Tap(Drop(s.lifePotionPrefab));
		EasyTouch.Tap(go_orb);
		int i_dust = s.arcaneDustManager.Arcane;
		// The dust is whatever the orb prefab rolled, and the saved key must already match it.
		Assert.InRange(i_dust, 5, 24);
		Assert.Equal(i_dust, PlayerPrefs.GetInt("arcaneDust"));
		Assert.Contains("LootFlash", s.playmakerEffect.eventsSent);
		Assert.False(go_orb.active);
		EasyTouch.Tap(Drop(s.orbPrefab));
		Assert.Equal(1, Count(SHINY));
		Assert.Equal(1, Count(DRINK));

		// Rare gear goes straight into the first backpack slot and loses its Loot component.
		// Twelve seconds is past the 10.1 seconds after which the next test finds lying loot
		// removed, yet this item still exists under its slot.
		EquipmentObject item = Gear.Loot(s, TreasureManager.TreasureRarity.Rare);
		Assert.Same(item, s.backpack.slots[0].occupant);
		Assert.Equal(1, Count(PICK));
		Assert.Null(item.GetComponent<Loot>());
		Gear.Run(12f);
		Assert.False(item == null);
		Assert.Same(s.backpack.slots[0].slot, item.transform.parent);
		Assert.Empty(Host.Errors);
	}
	[Theory]
	[InlineData(495, RICH)]
	[InlineData(995, WEALTHY)]
	[InlineData(496, null)]
	public void DustAchievementsNeedAnExactTotal(int i_saved, string s_expected) {
		// Worked totals: 495 + 5 = 500 reports RICH, 995 + 5 = 1000 reports WEALTHY, and 496 + 5 =
		// 501 reports neither, so each id needs its exact sum, not a passed threshold.
		PlayerPrefs.SetInt("arcaneDust", i_saved);
		// The Shiny save is present, if 0, and no SHINY report is expected with it.
		PlayerPrefs.SetInt("Shiny", 0);
		BattleScene s = Gear.Scene(21);
		// The top of the range is never rolled: this orb always gives 5.
		s.orbPrefab.GetComponent<Loot>().arcaneDust_maxValue = 6;
		s.orbPrefab.GetComponent<Loot>().arcaneDust_minValue = 5;
		EasyTouch.Tap(Drop(s.orbPrefab));
		Assert.Equal(i_saved + 5, PlayerPrefs.GetInt("arcaneDust"));
		Assert.Equal(s_expected == RICH ? 1 : 0, Count(RICH));
		Assert.Equal(s_expected == WEALTHY ? 1 : 0, Count(WEALTHY));
		Assert.Equal(0, Count(SHINY));
	}

	[Fact]
	public void LootLeftLyingIsRemovedAndAFullBagRefusesGear() {
		BattleScene s = Gear.Scene(23);
		// Fills every backpack slot, then clears the reports those pickups made, so only the
		// refused pickup is checked.
		for (int i = 0; i < s.backpack.slots.Length; i++) Gear.Loot(s, TreasureManager.TreasureRarity.Common);
		Host.Reported.Clear();
		// Made with Instantiate rather than the pool; at the time limit this one ends destroyed,
		// while the pooled potion is only deactivated.
		GameObject go_gear = (GameObject)Object.Instantiate(s.equipmentPrefabs[2], Vector3.zero, Quaternion.identity);
		GameObject go_potion = Drop(s.lifePotionPrefab);
		EasyTouch.Tap(go_gear);
		Assert.True(s.equipmentManager.inventoryFullLabel.enabled);
		Assert.NotNull(go_gear.GetComponent<Loot>());
		Assert.Null(go_gear.transform.parent);
		// Refused gear stays on the ground with its Loot and no parent, and the equipment list
		// keeps its 12 entries.
		Assert.Equal(12, s.equipmentManager.equipment.Count);
		Assert.Empty(Host.Reported);
		// 9.5 s leaves the potion out, while 10.1 s in all removes both, so the limit lies
		// between.
		Gear.Run(9.5f);
		Assert.True(go_potion.active);
		Gear.Run(0.6f);
		Assert.False(go_potion.active);
		Assert.True(go_gear == null);
		Assert.Empty(Host.Errors);
	}

	static TreasureManager.WeighedLoot Weighed(GameObject prefab, float f_weight) {
		TreasureManager.WeighedLoot wl = new TreasureManager.WeighedLoot();
		wl.prefab = prefab;
		wl.weight = f_weight;
		return wl;
	}

	// Draws n treasures and gives each prefab's share, "none" for null.
	static Dictionary<string, float> Draw(int n, System.Func<GameObject> draw) {
		Dictionary<string, float> d_share = new Dictionary<string, float>();
		for (int i = 0; i < n; i++) {
			GameObject go = draw();
			string s_name = (go == null) ? "none" : go.name;
			float f;
			// TryGetValue leaves f at 0 for a new name; each draw adds 1/n, so with n = 4 two Orb
			// draws give 0.5.
			d_share.TryGetValue(s_name, out f);
			d_share[s_name] = f + 1f / n;
		}
		return d_share;
	}

	/// <summary>
	/// 0 for a name never drawn.
	/// </summary>
	static float Share(Dictionary<string, float> d_share, string s_name) {
		float f;
		d_share.TryGetValue(s_name, out f);
		return f;
	}

	[Fact]
	public void TreasureTiersAndItemsFollowTheirRates() {
		// The uncommon tier gets a single entry, so every uncommon draw is UncommonEquipment.
		BattleScene s = Gear.Scene(25, 1, 2, sc => sc.treasureManager.uncommonLoot = new TreasureManager.WeighedLoot[] { Weighed(sc.equipmentPrefabs[1], 1) });
		TreasureManager tm = s.treasureManager;
		// Common weights are cumulative ranges: 0–2, 2–4, 4–7 and 7–8 out of 8.
		float[] a_bounds = { 0, 2, 4, 7, 8 };
		for (int i = 0; i < 4; i++) {
			Assert.Equal(a_bounds[i], tm.commonLoot[i].MinRange);
			Assert.Equal(a_bounds[i + 1], tm.commonLoot[i].MaxRange);
		}
		// Tier chances 0.4, 0.25, 0.15, 0.1 and 0.05 sum to 0.95, leaving 0.05 for none; the
		// common 0.4 splits 2/8, 2/8, 3/8 and 1/8 into 0.1, 0.1, 0.15 and 0.05.
		Dictionary<string, float> d_share = Draw(6000, () => tm.GetRandomTreasure(0.4f, 0.25f, 0.15f, 0.1f, 0.05f));
		string[] a_names = { "LifePotion", "ManaPotion", "Orb", "CommonEquipment", "UncommonEquipment", "RareEquipment", "EpicEquipment", "LegendaryEquipment", "none" };
		float[] a_shares = { 0.1f, 0.1f, 0.15f, 0.05f, 0.25f, 0.15f, 0.1f, 0.05f, 0.05f };
		for (int i = 0; i < a_names.Length; i++) {
			// Each share may be off by 0.02 over 6000 draws.
			Assert.InRange(Share(d_share, a_names[i]), a_shares[i] - 0.02f, a_shares[i] + 0.02f);
		}
	}

	[Fact]
	public void TreasureEdges() {
		// The rare tier gets no entries; the epic tier gets a weight-0 life potion ahead of one
		// weight-1 piece of gear.
		BattleScene s = Gear.Scene(27, 1, 2, delegate(BattleScene sc) {
			sc.treasureManager.rareLoot = new TreasureManager.WeighedLoot[0];
			sc.treasureManager.epicLoot = new TreasureManager.WeighedLoot[] { Weighed(sc.lifePotionPrefab, 0), Weighed(sc.equipmentPrefabs[3], 1) };
		});
		TreasureManager tm = s.treasureManager;
		// Left out, the four rarer tiers have no chance: a common chance of 1 always drops common loot.
		Dictionary<string, float> d_share = Draw(4000, () => tm.GetRandomTreasure(1f));
		Assert.Equal(0f, Share(d_share, "none"));
		// With only common loot, the Orb's range 4–7 of 8 gives 3/8 = 0.375.
		Assert.InRange(Share(d_share, "Orb"), 0.35f, 0.4f);
		Assert.Equal(0f, Share(d_share, "EpicEquipment") + Share(d_share, "LegendaryEquipment"));
		// A tier without loot gives nothing; an entry of weight 0 is never picked.
		Assert.Equal(1f, Share(Draw(200, () => tm.GetRandomTreasure(0, 0, 1, 0, 0)), "none"), 3);
		Assert.Equal(1f, Share(Draw(200, () => tm.GetRandomTreasure(0, 0, 0, 1, 0)), "EpicEquipment"), 3);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ArcaneDustIsLoadedSavedAndSpentOnlyWhenAffordable() {
		// The saved 30 is loaded on build, and CanBuy allows spending exactly what is held.
		PlayerPrefs.SetInt("arcaneDust", 30);
		BattleScene s = Gear.Scene(29);
		Assert.Equal(30, s.arcaneDustManager.Arcane);
		Assert.True(s.arcaneDustManager.CanBuy(30));
		Assert.False(s.arcaneDustManager.CanBuy(31));
		// SetNewArcaneAmount takes its amount away only when affordable: 31 leaves 30, and 20
		// leaves 10, which is saved. AddArcane then saves 10 + 7 = 17.
		UIManager.SetNewArcaneAmount(31);
		Assert.Equal(30, s.arcaneDustManager.Arcane);
		UIManager.SetNewArcaneAmount(20);
		Assert.Equal(10, s.arcaneDustManager.Arcane);
		Assert.Equal(10, PlayerPrefs.GetInt("arcaneDust"));
		s.arcaneDustManager.AddArcane(7);
		Assert.Equal(17, PlayerPrefs.GetInt("arcaneDust"));
		Assert.Empty(Host.Errors);
	}
}

/*
 * Builds, in code, every object, component and prefab a battle needs, then leaves all play to the
 * scripts. Build runs Make inside Host.Build. Make creates the managers, then the HUD, the spell,
 * loot and equipment prefabs, the zones, the player, the fire zone and the enemies, and last the
 * WaveManager, whose waves point at the enemy prefabs. Each step stores its results in public
 * fields that later steps read, so the order of the calls matters. Small static helpers make named
 * children, hidden panels, labels, UI boxes, particle systems and disabled fades.
 */
using System;
using UnityEngine;

/// <summary>
/// The battle scene, built from code the way the level's scene holds it: the named objects the
/// scripts look up, their inspector values, and the prefabs (spells, enemies, loot). Nothing here
/// plays the game; the scripts do once the host steps frames.
///
/// Layout, seen from the camera above (x to the right, z up the screen, everything on y = 0):
/// the mage's wall on the left (x = -14), the fire zone where ranged enemies stop (x = -4), the
/// loot NPC zone (x = 4) and the enemy spawn zone on the right (x = 15). The HUD sits far above the
/// field (y = 100) so its colliders never touch it; the backpack higher still (y = 200), upright in
/// the z = 0 plane before its own GUI camera.
///
/// Use: Host.Reset(); set PlayerPrefs for a saved game if wanted (e.g. "spellSlot2" with the
/// spell's "&lt;name&gt;Level"); BattleScene scene = BattleScene.Build(); then Host.Step(1f / 30f) frames.
/// </summary>
public class BattleScene {

	/// <summary>
	/// The mage's x on the field. MakePlayer places the wall here, and the driving program measures
	/// each enemy's distance to the mage from it.
	/// </summary>
	public const float f_playerX = -14f;

	/// <summary>
	/// References to the components Make creates, so a caller can read and drive them once Build
	/// returns. Make assigns each of these fields exactly once.
	/// </summary>
	public Camera camera;
	public GameManager gameManager;
	public PlayMakerFSM playmakerEffect;
	public SoundManager soundManager;
	public PoolManager poolManager;
	public SpellDatabase spellDatabase;
	public UltimateSpellManager ultimateSpellManager;
	public FloatingTextManager floatingTextManager;
	public ArcaneDustManager arcaneDustManager;
	public ChallengeManager challengeManager;
	public MageAchievements mageAchievements;
	public LifePanel lifePanel;
	public ManaPanel manaPanel;
	public xpBar xpBar;
	/// <summary>
	/// The five HUD slots made by SpellSlot. Make hands them to MagicManager out of name order: the
	/// tertiary bar becomes cdBar5, and the two utility bars become cdBar3 and cdBar4.
	/// </summary>
	public CoolDownBar primarySpell;
	public CoolDownBar secondarySpell;
	public CoolDownBar tertiarySpell;
	public CoolDownBar utilitySlot1;
	public CoolDownBar utilitySlot2;
	public WaveStatusBar waveStatusBar;
	public UIManager uiManager;
	public MagicManager magicManager;
	public UtilitySpell utilitySpell;
	public TreasureManager treasureManager;
	public EquipmentManager equipmentManager;
	public BackpackManager backpack;
	public LevelLoadReceive levelLoadReceive;
	public InputManager inputManager;
	public WaveManager waveManager;
	public PCManager player;

	/// <summary>
	/// Field zones. MakeEnemies copies spawnZone and lootNpcZone into the prefabs, so both must be
	/// set before it runs.
	/// </summary>
	public BoxCollider spawnZone;
	public GameObject fireZone;
	public BoxCollider lootNpcZone;

	/// <summary>Spell prefabs, in MagicManager.spells order: FireSlash, FireBall, ColdSnap, Zap.</summary>
	public GameObject[] spellPrefabs;
	/// <summary>
	/// Enemy prefabs, assigned in MakeEnemies. DefaultWaves and any makeWaves callback read them,
	/// which is why the waves are made last in Make.
	/// </summary>
	public GameObject goblinPrefab;
	public GameObject wolfPrefab;
	public GameObject impPrefab;
	public GameObject npcProjectilePrefab;
	public GameObject lootNpcPrefab;
	/// <summary>
	/// Loot prefabs set by MakeTreasure and placed in its weighted tables.
	/// </summary>
	public GameObject lifePotionPrefab;
	public GameObject manaPotionPrefab;
	public GameObject orbPrefab;
	/// <summary>Equipment loot, one per rarity, indexed by TreasureManager.TreasureRarity.</summary>
	public GameObject[] equipmentPrefabs;
	/// <summary>
	/// The bare equipment item handed to EquipmentManager. No sprite name is set on it here.
	/// </summary>
	public GameObject equipmentObjectPrefab;

	/// <summary>
	/// Root of the HUD, set first thing in MakeHud. SpellSlot and MakeEquipment parent their
	/// objects under it, so MakeHud must run before either of them.
	/// </summary>
	Transform tr_ui;

	/// <summary>
	/// Builds the scene inside Host.Build, so every object wakes once it is complete. makeWaves
	/// gives the level's waves from the scene's prefabs (null: DefaultWaves). mapId is the level's
	/// LevelLoadReceive map (1 = Crows); clearing the last wave sets unlockKey.
	/// </summary>
	public static BattleScene Build(Func<BattleScene, WaveManager.Wave[]> makeWaves = null, float timeBetweenWaves = 3f, int mapId = 1, string unlockKey = "BurningSands") {
		BattleScene scene = new BattleScene();
		// Make fills the fields of the scene captured by the delegate, so those fields are safe to
		// read only after Host.Build returns.
		Host.Build(delegate { scene.Make(makeWaves, timeBetweenWaves, mapId, unlockKey); });
		// The main menu makes the achievements object and loads the spell kill counts once per run;
		// a battle started on its own does the same.
		scene.mageAchievements.Initialize();
		SpellStatTracker.LoadSaveData();
		return scene;
	}

	/// <summary>Five waves of goblins, wolves and imps, a loot NPC in the third, gear levels 1 to 6.</summary>
	public WaveManager.Wave[] DefaultWaves() {
		// The third wave is built apart from the others because lootNpc and checkpoint must be set
		// on it before it goes into the array. MakeWave(2, 4, ...) gives it five enemies and gear
		// levels 2 to 4.
		WaveManager.Wave w3 = MakeWave(2, 4, goblinPrefab, goblinPrefab, wolfPrefab, impPrefab, wolfPrefab);
		w3.lootNpc = lootNpcPrefab;
		w3.checkpoint = true;
		// Waves in play order. Their gear ranges climb 1-2, 1-3, 2-4, 3-5, 4-6, and their enemy
		// counts are 3, 4, 5, 5 and 8.
		return new WaveManager.Wave[] {
			MakeWave(1, 2, goblinPrefab, goblinPrefab, goblinPrefab),
			MakeWave(1, 3, goblinPrefab, wolfPrefab, goblinPrefab, goblinPrefab),
			w3,
			MakeWave(3, 5, wolfPrefab, impPrefab, wolfPrefab, impPrefab, wolfPrefab),
			MakeWave(4, 6, goblinPrefab, wolfPrefab, goblinPrefab, impPrefab, goblinPrefab, wolfPrefab, impPrefab, goblinPrefab),
		};
	}

	/// <summary>
	/// Packs one wave. The params array is stored as given, not copied, so its order is the enemy
	/// list the WaveManager receives. lootNpc and checkpoint keep the Wave defaults.
	/// </summary>
	public static WaveManager.Wave MakeWave(int gearLevelMin, int gearLevelMax, params GameObject[] enemies) {
		WaveManager.Wave wave = new WaveManager.Wave();
		wave.enemies = enemies;
		wave.gearLevelMin = gearLevelMin;
		wave.gearLevelMax = gearLevelMax;
		return wave;
	}

	void Make(Func<BattleScene, WaveManager.Wave[]> makeWaves, float timeBetweenWaves, int mapId, string unlockKey) {
		camera = MainCamera();

		GameObject go_gm = new GameObject("GameManager");
		gameManager = go_gm.AddComponent<GameManager>();
		// The play field box is centred at the origin and sized 40 by 30. It spans x from -20 to
		// 20 and z from -15 to 15, which holds the mage at -14 and the spawn zone, whose far edge
		// is at 16.5.
		gameManager.playFieldExtents = Child("PlayField", go_gm.transform, Vector3.zero).AddComponent<BoxCollider>();
		gameManager.playFieldExtents.size = new Vector3(40, 10, 30);

		playmakerEffect = new GameObject("PlaymakerEffect").AddComponent<PlayMakerFSM>();
		soundManager = new GameObject("SoundManager").AddComponent<SoundManager>();
		soundManager.preInitCount = 4;
		poolManager = new GameObject("PoolManager").AddComponent<PoolManager>();
		spellDatabase = new GameObject("SpellDatabase").AddComponent<SpellDatabase>();
		ultimateSpellManager = new GameObject("UltimateSpellManager").AddComponent<UltimateSpellManager>();
		floatingTextManager = new GameObject("FloatingTextManager").AddComponent<FloatingTextManager>();
		// The prefab is registered before its UILabel is added. This still works because Prefab
		// returns the same object, so the add lands on it.
		floatingTextManager.textPrefab = Prefab(new GameObject("FloatingText"));
		floatingTextManager.textPrefab.AddComponent<UILabel>();
		arcaneDustManager = new GameObject("ArcaneDustManager").AddComponent<ArcaneDustManager>();
		mageAchievements = new GameObject("MageAchievements").AddComponent<MageAchievements>();

		// MakeHud must come first: the bars, the sprites and uiManager it sets are read on the
		// next lines.
		MakeHud();
		magicManager = new GameObject("MagicManager").AddComponent<MagicManager>();
		magicManager.cdBar1 = primarySpell;
		magicManager.cdBar2 = secondarySpell;
		magicManager.cdBar5 = tertiarySpell;
		magicManager.cdBar3 = utilitySlot1;
		magicManager.cdBar4 = utilitySlot2;
		// Each icon is the UISprite that SpellSlot put on the bar's own object, found with
		// GetComponent.
		magicManager.slot1Icon = primarySpell.GetComponent<UISprite>();
		magicManager.slot2Icon = secondarySpell.GetComponent<UISprite>();
		magicManager.slot5Icon = tertiarySpell.GetComponent<UISprite>();
		magicManager.slot3Icon = utilitySlot1.GetComponent<UISprite>();
		magicManager.slot4Icon = utilitySlot2.GetComponent<UISprite>();
		// ColdSnap is the only spell given a slow, of 0.25. FireBall applies Burn, and the other
		// two apply no condition.
		spellPrefabs = new GameObject[] {
			MakeSpell("FireSlash", PlayerProjectile.SpellElement.Fire, ConditionSprite.Conditions.None, 0),
			MakeSpell("FireBall", PlayerProjectile.SpellElement.Fire, ConditionSprite.Conditions.Burn, 0),
			MakeSpell("ColdSnap", PlayerProjectile.SpellElement.Ice, ConditionSprite.Conditions.Slow, 0.25f),
			MakeSpell("Zap", PlayerProjectile.SpellElement.Lightning, ConditionSprite.Conditions.None, 0),
		};
		magicManager.spells = spellPrefabs;
		// An empty array rather than null: this battle has no utility spells.
		magicManager.utilitySpells = new GameObject[0];

		utilitySpell = new GameObject("UtilitySpellManager").AddComponent<UtilitySpell>();
		// uiManager and the utility bars all come from MakeHud.
		utilitySpell.ui = uiManager;
		utilitySpell.cooldown1 = utilitySlot1;
		utilitySpell.cooldown2 = utilitySlot2;

		MakeTreasure();
		MakeEquipment();

		levelLoadReceive = new GameObject("LevelLoadReceive").AddComponent<LevelLoadReceive>();
		levelLoadReceive.mapId = mapId;

		// Centred at x = 15 with size 3 by 12, the spawn zone covers x from 13.5 to 16.5 and z
		// from -6 to 6.
		spawnZone = Child("SpawnZone", null, new Vector3(15, 0, 0)).AddComponent<BoxCollider>();
		spawnZone.size = new Vector3(3, 1, 12);
		// The loot NPC zone covers x from 0 to 8 and z from -7 to 7.
		lootNpcZone = Child("LootNpcZone", null, new Vector3(4, 0, 0)).AddComponent<BoxCollider>();
		lootNpcZone.size = new Vector3(8, 1, 14);

		// The player must exist before the fire zone, whose WeakSpot points at player.gameObject.
		MakePlayer();
		fireZone = Child("FireZone", null, new Vector3(-4, 0, 0));
		fireZone.tag = "FireZone";
		// The zone's extent comes from its scale, not from the collider's size. With a default
		// unit box it spans x from -5.5 to -2.5 and z from -9 to 9.
		fireZone.transform.localScale = new Vector3(3, 1, 18);
		fireZone.AddComponent<Renderer>();
		// As a trigger, the zone lets enemies walk into it instead of blocking them.
		fireZone.AddComponent<BoxCollider>().isTrigger = true;
		fireZone.AddComponent<WeakSpot>().rootPC = player.gameObject;

		inputManager = new GameObject("InputManager").AddComponent<InputManager>();

		// MakeEnemies reads spawnZone, lootNpcZone and fireZone, so it has to run after all three
		// exist.
		MakeEnemies();
		waveManager = new GameObject("WaveManager").AddComponent<WaveManager>();
		waveManager.timeBetweenWaves = timeBetweenWaves;
		waveManager.unlockKey = unlockKey;
		// makeWaves receives this scene with its prefab fields already filled, so it can call
		// MakeWave with goblinPrefab and the rest. A null callback falls back to DefaultWaves.
		waveManager.waves = (makeWaves != null) ? makeWaves(this) : DefaultWaves();
	}

	void MakeHud() {
		tr_ui = Child("UI Root", null, new Vector3(0, 100, 0)).transform;

		// Positions under the UI root are local. The life panel at (-10, 0, 10) therefore sits at
		// world (-10, 100, 10).
		lifePanel = Child("Life Panel", tr_ui, new Vector3(-10, 0, 10)).AddComponent<LifePanel>();
		lifePanel.LifeAmount = Label("LifeAmount", lifePanel.transform);
		lifePanel.lifeGauge = lifePanel.gameObject.AddComponent<UISlider>();

		manaPanel = Child("Mana Panel", tr_ui, new Vector3(-10, 0, 9)).AddComponent<ManaPanel>();
		manaPanel.ManaAmount = Label("ManaAmount", manaPanel.transform);
		manaPanel.manaGauge = manaPanel.gameObject.AddComponent<UISlider>();
		// The colour tween aims at red and stays disabled until a script turns it on.
		manaPanel.color = manaPanel.gameObject.AddComponent<TweenColor>();
		manaPanel.color.to = Color.red;
		manaPanel.color.enabled = false;

		xpBar = Child("XP Bar", tr_ui, new Vector3(0, 0, 11)).AddComponent<xpBar>();
		xpBar.experienceBar = xpBar.gameObject.AddComponent<UISlider>();
		xpBar.currentXpAmount = Label("CurrentXp", xpBar.transform);
		xpBar.neededXpAmount = Label("NeededXp", xpBar.transform);

		// The slots form a row at z = -11. The three spell slots sit at x = -6, -4 and -2, and the
		// two utility slots at x = 2 and 4, leaving a gap at x = 0.
		primarySpell = SpellSlot("Primary Spell", new Vector3(-6, 0, -11));
		secondarySpell = SpellSlot("Secondary Spell", new Vector3(-4, 0, -11));
		tertiarySpell = SpellSlot("Tertiary Spell", new Vector3(-2, 0, -11));
		utilitySlot1 = SpellSlot("Utility Slot 1", new Vector3(2, 0, -11));
		utilitySlot2 = SpellSlot("Utility Slot 2", new Vector3(4, 0, -11));

		Child("UltimateGauge", tr_ui, new Vector3(8, 0, -11)).AddComponent<BoxCollider>();
		// SparkGauge and WaveStatusBar share the local position (0, 0, 12).
		Child("SparkGauge", tr_ui, new Vector3(0, 0, 12)).AddComponent<ParticleSystem>();
		waveStatusBar = Child("WaveStatusBar", tr_ui, new Vector3(0, 0, 12)).AddComponent<WaveStatusBar>();
		waveStatusBar.waveProgressBar = waveStatusBar.gameObject.AddComponent<UISlider>();
		waveStatusBar.waveNumber = Label("WaveNumber", waveStatusBar.transform);
		waveStatusBar.countdownLabel = Label("Countdown", waveStatusBar.transform);

		challengeManager = Child("ChallengeManager", tr_ui, Vector3.zero).AddComponent<ChallengeManager>();
		challengeManager.loreText = Label("Lore Popup", challengeManager.transform);
		// Popup puts the fade on the label's own object, so the text and its fade move together.
		challengeManager.lorePopup = Popup(challengeManager.loreText.gameObject);
		challengeManager.rewardText = Label("Achievement Popup", challengeManager.transform);
		challengeManager.achievementPopup = Popup(challengeManager.rewardText.gameObject);
		challengeManager.gameCenterIcon = Child("GameCenterIcon", challengeManager.transform, Vector3.zero);

		uiManager = Child("UIManager", tr_ui, Vector3.zero).AddComponent<UIManager>();
		Transform tr = uiManager.transform;
		// Panel makes each child inactive, so every one of these screens starts hidden.
		uiManager.rootGameOver = Panel("GameOver", tr);
		uiManager.rootStats = Panel("Stats", tr);
		uiManager.highlightCharacterFrame = Panel("HighlightCharacter", tr);
		uiManager.rootBook = Panel("Book", tr);
		uiManager.highlightBookFrame = Panel("HighlightBook", tr);
		uiManager.rootPause = Panel("Pause", tr);
		uiManager.respecPopUp = Panel("RespecPopUp", tr);
		uiManager.respecMenu = Panel("RespecMenu", tr);
		uiManager.tutorialPage_enable = Panel("TutorialPage", tr);
		uiManager.characterPage_enable = Panel("CharacterPage", tr);
		uiManager.statsGlow = Panel("StatsGlow", tr);
		uiManager.skillsGlow = Panel("SkillsGlow", tr);
		uiManager.arcanePopupText = Label("ArcanePopup", tr);
		uiManager.respecPriceLabel = Label("RespecPrice", tr);
		uiManager.repairCount = Label("RepairCount", tr);
		uiManager.notEnoughArcane = Popup(Label("NotEnoughArcane", tr).gameObject);
		// Four buttons in a row at z = 11, at x = 10, 12, 14 and 16. Each has a BoxCollider that a
		// press can hit.
		uiManager.pauseBoxCollider = Child("PauseButton", tr, new Vector3(10, 0, 11)).AddComponent<BoxCollider>();
		uiManager.spellBoxCollider = Child("BookButton", tr, new Vector3(12, 0, 11)).AddComponent<BoxCollider>();
		uiManager.statsBoxCollider = Child("StatsButton", tr, new Vector3(14, 0, 11)).AddComponent<BoxCollider>();
		uiManager.inGameHelpCollider = Child("HelpButton", tr, new Vector3(16, 0, 11)).AddComponent<BoxCollider>();
		uiManager.fireBoostUiFx = Fx("FireBoostUiFx", tr);
		uiManager.iceBoostUiFx = Fx("IceBoostUiFx", tr);
		uiManager.lightningBoostUiFx = Fx("LightningBoostUiFx", tr);
		uiManager.poisonBoostUiFx = Fx("PoisonBoostUiFx", tr);
		uiManager.gameObject.AddComponent<AudioSource>();
	}

	/// <summary>
	/// Builds one HUD slot: a collider, a background sprite, a cooldown bar whose slider starts at
	/// 0, and a hidden Selected frame as a child.
	/// </summary>
	CoolDownBar SpellSlot(string s_name, Vector3 v_pos) {
		GameObject go = Child(s_name, tr_ui, v_pos);
		go.AddComponent<BoxCollider>();
		go.AddComponent<UISprite>().spriteName = "Extra_SpellSlot_Background";
		CoolDownBar bar = go.AddComponent<CoolDownBar>();
		bar.cooldownGauge = go.AddComponent<UISlider>();
		bar.cooldownGauge.value = 0;
		bar.selectedFrame = Panel("Selected", go.transform);
		return bar;
	}

	/// <summary>
	/// Every spell is a trigger prefab of the Tap fire type. Its speed starts at 12 with a cap of
	/// 24, and its icon name is the spell name after "Icon_", as in "Icon_FireBall".
	/// </summary>
	GameObject MakeSpell(string s_name, PlayerProjectile.SpellElement element, ConditionSprite.Conditions condition, float f_slow) {
		GameObject go = new GameObject(s_name);
		go.AddComponent<BoxCollider>().isTrigger = true;
		PlayerProjectile pp = go.AddComponent<PlayerProjectile>();
		pp.spellName = s_name;
		pp.iconName = "Icon_" + s_name;
		pp.spellElement = element;
		pp.spellType = PlayerProjectile.SpellFireType.Tap;
		pp.startVelocity = 12;
		pp.maxVelocity = 24;
		pp.acceleration = 24;
		// No lingering zone: these spells hit once.
		pp.tickBetweenDamage = 0;
		pp.slowEffect = f_slow;
		pp.conditionApplied = condition;
		// Prefab registers the object with Host and returns it unchanged.
		return Prefab(go);
	}

	void MakeTreasure() {
		treasureManager = new GameObject("Treasure Manager").AddComponent<TreasureManager>();
		treasureManager.commonColor = Color.white;
		treasureManager.uncommonColor = Color.green;
		treasureManager.rareColor = Color.blue;
		treasureManager.epicColor = new Color(0.6f, 0.2f, 0.8f);
		treasureManager.legendaryColor = new Color(1f, 0.5f, 0f);

		// Both potions and the orb are Common loot.
		lifePotionPrefab = MakeLoot("LifePotion", TreasureManager.Loot.TreasureLootObject.LifePotion, TreasureManager.TreasureRarity.Common);
		manaPotionPrefab = MakeLoot("ManaPotion", TreasureManager.Loot.TreasureLootObject.ManaPotion, TreasureManager.TreasureRarity.Common);
		orbPrefab = MakeLoot("Orb", TreasureManager.Loot.TreasureLootObject.Orb, TreasureManager.TreasureRarity.Common);
		// Each orb carries between 5 and 25 arcane dust.
		Loot orb = orbPrefab.GetComponent<Loot>();
		orb.arcaneDust_minValue = 5;
		orb.arcaneDust_maxValue = 25;
		equipmentPrefabs = new GameObject[5];
		// Casts each index from 0 to 4 to a rarity. Each item is named after its rarity's enum
		// name followed by "Equipment", and uses the same inventoryLayer, 5, as
		// equipmentObjectPrefab.
		for (int i = 0; i < 5; i++) {
			TreasureManager.TreasureRarity rarity = (TreasureManager.TreasureRarity)i;
			equipmentPrefabs[i] = MakeLoot(rarity + "Equipment", TreasureManager.Loot.TreasureLootObject.Equipment, rarity);
			equipmentPrefabs[i].AddComponent<EquipmentObject>().inventoryLayer = 5;
		}

		// The common table's weights sum to 8: 3 for the orb, 2 for each potion and 1 for common
		// equipment. The rare, epic and legendary tables each hold only their own equipment.
		treasureManager.commonLoot = new TreasureManager.WeighedLoot[] {
			Weighed(lifePotionPrefab, 2), Weighed(manaPotionPrefab, 2), Weighed(orbPrefab, 3), Weighed(equipmentPrefabs[0], 1) };
		treasureManager.uncommonLoot = new TreasureManager.WeighedLoot[] { Weighed(orbPrefab, 1), Weighed(equipmentPrefabs[1], 1) };
		treasureManager.rareLoot = new TreasureManager.WeighedLoot[] { Weighed(equipmentPrefabs[2], 1) };
		treasureManager.epicLoot = new TreasureManager.WeighedLoot[] { Weighed(equipmentPrefabs[3], 1) };
		treasureManager.legendaryLoot = new TreasureManager.WeighedLoot[] { Weighed(equipmentPrefabs[4], 1) };
	}

	/// <summary>
	/// The sprite name is the object's name, as in "LifePotion". Every loot prefab gets an
	/// Autodestruct with lifeTime 10.
	/// </summary>
	GameObject MakeLoot(string s_name, TreasureManager.Loot.TreasureLootObject type, TreasureManager.TreasureRarity rarity) {
		GameObject go = new GameObject(s_name);
		go.AddComponent<BoxCollider>();
		go.AddComponent<tk2dSprite>().SetSprite(s_name);
		go.AddComponent<Autodestruct>().lifeTime = 10;
		Loot loot = go.AddComponent<Loot>();
		loot.objectType = type;
		loot.rarity = rarity;
		return Prefab(go);
	}

	static TreasureManager.WeighedLoot Weighed(GameObject prefab, float f_weight) {
		TreasureManager.WeighedLoot wl = new TreasureManager.WeighedLoot();
		wl.prefab = prefab;
		wl.weight = f_weight;
		return wl;
	}

	void MakeEquipment() {
		// The backpack's GUI lies in the z = 0 plane, seen by its own camera along z, as the dragged
		// icon expects; it stands high above the field and the HUD.
		equipmentManager = Child("EquipmentManager", tr_ui, new Vector3(0, 100, 0)).AddComponent<EquipmentManager>();
		Transform tr = equipmentManager.transform;
		equipmentManager.inventoryFullLabel = Popup(Label("InventoryFull", tr).gameObject);

		backpack = Child("Backpack", tr, Vector3.zero).AddComponent<BackpackManager>();
		equipmentManager.backpack = backpack;
		// Once the manager is rotated at the end of this method, the camera's local (0, 10, 0)
		// lands at world offset (0, 0, -10). From there it sits in front of the z = 0 plane.
		GameObject go_guiCam = Child("GUI Camera", tr, new Vector3(0, 10, 0));
		backpack.guiCam = go_guiCam.AddComponent<Camera>();
		backpack.slots = new BackpackManager.BackpackSlot[12];
		for (int i = 0; i < backpack.slots.Length; i++) {
			backpack.slots[i] = new BackpackManager.BackpackSlot();
			// Twelve slots fill four columns and three rows. Slot i = 5 lands at (4 + 1 * 2, 0,
			// -2) = (6, 0, -2), and after the rotation its local z becomes height.
			backpack.slots[i].slot = UiBox("Slot", backpack.transform, new Vector3(4 + (i % 4) * 2, 0, -(i / 4) * 2)).transform;
		}
		// The nine gear slots form a three-by-three grid around Body, at x = -6 within the
		// manager.
		Transform tr_body = Child("Body", tr, new Vector3(-6, 0, 0)).transform;
		equipmentManager.chestSlot = UiBox("Attachment_Body", tr_body, new Vector3(0, 0, 0)).transform;
		equipmentManager.helmSlot = UiBox("Attachment_Head", tr_body, new Vector3(0, 0, 2)).transform;
		equipmentManager.shoulderSlot = UiBox("Attachment_Shoulder", tr_body, new Vector3(2, 0, 2)).transform;
		equipmentManager.bracerSlot = UiBox("Attachment_Bracers", tr_body, new Vector3(2, 0, 0)).transform;
		equipmentManager.ringSlot = UiBox("Attachment_Ring", tr_body, new Vector3(-2, 0, 0)).transform;
		equipmentManager.weaponSlot = UiBox("Attachment_Weapon", tr_body, new Vector3(-2, 0, 2)).transform;
		equipmentManager.trinketSlot = UiBox("Attachment_Trinket", tr_body, new Vector3(-2, 0, -2)).transform;
		equipmentManager.bootSlot = UiBox("Attachment_Boots", tr_body, new Vector3(0, 0, -2)).transform;
		equipmentManager.offhandSlot = UiBox("Attachment_OffHand", tr_body, new Vector3(2, 0, -2)).transform;
		// No field keeps the anvil; only its name and its box remain in the scene.
		UiBox("Anvil", tr, new Vector3(0, 0, -6));

		// Sprite names without "_": the saved gear data is split on it.
		equipmentManager.chestSprites = new string[] { "GearChest" };
		equipmentManager.helmSprites = new string[] { "GearHelm" };
		equipmentManager.shoulderSprites = new string[] { "GearShoulders" };
		equipmentManager.bracerSprites = new string[] { "GearBracers" };
		equipmentManager.ringSprites = new string[] { "GearRing" };
		equipmentManager.trinketSprites = new string[] { "GearTrinket" };
		equipmentManager.weaponSprites = new string[] { "GearWeapon" };
		equipmentManager.bootSprites = new string[] { "GearBoots" };
		equipmentManager.offhandSprites = new string[] { "GearOffhand" };

		// One allowance table for every slot: the budget of stat points per gear level (1-20) and
		// rarity (Common to Legendary).
		StatAllowance[] a_allowance = new StatAllowance[20];
		for (int i = 0; i < a_allowance.Length; i++) {
			a_allowance[i] = new StatAllowance();
			a_allowance[i].tierAllowance = new float[5];
			for (int r = 0; r < 5; r++) {
				// The budget is (rarity index + 1) * (level index + 3). Level 1 gives 3 for Common
				// and 15 for Legendary; level 20 gives 22 and 110.
				a_allowance[i].tierAllowance[r] = (r + 1) * (2 + i + 1);
			}
		}
		// Every slot shares this one array, so a change to one slot's allowance changes them all.
		equipmentManager.universalStatAllowance = a_allowance;
		equipmentManager.chestStatAllowance = a_allowance;
		equipmentManager.helmStatAllowance = a_allowance;
		equipmentManager.shoulderStatAllowance = a_allowance;
		equipmentManager.bracersStatAllowance = a_allowance;
		equipmentManager.ringStatAllowance = a_allowance;
		equipmentManager.trinketStatAllowance = a_allowance;
		equipmentManager.weaponStatAllowance = a_allowance;
		equipmentManager.bootsStatAllowance = a_allowance;
		equipmentManager.offhandStatAllowance = a_allowance;
		// Nine rates, as many as there are entries in stats below.
		equipmentManager.baseConversionRates = new int[] { 10, 6, 6, 5, 8, 8, 10, 5, 6 };
		// Order as LoadPredefined indexes it.
		equipmentManager.stats = new GearStat[] {
			Stat(GearStat.StatType.damage, "dmg", "Damage Modifier"),
			Stat(GearStat.StatType.maxMana, "mana", "Max Mana"),
			Stat(GearStat.StatType.fireDamage, "fire", "Fire Damage"),
			Stat(GearStat.StatType.iceDamage, "ice", "Ice Damage"),
			Stat(GearStat.StatType.lightningDamage, "light", "Lightning Damage"),
			Stat(GearStat.StatType.poisonDamage, "poison", "Poison Damage"),
			Stat(GearStat.StatType.slow, "slow", "Slow Effect"),
			Stat(GearStat.StatType.manaCost, "cost", "Mana Cost Reduction"),
			Stat(GearStat.StatType.maxLife, "life", "Max Life"),
		};

		equipmentObjectPrefab = new GameObject("EquipmentObject");
		equipmentObjectPrefab.AddComponent<BoxCollider>();
		equipmentObjectPrefab.AddComponent<tk2dSprite>();
		equipmentObjectPrefab.AddComponent<EquipmentObject>().inventoryLayer = 5;
		equipmentManager.equipmentObjectPrefab = Prefab(equipmentObjectPrefab);

		EquipmentTooltip tooltip = Child("Tooltip", tr, new Vector3(6, 0, 4)).AddComponent<EquipmentTooltip>();
		tooltip.gearName = Label("GearName", tooltip.transform);
		tooltip.tween = Popup(tooltip.gearName.gameObject);
		tooltip.statText = new UILabel[] { Label("Stat1", tooltip.transform), Label("Stat2", tooltip.transform), Label("Stat3", tooltip.transform), Label("Stat4", tooltip.transform) };
		equipmentManager.tooltip = tooltip;
		// Laid out flat, then stood up into the z = 0 plane.
		tr.rotation = Quaternion.Euler(-90, 0, 0);
		// The parent was turned by -90 degrees about x. Setting the camera's world rotation back
		// to identity points it along +z, at the upright backpack.
		go_guiCam.transform.rotation = Quaternion.identity;
	}

	/// <summary>
	/// Builds one stat definition with a white label colour. savePrefix is the short key, as in
	/// "dmg".
	/// </summary>
	static GearStat Stat(GearStat.StatType type, string s_prefix, string s_output) {
		GearStat stat = new GearStat();
		stat.statType = type;
		stat.savePrefix = s_prefix;
		stat.outputName = s_output;
		stat.labelColor = Color.white;
		return stat;
	}

	void MakePlayer() {
		GameObject go = Child("Player", null, new Vector3(f_playerX, 0, 0));
		go.tag = "Player";
		// The mage's wall: enemies walk to a point inside it and stop when they touch it.
		BoxCollider box = go.AddComponent<BoxCollider>();
		// The wall spans x from -15 to -13 and z from -8 to 8 around the mage.
		box.size = new Vector3(2, 2, 16);
		box.isTrigger = true;
		// The wall's WeakSpot names the player object as its root, exactly as the fire zone's
		// does.
		go.AddComponent<WeakSpot>().rootPC = go;
		player = go.AddComponent<PCManager>();
		player.manaRechargeAmount = 5;
		// XP needed to leave each level: 50, 100, 150, ...
		player.levels = new int[50];
		for (int i = 0; i < player.levels.Length; i++) {
			player.levels[i] = 50 * (i + 1);
		}
		// Three spell slots, all placed at the player's position as its children.
		player.activeSlot = Child("Spell Slot 1", go.transform, Vector3.zero).AddComponent<Spells>();
		player.activeSlot2 = Child("Spell Slot 2", go.transform, Vector3.zero).AddComponent<Spells>();
		player.activeSlot3 = Child("Spell Slot 3", go.transform, Vector3.zero).AddComponent<Spells>();
		// Hurt (under 50 and under 25 health) and death bursts.
		player.damageFire = new GameObject[5];
		for (int i = 0; i < 5; i++) {
			player.damageFire[i] = Child("DamageFire" + i, go.transform, Vector3.zero);
		}
		player.levelUpFX = Fx("LevelUpFX", go.transform);
		player.prefabFxOnHit = Fx("HitFX", go.transform);
		player.prefabFxOnHitAlt = Fx("HitFXAlt", go.transform);
		player.fireBoostFX = Fx("FireBoostFX", go.transform);
		player.iceBoostFX = Fx("IceBoostFX", go.transform);
		player.lightningBoostFX = Fx("LightningBoostFX", go.transform);
		player.poisonBoostFX = Fx("PoisonBoostFX", go.transform);
		// The boosts' looping sounds: ending a boost returns its sound to the pool.
		player.fireBoostFxSound = AudioClip.Create("FireBoostSound", 44100, 1, 44100, false);
		player.iceBoostFxSound = AudioClip.Create("IceBoostSound", 44100, 1, 44100, false);
		player.lightningBoostFxSound = AudioClip.Create("LightningBoostSound", 44100, 1, 44100, false);
		player.poisonBoostFxSound = AudioClip.Create("PoisonBoostSound", 44100, 1, 44100, false);
	}

	void MakeEnemies() {
		// The imp bolt carries its own Rigidbody and a half-unit box.
		GameObject go_proj = new GameObject("ImpBolt");
		go_proj.AddComponent<Rigidbody>();
		go_proj.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
		NPC_projectile proj = go_proj.AddComponent<NPC_projectile>();
		proj.speed = 8;
		proj.damageBasePoints = 5;
		npcProjectilePrefab = Prefab(go_proj);

		// Goblin: health 25, speed 2 to 4, 10 XP on death. The melee component is added to the
		// prefab after MakeEnemy has registered it.
		goblinPrefab = MakeEnemy("Goblin", 25, 2, 4, 10);
		MeleeNPC melee = goblinPrefab.AddComponent<MeleeNPC>();
		melee.damageBasePoints = 4;
		melee.attackInterval = 1;

		wolfPrefab = MakeEnemy("Wolf", 18, 3, 5, 12);
		melee = wolfPrefab.AddComponent<MeleeNPC>();
		melee.damageBasePoints = 3;
		melee.attackInterval = 0.7f;

		// The imp is the only ranged enemy. It takes fireZone as its shooting range, so fireZone
		// must already exist.
		impPrefab = MakeEnemy("Imp", 30, 2, 3, 15);
		NpcStats stats = impPrefab.GetComponent<NpcStats>();
		stats.isRanged = true;
		stats.shootingRange = fireZone;
		RangedNPC ranged = impPrefab.AddComponent<RangedNPC>();
		ranged.projectileObj = npcProjectilePrefab;
		ranged.fireInterval = 2;

		// Unlike the enemies, the loot NPC gets no NpcStats, no Rigidbody and no "Enemy" tag, so
		// searches by that tag never find it.
		GameObject go_lootNpc = new GameObject("TreasureGoblin");
		Child("sprite", go_lootNpc.transform, Vector3.zero).AddComponent<tk2dSpriteAnimator>();
		LootNpc lootNpc = go_lootNpc.AddComponent<LootNpc>();
		lootNpc.minSpeed = 2;
		lootNpc.maxSpeed = 4;
		lootNpc.spawnLootNpcZone = lootNpcZone;
		lootNpcPrefab = Prefab(go_lootNpc);
	}

	/// <summary>
	/// Builds the parts every enemy shares: the "Enemy" tag, a physics body, a 1.2-unit box, a
	/// sprite child with an animator, a ConditionSprite and its NpcStats.
	/// </summary>
	GameObject MakeEnemy(string s_name, float f_health, int i_minSpeed, int i_maxSpeed, int i_xp) {
		GameObject go = new GameObject(s_name);
		go.tag = "Enemy";
		// Trigger contacts need a Rigidbody on one side: the enemies carry it, so spells and zones
		// only meet through them.
		go.AddComponent<Rigidbody>();
		go.AddComponent<BoxCollider>().size = new Vector3(1.2f, 1.2f, 1.2f);
		GameObject go_sprite = Child("sprite", go.transform, Vector3.zero);
		go_sprite.AddComponent<tk2dSprite>();
		go_sprite.AddComponent<tk2dSpriteAnimator>();
		go.AddComponent<ConditionSprite>();
		NpcStats stats = go.AddComponent<NpcStats>();
		stats.npcName = s_name;
		stats.health = f_health;
		stats.minSpeed = i_minSpeed;
		stats.maxSpeed = i_maxSpeed;
		stats.experienceOnDeath = i_xp;
		// Both per-wave growth values are 0.1.
		stats.waveHealthModifier = 0.1f;
		stats.damagePointAddedPerWave = 0.1f;
		stats._splineVariance = 3;
		// Every enemy spawns in the one spawn zone and starts with a default Immunity.
		stats.spawnNpcZone = spawnZone;
		stats.immunity = new NpcStats.Immunity();
		// The treasure rates fall with rarity: 0.25, 0.1, 0.05, 0.02 and 0.01.
		stats.commonTreasureRate = 0.25f;
		stats.uncommonTreasureRate = 0.1f;
		stats.rareTreasureRate = 0.05f;
		stats.epicTreasureRate = 0.02f;
		stats.legendaryTreasureRate = 0.01f;
		return Prefab(go);
	}

	/// <summary>The main camera, above the field looking down on it.</summary>
	public static Camera MainCamera() {
		GameObject go_cam = new GameObject("Main Camera");
		go_cam.tag = "MainCamera";
		go_cam.transform.position = new Vector3(0, 20, 0);
		// A 90-degree turn about x points the camera's forward along -y, straight down at the y =
		// 0 field from 20 units above.
		go_cam.transform.rotation = Quaternion.Euler(90, 0, 0);
		Camera cam = go_cam.AddComponent<Camera>();
		cam.orthographicSize = 13;
		return cam;
	}

	/// <summary>
	/// Returns the same object, so a call can wrap a build and pass its result straight on.
	/// </summary>
	public static GameObject Prefab(GameObject go) {
		Host.MakePrefab(go);
		return go;
	}

	/// <summary>
	/// A null parent leaves the object at the root, so its local position is also its world
	/// position.
	/// </summary>
	static GameObject Child(string s_name, Transform parent, Vector3 v_localPos) {
		GameObject go = new GameObject(s_name);
		go.transform.parent = parent;
		go.transform.localPosition = v_localPos;
		return go;
	}

	/// <summary>
	/// A child at the parent's origin, made inactive so it starts hidden.
	/// </summary>
	static GameObject Panel(string s_name, Transform parent) {
		GameObject go = Child(s_name, parent, Vector3.zero);
		go.SetActive(false);
		return go;
	}

	static UILabel Label(string s_name, Transform parent) {
		return Child(s_name, parent, Vector3.zero).AddComponent<UILabel>();
	}

	/// <summary>
	/// A child with a collider and a UISprite, so it can be both hit and drawn.
	/// </summary>
	static GameObject UiBox(string s_name, Transform parent, Vector3 v_localPos) {
		GameObject go = Child(s_name, parent, v_localPos);
		go.AddComponent<BoxCollider>();
		go.AddComponent<UISprite>();
		return go;
	}

	static ParticleSystem Fx(string s_name, Transform parent) {
		return Child(s_name, parent, Vector3.zero).AddComponent<ParticleSystem>();
	}

	/// <summary>A fade the game only Toggles: it waits, disabled, until then.</summary>
	static TweenAlpha Popup(GameObject go) {
		TweenAlpha tween = go.AddComponent<TweenAlpha>();
		tween.enabled = false;
		return tween;
	}
}

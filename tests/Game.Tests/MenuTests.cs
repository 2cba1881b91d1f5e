/*
 * Builds each menu scene in code: Host.Build runs a delegate that makes a root object through
 * Scene<T>, hangs children and components under it with Row and Child, and fills the component's
 * fields, and Host.Step then runs frames. Tests drive the components by SendMessage or direct
 * calls, as buttons would. They check PlayerPrefs, statics such as Global.difficulty,
 * SimpleLoadScreen.nextLevel and LoadScreen.sceneToLoad, the level Host was asked to load, and
 * Host.Reported. The codex and MageAchievements keep static state across builds, so codex tests
 * call FirstRun first. Destroying go_root and building again stands for leaving and re-entering a
 * scene.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The main menu, its codex, the map and the loading screens, run as their scenes hold them.</summary>
public class MenuTests : GameTest {
	/// <summary>
	/// Root of the scene built last; Child and Row parent to it, so Scene&lt;T&gt; must run first
	/// in each build.
	/// </summary>
	static GameObject go_root;

	/// <summary>
	/// Makes i_count children named Entry0 upward, all starting as b_active, so a test can see
	/// which ones the component switches.
	/// </summary>
	static GameObject[] Row(int i_count, bool b_active) {
		GameObject[] a_gos = new GameObject[i_count];
		for (int i = 0; i < i_count; i++) {
			a_gos[i] = Child("Entry" + i);
			a_gos[i].SetActive(b_active);
		}
		return a_gos;
	}

	static GameObject Child(string s_name) {
		GameObject go = new GameObject(s_name);
		go.transform.parent = go_root.transform;
		return go;
	}

	/// <summary>
	/// Replaces go_root without destroying the previous root.
	/// </summary>
	static T Scene<T>(string s_name) where T : Component {
		go_root = new GameObject(s_name);
		return go_root.AddComponent<T>();
	}

	// A new run of the game: the codex has not yet made MageAchievements.
	static void FirstRun() {
		// The flag is private and static, so reflection resets it; clearing aID makes the next
		// codex build create MageAchievements again.
		typeof(CodexDisplay).GetField("initialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		MageAchievements.aID = null;
	}

	// The main menu's codex: locks and bestiary entries (unknown shown, tiers hidden), knob, toggle, music.
	static CodexDisplay BuildCodex() {
		CodexDisplay cd = null;
		// Sizes: 22 unknown markers, 57 entries in each of the c, b and d rows, 8 level and banner
		// locks and 5 checkpoint locks. c_values start off and the others on, so each assert sees
		// what the codex changed; the step after the build runs its first frame.
		Host.Build(delegate {
			cd = Scene<CodexDisplay>("Codex");
			cd.o_values = Row(22, true);
			cd.c_values = Row(57, false);
			cd.b_values = Row(57, true);
			cd.d_values = Row(57, true);
			cd.levels_unlock = Row(8, true);
			cd.banners_unlock = Row(8, true);
			cd.lockCheckpoint = Row(5, true);
			cd.gameCenterIcon = Child("GameCenter");
			cd.quitGameAndroid = Row(1, false)[0];
			cd.musicKnob = Child("Knob").AddComponent<UISlider>();
			cd.tutorialTextToggle = Child("Tutorial").AddComponent<UIToggle>();
			cd.introMusic = Child("Music").AddComponent<AudioSource>();
		});
		Host.Step(0.02f);
		return cd;
	}

	static MainMenuManager BuildMenu() {
		MainMenuManager mm = null;
		Host.Build(delegate {
			mm = Scene<MainMenuManager>("MainMenu");
			// The scene the menu hands on after a difficulty is chosen.
			mm.mainGameLevel = "Outskirts";
		});
		return mm;
	}

	static MapLocation BuildLocation(string s_scene, int i_mapId) {
		MapLocation ml = null;
		Host.Build(delegate {
			ml = Scene<MapLocation>("Location " + s_scene);
			ml.sceneName = s_scene;
			ml.mapId = i_mapId;
		});
		return ml;
	}

	static LoadScreen BuildLoadScreen(bool b_bar) {
		LoadScreen ls = null;
		Host.Build(delegate {
			ls = Scene<LoadScreen>("LoadScreen");
			ls.backdropRenderer = Child("Backdrop").AddComponent<Renderer>();
			// Passing false leaves the bar null for the no-bar case.
			ls.bar = b_bar ? Child("Bar").AddComponent<UIProgressBar>() : null;
		});
		Host.Step(0.02f);
		return ls;
	}

	// The level's loader for a map, which reads the level index that the map set.
	static int LevelToLoad(int i_mapId) {
		LevelLoadReceive llr = null;
		// A new receiver is made for each call, and its LevelToLoad is read right after the build,
		// without a frame step.
		Host.Build(delegate { llr = new GameObject("LevelLoader").AddComponent<LevelLoadReceive>(); llr.mapId = i_mapId; });
		return llr.LevelToLoad;
	}

	[Fact]
	public void ChoosingADifficultySavesItAndLoadsTheGameThroughTheLoadingScene() {
		// Easy is set beforehand so the change to Hard shows; building the menu must also
		// initialise LocalEncryptedData.
		Global.difficulty = Difficulty.Easy;
		SimpleLoadScreen.nextLevel = null;
		MainMenuManager mm = BuildMenu();
		Assert.True(LocalEncryptedData.initialized);
		mm.gameObject.SendMessage("LoadGameLevelHard");
		Assert.Equal(Difficulty.Hard, Global.difficulty);
		// Hard is saved as 2, and the menu hands Outskirts to SimpleLoadScreen and asks for the
		// SimpleLoading scene.
		Assert.Equal(2, PlayerPrefs.GetInt("Difficulty", -1));
		Assert.Equal("Outskirts", SimpleLoadScreen.nextLevel);
		Assert.Equal("SimpleLoading", Host.LevelRequested);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheMenuShowsEachDifficultyChosenBefore() {
		string[] a_buttons = { "LoadGameLevelEasy", "LoadGameLevelNormal", "LoadGameLevelHard" };
		for (int i = 0; i < 3; i++) {
			// The previous difficulty always differs from the one chosen: (i + 1) % 3 gives 1, 2
			// and 0 for choices 0, 1 and 2.
			Global.difficulty = (Difficulty)((i + 1) % 3);
			BuildMenu().gameObject.SendMessage(a_buttons[i]);
			// After leaving and rebuilding the menu, the new menu must show the saved choice.
			Object.DestroyImmediate(go_root);
			Assert.Equal((MainMenuManager.GameDifficulty)i, BuildMenu().difficulty);
			Assert.Equal(i, PlayerPrefs.GetInt("Difficulty", -1));
		}
	}

	[Fact]
	public void TheCodexShowsSavedProgressAndReportsItsAchievements() {
		FirstRun();
		// The static count starts at 0; the codex must load the saved 7 into it.
		SpellStatTracker.fireBallKills = 0;
		PlayerPrefs.SetInt("stat_FireBallKills", 7);
		PlayerPrefs.SetInt("BurningSands", 1);
		PlayerPrefs.SetInt("CrowsCheckpointReached", 2);
		PlayerPrefs.SetInt("stat_goblinKilled", 50);
		PlayerPrefs.SetInt("Shiny", 1);
		CodexDisplay cd = BuildCodex();
		MageAchievements ma = MageAchievements.aID;
		Assert.True(ma != null && ma.initialized);
		Assert.Equal(7, SpellStatTracker.fireBallKills);
		// BurningSands and the Crows checkpoint hide the locks at index 0, while index 1 stays
		// locked.
		Assert.False(cd.levels_unlock[0].active || cd.banners_unlock[0].active || cd.lockCheckpoint[0].active);
		Assert.True(cd.levels_unlock[1].active && cd.banners_unlock[1].active && cd.lockCheckpoint[1].active);
		// 50 goblin kills hide the goblin's unknown marker and open entries 0 and 1 while entry 2
		// stays hidden; the Shiny flag opens entry 30.
		Assert.False(cd.o_values[0].active);
		Assert.True(cd.c_values[0].active && cd.c_values[1].active && !cd.c_values[2].active && cd.b_values[2].active);
		Assert.False(cd.b_values[1].active || cd.d_values[1].active);
		Assert.True(cd.c_values[30].active && cd.o_values[1].active);
		cd.gameObject.SendMessage("FirstAchievement");
		cd.gameObject.SendMessage("KrakenAchievement");
		// Each button reports one id, in call order, at 100.
		Assert.Equal(new[] { "<ACHIEVEMENT_ID_WELCOME_MAGE>", "<ACHIEVEMENT_ID_KRAKEN_REACH_REWARD>" }, Reported());
		// The menu loads again: the achievements object is made only once.
		Object.DestroyImmediate(go_root);
		BuildCodex();
		Assert.Same(ma, MageAchievements.aID);
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// Returns the ids in the order Host recorded them; every report must carry 100.0.
	/// </summary>
	static List<string> Reported() {
		List<string> l_ids = new List<string>();
		foreach (KeyValuePair<string, double> kv in Host.Reported) {
			Assert.Equal(100.0, kv.Value);
			l_ids.Add(kv.Key);
		}
		return l_ids;
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	[InlineData(49)]
	[InlineData(500)]
	public void BestiaryTiersOpenAtOneTenFiftyAndFiveHundredKills(int i_kills) {
		// Wolf kills of 0, 1, 49 and 500: the unknown marker, o_values 2, hides from 1 kill on.
		// Tiers at 10, 50 and 500 open c_values 6 to 8 and hide both b and d; at 49, for example,
		// only the first tier is open.
		FirstRun();
		PlayerPrefs.SetInt("stat_wolfKilled", i_kills);
		CodexDisplay cd = BuildCodex();
		Assert.Equal(i_kills < 1, cd.o_values[2].active);
		int[] a_tiers = { 10, 50, 500 };
		for (int t = 0; t < 3; t++) {
			Assert.Equal(i_kills >= a_tiers[t], cd.c_values[6 + t].active);
			Assert.Equal(i_kills < a_tiers[t], cd.b_values[6 + t].active && cd.d_values[6 + t].active);
		}
	}

	[Fact]
	public void EveryCreatureAndCompletionFlagHasItsOwnCodexEntry() {
		FirstRun();
		// 500 kills for all 22 creatures and the 15 flags must together open every one of the 57
		// entries; the index in each message names any entry left closed.
		string[] a_creatures = { "goblin", "rat", "worm", "wolf", "spider", "scorpion", "skeleton", "mino", "giant",
			"ratkin", "imp", "lizard", "beholder", "crab", "human", "vampire", "kerberus", "styx", "sylkar", "drax", "smok", "scorn" };
		foreach (string s in a_creatures) {
			PlayerPrefs.SetInt("stat_" + s + "Killed", 500);
		}
		foreach (string s in new[] { "Shiny", "GotLoot", "PotionFound", "DualKillSuccess", "SpaceOdyssey", "ParallelUniverse",
			"CatchingFire", "WinterIsComing", "Electro", "Shielded", "FireMageComplete", "FrostMageComplete",
			"ArcaneMageComplete", "NecroMancerComplete", "ArchMage" }) {
			PlayerPrefs.SetInt(s, 1);
		}
		CodexDisplay cd = BuildCodex();
		for (int i = 0; i < 22; i++) {
			Assert.False(cd.o_values[i].active, "o_values " + i);
		}
		for (int i = 0; i < 57; i++) {
			Assert.True(cd.c_values[i].active && !cd.b_values[i].active && !cd.d_values[i].active, "entry " + i);
		}
	}

	[Fact]
	public void EachRegionOpensItsOwnLevelAndBanner() {
		string[] a_regions = { "BurningSands", "FrostWind", "BlackenedWoods", "DragonsHold", "TitanSpine", "HellBog", "KrakenReach", "OldWorld" };
		// Banner order differs from level order: KrakenReach, the seventh region, opens banner 3,
		// and DragonsHold through HellBog open banners 4 to 6.
		int[] a_banners = { 0, 1, 2, 4, 5, 6, 3, 7 };
		for (int r = 0; r < 8; r++) {
			// Each region starts again from Host.Reset and FirstRun, so only its own save is set.
			Host.Reset();
			FirstRun();
			PlayerPrefs.SetInt(a_regions[r], 1);
			CodexDisplay cd = BuildCodex();
			for (int i = 0; i < 8; i++) {
				// Only the region's own level lock and banner lock hide.
				Assert.Equal(i != r, cd.levels_unlock[i].active);
				Assert.Equal(i != a_banners[r], cd.banners_unlock[i].active);
			}
		}
	}

	[Fact]
	public void TheCodexRechecksRegionsAndCheckpointsEveryFrame() {
		FirstRun();
		CodexDisplay cd = BuildCodex();
		// Saves written after the codex is built are picked up on the next frame.
		PlayerPrefs.SetInt("KrakenReach", 1);
		PlayerPrefs.SetInt("KrakenCheckpointReached", 3);
		Host.Step(0.02f);
		Assert.False(cd.levels_unlock[6].active || cd.banners_unlock[3].active || cd.lockCheckpoint[4].active);
		// EraseProgress removes them, and the next frame shows the locks again.
		cd.EraseProgress();
		Host.Step(0.02f);
		Assert.True(cd.levels_unlock[6].active && cd.banners_unlock[3].active && cd.lockCheckpoint[4].active);
	}

	[Fact]
	public void CodexSettingsEraseToggleTutorialSetVolumeAndQuit() {
		FirstRun();
		PlayerPrefs.SetInt("stat_goblinKilled", 3);
		CodexDisplay cd = BuildCodex();
		// With no tutorial saves the toggle starts on, and the music starts at 0.75.
		Assert.True(cd.tutorialTextToggle.startsActive);
		Assert.Equal(0.75f, cd.introMusic.volume);
		// The knob's value reaches the volume after one frame.
		cd.musicKnob.value = 0.3f;
		Host.Step(0.02f);
		Assert.Equal(0.3f, cd.introMusic.volume);
		// Toggling writes all four tutorial keys.
		cd.gameObject.SendMessage("ToggleTutorial");
		foreach (string s in new[] { "TutorialTextDisabled", "tutorialShowed", "spellTutorialShowed", "characterTutorialShowed" }) {
			Assert.True(PlayerPrefs.HasKey(s), s);
		}
		// Erasing removes the kill stats and both tutorial text keys.
		cd.gameObject.SendMessage("EraseProgress");
		Assert.False(PlayerPrefs.HasKey("stat_goblinKilled") || PlayerPrefs.HasKey("TutorialTextDisabled") || PlayerPrefs.HasKey("TutorialTextEnabled"));
		// Escape only shows the quit prompt; quitting waits for QuitGame.
		Host.SetKey(KeyCode.Escape, true);
		Host.Step(0.02f);
		Assert.True(cd.quitGameAndroid.active);
		Assert.False(Host.QuitRequested);
		cd.gameObject.SendMessage("QuitGame");
		Assert.True(Host.QuitRequested);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ASavedTutorialOffStartsTheToggleOffAndTogglingShowsTutorialsAgain() {
		FirstRun();
		// Key presence is what counts: all four keys set to 0 still start the toggle off.
		foreach (string s in new[] { "tutorialShowed", "spellTutorialShowed", "characterTutorialShowed", "TutorialTextDisabled" }) {
			PlayerPrefs.SetInt(s, 0);
		}
		CodexDisplay cd = BuildCodex();
		Assert.False(cd.tutorialTextToggle.startsActive);
		// The first toggle deletes the keys, the second writes them back, and erasing turns the
		// toggle on again.
		cd.ToggleTutorial();
		Assert.False(PlayerPrefs.HasKey("TutorialTextDisabled") || PlayerPrefs.HasKey("tutorialShowed") || PlayerPrefs.HasKey("spellTutorialShowed"));
		cd.ToggleTutorial();
		Assert.True(PlayerPrefs.HasKey("TutorialTextDisabled") && PlayerPrefs.HasKey("characterTutorialShowed"));
		cd.EraseProgress();
		Assert.True(cd.tutorialTextToggle.startsActive);
	}

	/// <summary>
	/// A lambda cannot assign an out parameter, so the player is passed out through sp_made. The
	/// clip is 441000 samples at 44100 Hz, ten seconds long, set to play looped at volume 0.5.
	/// </summary>
	static SoundToggle BuildSound(out SoundPlayer sp) {
		SoundToggle st = null;
		SoundPlayer sp_made = null;
		Host.Build(delegate {
			st = Scene<SoundToggle>("SoundToggle");
			st.o_toggleSound = Child("Label").AddComponent<UILabel>();
			GameObject go = Child("Music");
			go.AddComponent<AudioSource>();
			sp_made = go.AddComponent<SoundPlayer>();
			sp_made.ac_sound = AudioClip.Create("theme", 441000, 1, 44100, false);
			sp_made.b_play = true;
			sp_made.b_looped = true;
			sp_made.f_volume = 0.5f;
		});
		Host.Step(0.02f);
		sp = sp_made;
		return st;
	}

	[Fact]
	public void TheSoundButtonSilencesAndRestoresThePlayers() {
		SoundPlayer sp;
		SoundToggle st = BuildSound(out sp);
		// With no sound save, building writes 1.
		Assert.Equal(1, PlayerPrefs.GetInt("sound"));
		Assert.Equal("\\>AUDIO ON", st.o_toggleSound.text);
		Assert.Equal(0.5f, sp.audio.volume);
		st.gameObject.SendMessage("BtnToggleSound");
		Assert.Equal(0, PlayerPrefs.GetInt("sound", -1));
		Assert.Equal("\\>AUDIO OFF", st.o_toggleSound.text);
		// Sound off sets the volume to 0 but leaves the music playing; turning it on again
		// restores the player's 0.5.
		Assert.Equal(0f, sp.audio.volume);
		Assert.True(sp.audio.isPlaying);
		st.gameObject.SendMessage("BtnToggleSound");
		Assert.Equal(0.5f, sp.audio.volume);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SavedSoundOffStartsSilent() {
		// A saved 0 is applied at start.
		PlayerPrefs.SetInt("sound", 0);
		SoundPlayer sp;
		SoundToggle st = BuildSound(out sp);
		Assert.Equal("\\>AUDIO OFF", st.o_toggleSound.text);
		Assert.Equal(0f, sp.audio.volume);
	}

	[Fact]
	public void TheResetButtonDeletesAllSaves() {
		PlayerPrefs.SetInt("arcaneDust", 40);
		PlayerPrefs.SetString("name", "mage");
		Host.Build(delegate { Scene<Reset>("Reset"); });
		// One frame runs before the press; after it both the int key and the string key are gone.
		Host.Step(0.02f);
		Assert.True(PlayerPrefs.HasKey("arcaneDust"));
		Host.PressButton("Reset");
		Host.Step(0.02f);
		Assert.False(PlayerPrefs.HasKey("arcaneDust") || PlayerPrefs.HasKey("name"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TitleRunesHandTheirLettersToTheManagerInOrder() {
		TitleRuneManager trm = null;
		TitleRune[] a_runes = new TitleRune[2];
		Host.Build(delegate {
			trm = Scene<TitleRuneManager>("Runes");
			for (int i = 0; i < 2; i++) {
				a_runes[i] = Child("Rune" + i).AddComponent<TitleRune>();
				// Rune 0 enters m and rune 1 enters a.
				a_runes[i].inputLetter = i == 0 ? "m" : "a";
			}
		});
		// Presses 0, 1, 0 must append their letters in press order, giving mam.
		foreach (int i in new[] { 0, 1, 0 }) {
			a_runes[i].gameObject.SendMessage("RunePressed");
		}
		Assert.Equal("mam", trm.enteredRunes);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void EnteringAnAreaFromItsCheckpointLoadsItThroughTheLoadingScene() {
		PlayerPrefs.SetInt("FrostWindCheckpointReached", 4);
		// Initialize runs first and the FrostWind value is then set to 0, so the 4 read later
		// comes from EnterAreaCheckpoint.
		LevelLoader.Initialize();
		LevelLoader.frostWindLevelToLoad = 0;
		LoadScreen.sceneToLoad = null;
		Host.Build(delegate { new GameObject("MapHud").AddComponent<MapHudInfo>(); });
		MapLocation ml = BuildLocation("FrostWind", 3);
		// Entering disables the location, names the area for LoadScreen and asks for
		// SimpleLoading; map 3's receiver then reads checkpoint 4.
		ml.gameObject.SendMessage("EnterAreaCheckpoint");
		Assert.False(ml.enabled);
		Assert.Equal("FrostWind", LoadScreen.sceneToLoad);
		Assert.Equal("SimpleLoading", Host.LevelRequested);
		Assert.Equal(4, LevelToLoad(3));
		// The map HUD's unlockLevel saves level2Unlocked as 1.
		GameObject.Find("MapHud").SendMessage("unlockLevel");
		Assert.Equal(1, PlayerPrefs.GetInt("level2Unlocked"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void EachMapStartsAtZeroOrAtItsOwnSavedCheckpoint() {
		// Checkpoints 10 to 15, one per map, make a map that reads another map's key give a wrong
		// number. Maps use ids 1 to 6; EnterAreaCheckpoint hands on the saved checkpoint and
		// EnterArea hands on 0.
		string[] a_maps = { "Crows", "BurningSands", "FrostWind", "Woods", "Kraken", "Dragon" };
		for (int m = 0; m < 6; m++) {
			PlayerPrefs.SetInt(a_maps[m] + "CheckpointReached", 10 + m);
		}
		LevelLoader.Initialize();
		for (int m = 0; m < 6; m++) {
			MapLocation ml = BuildLocation(a_maps[m], m + 1);
			ml.EnterAreaCheckpoint();
			Assert.Equal(10 + m, LevelToLoad(m + 1));
			ml.EnterArea();
			Assert.Equal(0, LevelToLoad(m + 1));
		}
	}

	[Fact]
	public void TheLoadingSceneLoadsTheAreaChosenOnTheMapAtItsCheckpoint() {
		PlayerPrefs.SetInt("KrakenCheckpointReached", 7);
		LevelLoader.Initialize();
		// The menu's Hard sets nextLevel to Outskirts first; the Kraken location chosen after it
		// decides what SimpleLoading loads, at checkpoint 7.
		BuildMenu().gameObject.SendMessage("LoadGameLevelHard");
		BuildLocation("Kraken", 5).EnterAreaCheckpoint();
		BuildSimpleLoading();
		Assert.Equal("Kraken", Host.LevelRequested);
		Assert.Equal(7, LevelToLoad(5));
		Assert.Empty(Host.Errors);
	}

	static SimpleLoadScreen BuildSimpleLoading(string s_next) {
		// Set before the build so the screen sees it when it runs.
		SimpleLoadScreen.nextLevel = s_next;
		return BuildSimpleLoading();
	}

	/// <summary>The "SimpleLoading" scene, with nextLevel as the scene before it left it.</summary>
	static SimpleLoadScreen BuildSimpleLoading() {
		SimpleLoadScreen sls = null;
		Host.Build(delegate {
			sls = Scene<SimpleLoadScreen>("SimpleLoading");
			sls.defaultScene = "MainMenu";
			// All three backgrounds start on, so ShownBackground can see the screen leave just
			// one.
			sls.randombackground = Row(3, true);
		});
		Host.Step(0.02f);
		return sls;
	}

	static int ShownBackground(SimpleLoadScreen sls) {
		// Returns the index of the only active background, or -1 if none is active; a second
		// active one fails the assert.
		int i_shown = -1;
		for (int i = 0; i < sls.randombackground.Length; i++) {
			if (sls.randombackground[i].active) {
				Assert.Equal(-1, i_shown);
				i_shown = i;
			}
		}
		return i_shown;
	}

	[Fact]
	public void TheSimpleLoadingScreenShowsOneBackgroundAndLoadsTheNextLevel() {
		// Seeded so the run repeats.
		Random.seed = 1;
		SimpleLoadScreen sls = BuildSimpleLoading("Outskirts");
		Assert.NotEqual(-1, ShownBackground(sls));
		Assert.Equal("Outskirts", Host.LevelRequested);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void WithoutANextLevelTheDefaultLoadsAndEveryBackgroundCanShow() {
		bool[] a_seen = new bool[3];
		// Seeds 0 to 29 with an empty nextLevel: each load must go to MainMenu, and together the
		// runs must show all three backgrounds. A -1 from ShownBackground would throw on indexing
		// a_seen.
		for (int s = 0; s < 30; s++) {
			Host.Reset();
			Random.seed = s;
			a_seen[ShownBackground(BuildSimpleLoading(""))] = true;
			Assert.Equal("MainMenu", Host.LevelRequested);
		}
		Assert.Equal(new[] { true, true, true }, a_seen);
		// Never set at all: the default as well.
		Host.Reset();
		BuildSimpleLoading(null);
		Assert.Equal("MainMenu", Host.LevelRequested);
	}

	[Fact]
	public void TheLoadScreenLoadsTheAreaWhenTheBarFills() {
		LoadScreen.sceneToLoad = "FrostWind";
		LoadScreen ls = BuildLoadScreen(true);
		// The first message at the bar's starting value, then one at 0.4, load nothing; only a
		// full bar loads the area.
		ls.gameObject.SendMessage("OnProgress");
		Assert.Null(Host.LevelRequested);
		ls.bar.value = 0.4f;
		ls.gameObject.SendMessage("OnProgress");
		Assert.Null(Host.LevelRequested);
		ls.bar.value = 1f;
		ls.gameObject.SendMessage("OnProgress");
		Assert.Equal("FrostWind", Host.LevelRequested);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheLoadScreenMeetsItsRequiredValueAndNeedsABar() {
		LoadScreen.sceneToLoad = "Woods";
		LoadScreen ls = BuildLoadScreen(true);
		// With ignoreFirst off and 0.5 required, 0.49 loads nothing and exactly 0.5 loads, so the
		// check includes equality.
		ls.ignoreFirst = false;
		ls.requiredValue = 0.5f;
		ls.bar.value = 0.49f;
		ls.OnProgress();
		Assert.Null(Host.LevelRequested);
		ls.bar.value = 0.5f;
		ls.OnProgress();
		Assert.Equal("Woods", Host.LevelRequested);
		Host.Reset();
		// Without a bar, repeated progress messages request no level.
		ls = BuildLoadScreen(false);
		ls.OnProgress();
		ls.OnProgress();
		Assert.Null(Host.LevelRequested);
	}

	/// <summary>
	/// Per creature: the MageAchievements method name, the part of its stat_…Killed save key, and
	/// the part of its achievement id.
	/// </summary>
	static readonly string[][] a_creatures = {
		new[] { "KilledGoblin", "goblin", "GOBLIN" }, new[] { "KilledRat", "rat", "RAT" }, new[] { "KilledWorm", "worm", "WORM" },
		new[] { "KilledWolf", "wolf", "WOLF" }, new[] { "KilledSpider", "spider", "SPIDER" },
		new[] { "KilledScorpion", "scorpion", "SCORPION" }, new[] { "KilledSkeleton", "skeleton", "SKELETON" },
		new[] { "KilledMinotaur", "mino", "MINOTAUR" }, new[] { "KilledGiant", "giant", "GIANT" },
		new[] { "KilledRatkin", "ratkin", "RATKIN" }, new[] { "KilledImp", "imp", "IMP" }, new[] { "KilledLizard", "lizard", "LIZARD" } };

	static MageAchievements Achievements() {
		MageAchievements ma = null;
		Host.Build(delegate { ma = new GameObject("MageAchievements").AddComponent<MageAchievements>(); });
		// Initialize is called directly after the build.
		ma.Initialize();
		return ma;
	}

	[Fact]
	public void EachAchievementReportsItsOwnIdOnce() {
		// Every other public parameterless method declared on MageAchievements is called once;
		// after each call the report count must grow by exactly one, and at the end all ids must
		// differ. The kill-tier methods are left out because they report only at exact counts.
		MageAchievements ma = Achievements();
		HashSet<string> h_counted = new HashSet<string>();
		foreach (string[] a in a_creatures) {
			h_counted.Add(a[0]);
		}
		int i_calls = 0;
		foreach (MethodInfo m in typeof(MageAchievements).GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)) {
			if (m.GetParameters().Length == 0 && m.Name != "Initialize" && !h_counted.Contains(m.Name)) {
				m.Invoke(ma, null);
				i_calls++;
				Assert.Equal(i_calls, Host.Reported.Count);
			}
		}
		Assert.Equal(i_calls, new HashSet<string>(Reported()).Count);
		Assert.Contains("<ACHIEVEMENT_ID_KILLED_SMOK>", Reported());
	}

	[Fact]
	public void CreatureAchievementsReportAtExactlyTenFiftyAndFiveHundredKills() {
		MageAchievements ma = Achievements();
		foreach (string[] a in a_creatures) {
			// Counts around each tier: 10, 50 and 500 must report, e.g. goblin at 50 gives the id
			// ending GOBLIN_50, while 9, 11, 499 and 501 report nothing. Reports are cleared
			// before each call.
			foreach (int i_kills in new[] { 9, 10, 11, 50, 499, 500, 501 }) {
				PlayerPrefs.SetInt("stat_" + a[1] + "Killed", i_kills);
				Host.Reported.Clear();
				typeof(MageAchievements).GetMethod(a[0]).Invoke(ma, null);
				bool b_tier = i_kills == 10 || i_kills == 50 || i_kills == 500;
				Assert.Equal(b_tier ? new[] { "<ACHIEVEMENT_ID_" + a[2] + "_" + i_kills + ">" } : new string[0], Reported());
			}
		}
	}
}

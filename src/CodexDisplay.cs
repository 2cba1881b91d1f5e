/*
 * Builds the codex and level-select screen from saved PlayerPrefs keys and stored kill counters,
 * and runs the menu's settings handlers. Awake stores the singleton, runs the one-time static
 * Initialize, pushes the publisher setting into Global and restores the tutorial toggle. Start
 * then reads each progress key once and hides lock overlays or reveals codex entries. Update
 * re-checks the checkpoint and level locks every frame, so erasing progress locks them again. The
 * public handlers erase progress, quit, flip tutorial prompts and forward achievement calls to
 * MageAchievements.aID.
 */
using UnityEngine;

public class CodexDisplay: MonoBehaviour {

	/// <summary>
	/// Codex entry objects, indexed per creature or goal. Unlocking hides the o_values entry on the
	/// first kill. Each c_values slot is shown, and the matching b_values and d_values slots are
	/// hidden, when that tier or goal is reached.
	/// </summary>
	public GameObject[] o_values;
	public GameObject[] c_values;
	public GameObject[] b_values;
	public GameObject[] d_values;
	/// <summary>
	/// levels_unlock and banners_unlock are lock overlays for the same level, but their indices do
	/// not match: DragonsHold uses level 3 with banner 4, and KrakenReach uses level 6 with banner
	/// 3.
	/// </summary>
	public GameObject[] levels_unlock;
	public GameObject[] banners_unlock;
	/// <summary>
	/// Checkpoint lock overlays in fixed order: Crows, BurningSands, FrostWind, Woods, Kraken.
	/// </summary>
	public GameObject[] lockCheckpoint;
	public GameObject gameCenterIcon;
	public GameObject quitGameAndroid;
	public UISlider musicKnob;
	public UIToggle tutorialTextToggle;

	public AudioSource introMusic;

	
	/// <summary>
	/// Set in every Awake, so the most recently awakened instance wins. GetInstance returns null
	/// until an Awake has run.
	/// </summary>
	private static CodexDisplay _instance;
	private bool tutorialEnable = true;
	public static bool isLowEndDevice;
	/// <summary>
	/// Mirrors musicKnob.value. Awake and Update both write it.
	/// </summary>
	public float volumeValue;
	public PublisherType en_publisher;

	
	public static CodexDisplay GetInstance() {
		return _instance;
	}
	
	void Awake() {
		// Initialize is static and guarded, so calling it from every Awake sets up the achievement
		// object and loads spell stats only once per run.
		_instance = this;
		Initialize ();
		Global.en_publisher = en_publisher;
		gameCenterIcon.SetActive (false);
		// The knob is forced to 0.75 on every load rather than restored from a saved value, and
		// volumeValue follows it.
		musicKnob.value = 0.75f;
		volumeValue = musicKnob.value;

		// Only the presence of these tutorial keys is ever checked; the stored 0 is irrelevant.
		// The enabled key is written only while the disabled key is absent.
		if(!PlayerPrefs.HasKey ("TutorialTextDisabled")){
			PlayerPrefs.SetInt ("TutorialTextEnabled", 0);
		}

		if (PlayerPrefs.HasKey ("TutorialTextEnabled")) {
			tutorialTextToggle.startsActive = true;
		}

		// This check runs last, so a saved disabled key overrides the enabled key written on an
		// earlier run.
		if (PlayerPrefs.HasKey ("TutorialTextDisabled")) {
			tutorialTextToggle.startsActive = false;
			tutorialEnable = false;
		}

	}

	/// <summary>
	/// Static flag, so it outlives scene reloads within the process.
	/// </summary>
	static bool initialized = false;
	
	public static void Initialize() {
		if (initialized)
			return;
		
		initialized = true;
		
		// DontDestroyOnLoad keeps this holder object across scene changes, and the guard prevents
		// a second one from being created.
		GameObject go = new GameObject();
		DontDestroyOnLoad(go);
		go.name = "MageAchievements";
		go.AddComponent<MageAchievements>();
		go.GetComponent<MageAchievements>().Initialize();
		
		SpellStatTracker.LoadSaveData();
	}
	
	void Start() {

		// Each block below only hides overlays or shows entries, and never resets them. Whatever
		// the scene starts with stays in place for missing keys.
		LevelLoader.Initialize ();

		if (PlayerPrefs.HasKey ("CrowsCheckpointReached")) {
			lockCheckpoint [0].SetActive (false);
		}
		if (PlayerPrefs.HasKey ("BurningSandsCheckpointReached")) {
			lockCheckpoint [1].SetActive (false);
		}
		if (PlayerPrefs.HasKey ("FrostWindCheckpointReached")) {
			lockCheckpoint [2].SetActive (false);
		}
		if (PlayerPrefs.HasKey ("WoodsCheckpointReached")) {
			lockCheckpoint [3].SetActive (false);
		}
		if (PlayerPrefs.HasKey ("KrakenCheckpointReached")) {
			lockCheckpoint [4].SetActive (false);
		}

		if (PlayerPrefs.HasKey ("BurningSands")) {
			levels_unlock [0].SetActive (false);
			banners_unlock [0].SetActive (false);
		}
		
		if (PlayerPrefs.HasKey ("FrostWind")) {
			levels_unlock [1].SetActive (false);
			banners_unlock [1].SetActive (false);
		}
		if (PlayerPrefs.HasKey ("BlackenedWoods")) {
			levels_unlock [2].SetActive (false);
			banners_unlock [2].SetActive (false);
		}
		if (PlayerPrefs.HasKey ("DragonsHold")) {
			levels_unlock [3].SetActive (false);
			banners_unlock [4].SetActive (false);
		}
		if (PlayerPrefs.HasKey ("TitanSpine")) {
			levels_unlock [4].SetActive (false);
			banners_unlock [5].SetActive (false);
		}

		if (PlayerPrefs.HasKey ("HellBog")) {
			levels_unlock [5].SetActive (false);
			banners_unlock [6].SetActive (false);
		}

		if (PlayerPrefs.HasKey ("KrakenReach")) {
			levels_unlock [6].SetActive (false);
			banners_unlock [3].SetActive (false);
		}

		if (PlayerPrefs.HasKey ("OldWorld")) {
			levels_unlock [7].SetActive (false);
			banners_unlock [7].SetActive (false);
		}

		//goblin
		int killedGoblins = PlayerPrefs.GetInt ("stat_goblinKilled");
		// PlayerPrefs.GetInt returns 0 for a missing key, so a new save changes nothing here. The
		// thresholds are cumulative: for example, 60 goblin kills hide o_values[0] and reveal
		// tiers c_values[0] and [1], while [2] waits for 500.
		if(killedGoblins >= 1){
			o_values [0].SetActive (false);
		}
		if(killedGoblins >= 10){
			// Each of the first ten creatures k uses o_values[k] and the three tier slots 3k to
			// 3k+2, so goblin is 0–2 and lizard is 27–29.
			c_values[0].SetActive (true);
			b_values[0].SetActive (false);
			d_values[0].SetActive(false);
		}
		if(killedGoblins >= 50){
			c_values[1].SetActive (true);
			b_values[1].SetActive (false);
			d_values[1].SetActive(false);
		}
		if(killedGoblins >= 500){
			c_values[2].SetActive (true);
			b_values[2].SetActive (false);
			d_values[2].SetActive(false);
		}

		//rat
		int killedRats = PlayerPrefs.GetInt ("stat_ratKilled");
		if(killedRats >= 1){
			o_values [1].SetActive (false);
		}
		if(killedRats >= 10){
			c_values[3].SetActive (true);
			b_values[3].SetActive (false);
			d_values[3].SetActive(false);
		}
		if(killedRats >= 50){
			c_values[4].SetActive (true);
			b_values[4].SetActive (false);
			d_values[4].SetActive(false);
		}
		if(killedRats >= 500){
			c_values[5].SetActive (true);
			b_values[5].SetActive (false);
			d_values[5].SetActive(false);
		}

		//wolf
		int killedWolfs = PlayerPrefs.GetInt ("stat_wolfKilled");
		if(killedWolfs >= 1){
			o_values [2].SetActive (false);
		}
		if(killedWolfs >= 10){
			c_values[6].SetActive (true);
			b_values[6].SetActive (false);
			d_values[6].SetActive(false);
		}
		if(killedWolfs >= 50){
			c_values[7].SetActive (true);
			b_values[7].SetActive (false);
			d_values[7].SetActive(false);
		}
		if(killedWolfs >= 500){
			c_values[8].SetActive (true);
			b_values[8].SetActive (false);
			d_values[8].SetActive(false);
		}

		//spider
		int killedSpiders = PlayerPrefs.GetInt ("stat_spiderKilled");
		if(killedSpiders >= 1){
			o_values [3].SetActive (false);
		}
		if(killedSpiders >= 10){
			c_values[9].SetActive (true);
			b_values[9].SetActive (false);
			d_values[9].SetActive(false);
		}
		if(killedSpiders >= 50){
			c_values[10].SetActive (true);
			b_values[10].SetActive (false);
			d_values[10].SetActive(false);
		}
		if(killedSpiders >= 500){
			c_values[11].SetActive (true);
			b_values[11].SetActive (false);
			d_values[11].SetActive(false);
		}

		//skeleton
		int killedSkeletons = PlayerPrefs.GetInt ("stat_skeletonKilled");
		if(killedSkeletons >= 1){
			o_values [4].SetActive (false);
		}
		if(killedSkeletons >= 10){
			c_values[12].SetActive (true);
			b_values[12].SetActive (false);
			d_values[12].SetActive(false);
		}
		if(killedSkeletons >= 50){
			c_values[13].SetActive (true);
			b_values[13].SetActive (false);
			d_values[13].SetActive(false);
		}
		if(killedSkeletons >= 500){
			c_values[14].SetActive (true);
			b_values[14].SetActive (false);
			d_values[14].SetActive(false);
		}

		//mino
		int killedMinos = PlayerPrefs.GetInt ("stat_minoKilled");
		if(killedMinos >= 1){
			o_values [5].SetActive (false);
		}
		if(killedMinos >= 10){
			c_values[15].SetActive (true);
			b_values[15].SetActive (false);
			d_values[15].SetActive(false);
		}
		if(killedMinos >= 50){
			c_values[16].SetActive (true);
			b_values[16].SetActive (false);
			d_values[16].SetActive(false);
		}
		if(killedMinos >= 500){
			c_values[17].SetActive (true);
			b_values[17].SetActive (false);
			d_values[17].SetActive(false);
		}

		//giant
		int killedGiants = PlayerPrefs.GetInt ("stat_giantKilled");
		if(killedGiants >= 1){
			o_values [6].SetActive (false);
		}
		if(killedGiants >= 10){
			c_values[18].SetActive (true);
			b_values[18].SetActive (false);
			d_values[18].SetActive(false);
		}
		if(killedGiants >= 50){
			c_values[19].SetActive (true);
			b_values[19].SetActive (false);
			d_values[19].SetActive(false);
		}
		if(killedGiants >= 500){
			c_values[20].SetActive (true);
			b_values[20].SetActive (false);
			d_values[20].SetActive(false);
		}

		//ratKin
		int killedRatKin = PlayerPrefs.GetInt ("stat_ratkinKilled");
		if(killedRatKin >= 1){
			o_values [7].SetActive (false);
		}
		if(killedRatKin >= 10){
			c_values[21].SetActive (true);
			b_values[21].SetActive (false);
			d_values[21].SetActive(false);
		}
		if(killedRatKin >= 50){
			c_values[22].SetActive (true);
			b_values[22].SetActive (false);
			d_values[22].SetActive(false);
		}
		if(killedRatKin >= 500){
			c_values[23].SetActive (true);
			b_values[23].SetActive (false);
			d_values[23].SetActive(false);
		}

		//imps
		int killedImps = PlayerPrefs.GetInt ("stat_impKilled");
		if(killedImps >= 1){
			o_values [8].SetActive (false);
		}
		if(killedImps >= 10){
			c_values[24].SetActive (true);
			b_values[24].SetActive (false);
			d_values[24].SetActive(false);
		}
		if(killedImps >= 50){
			c_values[25].SetActive (true);
			b_values[25].SetActive (false);
			d_values[25].SetActive(false);
		}
		if(killedImps >= 500){
			c_values[26].SetActive (true);
			b_values[26].SetActive (false);
			d_values[26].SetActive(false);
		}

		//lizards
		int killedLizards = PlayerPrefs.GetInt ("stat_lizardKilled");
		if(killedLizards >= 1){
			o_values [9].SetActive (false);
		}
		if(killedLizards >= 10){
			c_values[27].SetActive (true);
			b_values[27].SetActive (false);
			d_values[27].SetActive(false);
		}
		if(killedLizards >= 50){
			c_values[28].SetActive (true);
			b_values[28].SetActive (false);
			d_values[28].SetActive(false);
		}
		if(killedLizards >= 500){
			c_values[29].SetActive (true);
			b_values[29].SetActive (false);
			d_values[29].SetActive(false);
		}

		//scorpion
		int killedScorpions = PlayerPrefs.GetInt ("stat_scorpionKilled");
		// Scorpion and worm skip slots 30–32, which hold the Shiny, GotLoot and PotionFound goals.
		// They use 33–35 and 36–38.
		if(killedScorpions >= 1){
			o_values [10].SetActive (false);
		}
		if(killedScorpions >= 10){
			c_values[33].SetActive (true);
			b_values[33].SetActive (false);
			d_values[33].SetActive(false);
		}
		if(killedScorpions >= 50){
			c_values[34].SetActive (true);
			b_values[34].SetActive (false);
			d_values[34].SetActive(false);
		}
		if(killedScorpions >= 500){
			c_values[35].SetActive (true);
			b_values[35].SetActive (false);
			d_values[35].SetActive(false);
		}

		//worm
		int killedWorms = PlayerPrefs.GetInt ("stat_wormKilled");
		if(killedWorms >= 1){
			o_values [11].SetActive (false);
		}
		if(killedWorms >= 10){
			c_values[36].SetActive (true);
			b_values[36].SetActive (false);
			d_values[36].SetActive(false);
		}
		if(killedWorms >= 50){
			c_values[37].SetActive (true);
			b_values[37].SetActive (false);
			d_values[37].SetActive(false);
		}
		if(killedWorms >= 500){
			c_values[38].SetActive (true);
			b_values[38].SetActive (false);
			d_values[38].SetActive(false);
		}
		//beholders
		int killedBeholders = PlayerPrefs.GetInt ("stat_beholderKilled");
		// Beholder, crab, human and vampire have only a first-kill entry, at o_values 18–21, with
		// no tier slots.
		if(killedBeholders >= 1){
			o_values [18].SetActive (false);
		}

		//crabs
		int killedCrabs = PlayerPrefs.GetInt ("stat_crabKilled");
		if(killedCrabs >= 1){
			o_values [19].SetActive (false);
		}

		//humans
		int killedHumans = PlayerPrefs.GetInt ("stat_humanKilled");
		if(killedHumans >= 1){
			o_values [20].SetActive (false);
		}

		//vampire
		int killedVampires = PlayerPrefs.GetInt ("stat_vampireKilled");
		if(killedVampires >= 1){
			o_values [21].SetActive (false);
		}

		//minibosses
		//kerberus
		int killedKerberus = PlayerPrefs.GetInt ("stat_kerberusKilled");
		// Each miniboss reveals its whole entry on the first kill: o_values 12–17 paired with
		// c/b/d slots 39–44.
		if(killedKerberus >= 1){
			o_values [12].SetActive (false);
			c_values [39].SetActive (true);
			b_values [39].SetActive (false);
			d_values [39].SetActive (false);
		}

		//styx
		int killedStyx = PlayerPrefs.GetInt ("stat_styxKilled");
		if(killedStyx >= 1){
			o_values [13].SetActive (false);
			c_values [40].SetActive (true);
			b_values [40].SetActive (false);
			d_values [40].SetActive (false);
		}

		//sylkar
		int killedSylkar = PlayerPrefs.GetInt ("stat_sylkarKilled");
		if(killedSylkar >= 1){
			o_values [14].SetActive (false);
			c_values [41].SetActive (true);
			b_values [41].SetActive (false);
			d_values [41].SetActive (false);
		}

		//drax
		int killedDrax = PlayerPrefs.GetInt ("stat_draxKilled");
		if(killedDrax >= 1){
			o_values [15].SetActive (false);
			c_values [42].SetActive (true);
			b_values [42].SetActive (false);
			d_values [42].SetActive (false);
		}

		//smok
		int killedSmok = PlayerPrefs.GetInt ("stat_smokKilled");
		if(killedSmok >= 1){
			o_values [16].SetActive (false);
			c_values [43].SetActive (true);
			b_values [43].SetActive (false);
			d_values [43].SetActive (false);
		}

		//scorn
		int killedScorn = PlayerPrefs.GetInt ("stat_scornKilled");
		if(killedScorn >= 1){
			o_values [17].SetActive (false);
			c_values [44].SetActive (true);
			b_values [44].SetActive (false);
			d_values [44].SetActive (false);
		}


		//Completion
		if (PlayerPrefs.HasKey ("Shiny")) {
			c_values [30].SetActive (true);
			b_values [30].SetActive (false);
			d_values [30].SetActive (false);
		}
		if (PlayerPrefs.HasKey ("GotLoot")) {
			c_values [31].SetActive (true);
			b_values [31].SetActive (false);
			d_values [31].SetActive (false);
		}
		if (PlayerPrefs.HasKey ("PotionFound")) {
			c_values [32].SetActive (true);
			b_values [32].SetActive (false);
			d_values [32].SetActive (false);
		}
		if (PlayerPrefs.HasKey ("DualKillSuccess")) {
			c_values [45].SetActive (true);
			b_values [45].SetActive (false);
			d_values [45].SetActive (false);
		}
		if (PlayerPrefs.HasKey ("SpaceOdyssey")) {
			c_values [46].SetActive (true);
			b_values [46].SetActive (false);
			d_values [46].SetActive (false);
		}
		if (PlayerPrefs.HasKey ("ParallelUniverse")) {
			c_values [47].SetActive (true);
			b_values [47].SetActive (false);
			d_values [47].SetActive (false);
		}
		if (PlayerPrefs.HasKey ("CatchingFire")) {
			c_values [48].SetActive (true);
			b_values [48].SetActive (false);
			d_values [48].SetActive (false);
		}
		if (PlayerPrefs.HasKey ("WinterIsComing")) {
			c_values [49].SetActive (true);
			b_values [49].SetActive (false);
			d_values [49].SetActive (false);
		}
		if (PlayerPrefs.HasKey ("Electro")) {
			c_values [50].SetActive (true);
			b_values [50].SetActive (false);
			d_values [50].SetActive (false);
		}
		if (PlayerPrefs.HasKey ("Shielded")) {
			c_values [51].SetActive (true);
			b_values [51].SetActive (false);
			d_values [51].SetActive (false);
		}
		if (PlayerPrefs.HasKey ("FireMageComplete")) {
			c_values [52].SetActive (true);
			b_values [52].SetActive (false);
			d_values [52].SetActive (false);
		}
		if (PlayerPrefs.HasKey ("FrostMageComplete")) {
			c_values [53].SetActive (true);
			b_values [53].SetActive (false);
			d_values [53].SetActive (false);
		}
		if (PlayerPrefs.HasKey ("ArcaneMageComplete")) {
			c_values [54].SetActive (true);
			b_values [54].SetActive (false);
			d_values [54].SetActive (false);
		}
		if (PlayerPrefs.HasKey ("NecroMancerComplete")) {
			c_values [55].SetActive (true);
			b_values [55].SetActive (false);
			d_values [55].SetActive (false);
		}
		if (PlayerPrefs.HasKey ("ArchMage")) {
			c_values [56].SetActive (true);
			b_values [56].SetActive (false);
			d_values [56].SetActive (false);
		}

	}

	void Update(){
		//quit game with esc key
		if(Input.GetKey(KeyCode.Escape)){
			ToggleQuitGameMenu ();
		}
		volumeValue = musicKnob.value;
		// Volume follows the knob each frame, so the slider needs no change callback.
		introMusic.volume = musicKnob.value;
		// Unlike Start, these checks set both states, so deleting keys through EraseProgress shows
		// the locks again on the next frame.
		if(!(PlayerPrefs.HasKey ("CrowsCheckpointReached"))){
			lockCheckpoint [0].SetActive (true);
		} else if (PlayerPrefs.HasKey ("CrowsCheckpointReached")) {
			lockCheckpoint [0].SetActive (false);
		} 

		if(!(PlayerPrefs.HasKey ("BurningSandsCheckpointReached"))){
			lockCheckpoint [1].SetActive (true);
		}else if(PlayerPrefs.HasKey ("BurningSandsCheckpointReached")) {
			lockCheckpoint [1].SetActive (false);
		}

		if(!(PlayerPrefs.HasKey ("FrostWindCheckpointReached"))){
			lockCheckpoint [2].SetActive (true);
		}else if(PlayerPrefs.HasKey ("FrostWindCheckpointReached")){
			lockCheckpoint [2].SetActive (false);
		}
		if(!(PlayerPrefs.HasKey ("WoodsCheckpointReached"))){
			lockCheckpoint [3].SetActive (true);
		}else if(PlayerPrefs.HasKey ("WoodsCheckpointReached")){
			lockCheckpoint [3].SetActive (false);
		}

		if(!(PlayerPrefs.HasKey ("KrakenCheckpointReached"))){
			lockCheckpoint [4].SetActive (true);
		}else if(PlayerPrefs.HasKey ("KrakenCheckpointReached")){
			lockCheckpoint [4].SetActive (false);
		}
	

		// Only five level keys are re-checked each frame here. TitanSpine, HellBog and OldWorld
		// are read only in Start.
		if(!(PlayerPrefs.HasKey ("BurningSands"))){
			levels_unlock [0].SetActive (true);
			banners_unlock[0].SetActive (true);
		}
		else if (PlayerPrefs.HasKey ("BurningSands")) {
			levels_unlock [0].SetActive (false);
			banners_unlock[0].SetActive (false);
		} 
		
		if(!(PlayerPrefs.HasKey ("FrostWind"))){
			levels_unlock [1].SetActive (true);
			banners_unlock[1].SetActive (true);
		}
		else if (PlayerPrefs.HasKey ("FrostWind")) {
			levels_unlock [1].SetActive (false);
			banners_unlock[1].SetActive (false);
		}
		if(!(PlayerPrefs.HasKey ("BlackenedWoods"))){
			levels_unlock [2].SetActive (true);
			banners_unlock [2].SetActive (true);
		}
		else if (PlayerPrefs.HasKey ("BlackenedWoods")) {
			levels_unlock [2].SetActive (false);
			banners_unlock[2].SetActive (false);
		}
		if (!(PlayerPrefs.HasKey ("DragonsHold"))) {
			levels_unlock [3].SetActive (true);
			banners_unlock [4].SetActive (true);
		}
		else if (PlayerPrefs.HasKey ("DragonsHold")) {
			levels_unlock [3].SetActive (false);
			banners_unlock [4].SetActive (false);
		}
		if (!(PlayerPrefs.HasKey ("KrakenReach"))) {
			levels_unlock [6].SetActive (true);
			banners_unlock [3].SetActive (true);
		}
		else if (PlayerPrefs.HasKey ("KrakenReach")) {
			levels_unlock [6].SetActive (false);
			banners_unlock [3].SetActive (false);
		}




	}

	public void GameCenterButton(){
	}

	//Erase game progress
	public void EraseProgress(){
		// Deletes every PlayerPrefs key, including kill stats, checkpoints, level unlocks and
		// tutorial keys. The codex entries already revealed by Start stay visible until the scene
		// reloads.
		PlayerPrefs.DeleteAll ();
		tutorialEnable = true;
		// Restores the toggle's default to on, matching the deleted disabled key.
		if (!tutorialTextToggle.startsActive) {
			tutorialTextToggle.startsActive = true;
		}
	}
	//Toggle Quit Game Menu
	public void ToggleQuitGameMenu(){
		// Only shows the menu. Closing it is left to the menu itself.
		quitGameAndroid.SetActive (true);
	}

	public void QuitGame(){
		Application.Quit ();
	}

	//enable tutorial popups
	public void ToggleTutorial(){
		// Writing or deleting TutorialTextDisabled is what Awake reads on the next load to restore
		// this toggle.
		tutorialEnable = !tutorialEnable;
		if (!tutorialEnable) {
			PlayerPrefs.SetInt ("TutorialTextDisabled", 0);
		}
		if (tutorialEnable) {
			PlayerPrefs.DeleteKey ("TutorialTextDisabled");
		}

		// The three shown-flags are added or removed together, depending only on whether
		// tutorialShowed is present, not on the new toggle state.
		if (PlayerPrefs.HasKey ("tutorialShowed")) {
			//delete keys to reassign
			PlayerPrefs.DeleteKey ("tutorialShowed");
			PlayerPrefs.DeleteKey ("spellTutorialShowed");
			PlayerPrefs.DeleteKey ("characterTutorialShowed");
		} else {
			PlayerPrefs.SetInt ("tutorialShowed", 0);
			PlayerPrefs.SetInt ("spellTutorialShowed", 0);
			PlayerPrefs.SetInt ("characterTutorialShowed", 0);
		}
	}

	public void SetMusicVolume(float value){
		value = musicKnob.value;
	}
	#region get Mage Achievements
	/// <summary>
	/// Each handler forwards straight to MageAchievements.aID with no checks of its own.
	/// </summary>
	public void FirstAchievement(){
		MageAchievements.aID.WelcomeMage ();
	}
	public void BurningSandsAchievement(){
		MageAchievements.aID.BurningSandsReward();
	}
	public void FrostWindAchievement(){
		MageAchievements.aID.FrostWindReward ();
	}
	public void KrakenAchievement(){
		MageAchievements.aID.KrakenReachReward ();
	}
	public void DragonAchievement(){
		MageAchievements.aID.DragonHoldReward ();
	}
	public void BlackWoodsAchievement(){
		MageAchievements.aID.BlackWoodsReward ();
	}

	#endregion

}

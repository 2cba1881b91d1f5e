/*
 * Drives the in-game menus: pause, game over, the stats and spell book panels, their tutorials,
 * the spell respec purchase and tower repairs. Opening a panel sets GameManager's paused flag and
 * disables HUD colliders so clicks do not reach them, and the closing paths turn them back on.
 * Each frame, Update polls PCManager for unspent points to light the glows, rewrites the repairs
 * label and opens pause on Escape. The respec level and tutorial flags persist in PlayerPrefs.
 * Awake needs scene objects named GameManager and UltimateGauge; if either is missing,
 * GetComponent is called on null and Awake throws.
 */
using UnityEngine;

public class UIManager : MonoBehaviour
{
	public GameObject rootGameOver;
	public GameObject rootStats;
	public GameObject highlightCharacterFrame;
	public GameObject rootBook;
	public GameObject highlightBookFrame;
	public GameObject rootPause;
	public GameObject respecPopUp;
	public UILabel	  arcanePopupText;
	public UILabel	  respecPriceLabel;
	public TweenAlpha notEnoughArcane;
	public UILabel    repairCount;
	public AudioClip  resetSpellsSound;
	/// <summary>
	/// Index into the respec price table, loaded in Start and raised after each respec;
	/// GetRespecPrice holds it at 10 or below.
	/// </summary>
	private static int reSpecLevel;
    public GameObject tutorialPage_enable;
    public GameObject characterPage_enable;
    public GameObject statsGlow;
    public GameObject skillsGlow;
	
	public Collider pauseBoxCollider;
	public Collider spellBoxCollider;
	public Collider statsBoxCollider;
	public Collider inGameHelpCollider;
	private Collider ultimateGaugeCollider;
	
	private bool escKeyEnabled;
	
	/// <summary>
	/// Static, so Awake resets it to 3 on every scene load; each RepairTower use takes one.
	/// </summary>
	private static int repairCountLeft = 3;
	
	private static UIManager _instance;
	
	private static int 	  arcaneAmount;
	
	/// <summary>
	/// Last price set by GetRespecPrice; ShowRespecPrice and resetSpells read it.
	/// </summary>
	private static int 	  respecPrice;
	
	private GameManager gameManager;
	private int redeemedSkillPoints;
	
	private int totalSkillPoints;
	
	
	public static UIManager GetInstance()
    {
        return _instance;
    }
	
	/// <summary>
	/// Runs after Awake and sets respecPrice from the saved level, so the respec popup has a price
	/// before any purchase.
	/// </summary>
	void Start(){
		arcaneAmount = PlayerPrefs.GetInt("arcaneDust");	
		reSpecLevel = PlayerPrefs.GetInt("ReSpec Level");
		GetRespecPrice(reSpecLevel);
	}
	
	void Awake()
    {
        _instance = this;
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		// The sound setting defaults to on when it has never been saved.
		if(!PlayerPrefs.HasKey("sound")){
			PlayerPrefs.SetInt("sound",1);
		}
		
		Global.b_sound = PlayerPrefs.GetInt("sound")==1? true:false;
		repairCountLeft = 3;
		
		
		// Cached here because the pause, game over and repair paths toggle this collider.
		ultimateGaugeCollider = GameObject.Find("UltimateGauge").GetComponent<Collider>();
    }
	
	// Update is called once per frame
	void Update () {
        totalSkillPoints = PlayerPrefs.GetInt("totalSkillsPoints");
        redeemedSkillPoints = totalSkillPoints;

        // Only 0 and counts of 1 or more are handled; a negative count leaves the glow as it was.
        if (PCManager.GetInstance().UnspentPoints == 0)
        {
            statsGlow.SetActive(false);
        }
        else if (PCManager.GetInstance().UnspentPoints >= 1)
        {
            statsGlow.SetActive(true);
        }

        if (PCManager.GetInstance().UnspentSkill == 0)
        {
            skillsGlow.SetActive(false);
        }
        else if (PCManager.GetInstance().UnspentSkill >= 1)
        {
            skillsGlow.SetActive(true);
        }


		// Three repairs show "You have 3 Repairs remaining". At one or zero, the count is wrapped
		// in bracket color tags to show it in red, with the singular "Repair".
		if(repairCountLeft > 1){
			repairCount.text = "You have "+ repairCountLeft.ToString()+ " Repairs remaining";
		}
		if(repairCountLeft <= 1){
			repairCount.text = "You have [ff0000]"+ repairCountLeft.ToString()+ "[-] Repair remaining";
		}
		
		// ShowPause sets the paused flag at once, so on the next frame this check blocks Escape.
		// Holding the key therefore opens the menu once.
		if(!GameManager.GetInstance().paused){
			escKeyEnabled = true;
		} else{
			escKeyEnabled = false;
		}
		
		
		if(escKeyEnabled && Input.GetKey(KeyCode.Escape))
		{
			ShowPause();
		}
		
		
	}
	
	/// <summary>
	/// Shows the live balance from ArcaneDustManager, not the static arcaneAmount.
	/// </summary>
	public void ShowArcaneAmount(){
		arcanePopupText.text = ArcaneDustManager.Instance.Arcane.ToString();
	}
	
	public ParticleSystem fireBoostUiFx;
	public ParticleSystem iceBoostUiFx;
	public ParticleSystem lightningBoostUiFx;
	public ParticleSystem poisonBoostUiFx;
	

	/// <summary>
	/// The object is activated on both paths, so calling with false still leaves it active.
	/// </summary>
	public void emitFireBoostUiFX(bool playMe){
		fireBoostUiFx.gameObject.SetActive(true);
		if(playMe){
			fireBoostUiFx.Play();
		}else{
			fireBoostUiFx.Stop();
		}
	}
	
	public void emitIceBoostUiFX(bool playMe){
		
		iceBoostUiFx.gameObject.SetActive(true);
		if(playMe){
			iceBoostUiFx.Play();
		} else {
			iceBoostUiFx.Stop();
		}
	}
	
	public void emitLightningBoostUiFX(bool playMe){
		
		lightningBoostUiFx.gameObject.SetActive(true);
		if(playMe){
			lightningBoostUiFx.Play();
		} else {
			lightningBoostUiFx.Stop();
		}
	}
	
	public void emitPoisonBoostUiFX(bool playMe){
		
		poisonBoostUiFx.gameObject.SetActive(true);
		if(playMe){
			poisonBoostUiFx.Play();
		} else {
			poisonBoostUiFx.Stop();
		}
	}
	

	
	/// <summary>
	/// Disables the same five colliders that LeavePause turns back on.
	/// </summary>
	public void ShowPause(){
		GameManager.GetInstance().paused = true;
		rootPause.SetActive(true);
		pauseBoxCollider.enabled = false;
		spellBoxCollider.enabled = false;
		statsBoxCollider.enabled = false;
		inGameHelpCollider.enabled = false;
		ultimateGaugeCollider.enabled = false;
		
		
	}
	
	public void LeavePause(){
		GameManager.GetInstance().paused = false;
		rootPause.SetActive(false);
		pauseBoxCollider.enabled = true;
		spellBoxCollider.enabled = true;
		statsBoxCollider.enabled = true;
		inGameHelpCollider.enabled = true;
		ultimateGaugeCollider.enabled = true;
	}

    /// <summary>
    /// ShowBook tests only whether this key exists, so deleting it shows the book tutorial again on
    /// the next open.
    /// </summary>
    public void ResetBookTutorial()
    {
        PlayerPrefs.DeleteKey("spellTutorialShowed");
    }

    public void ResetCharacterTutorial()
    {
        PlayerPrefs.DeleteKey("characterTutorialShowed");
    }
	
	/// <summary>
	/// Turns off four colliders, not the in-game help collider. ShowGameOver(false) unpauses but
	/// leaves those colliders off; RepairTower re-enables them itself.
	/// </summary>
	public void ShowGameOver(bool show){
		GameManager.GetInstance().paused = show;
		rootGameOver.SetActive(show);
		rootStats.SetActive(false);
		rootBook.SetActive(false);
		pauseBoxCollider.enabled = false;
		spellBoxCollider.enabled = false;
		statsBoxCollider.enabled = false;
		ultimateGaugeCollider.enabled = false;
		
	}
	
	
	public static int GetArcane()
    {
        return ArcaneDustManager.Instance.Arcane;
    }
	
	/// <summary>
	/// Hands amount to ArcaneDustManager.BuyWithArcane; resetSpells passes the current respec
	/// price.
	/// </summary>
	public static void SetNewArcaneAmount(int amount)
	{
		arcaneAmount = amount;
		

		
		ArcaneDustManager.Instance.BuyWithArcane(amount);
		 
	}
	
	
	
	/// <summary>
	/// Indexes 0 to 10 map to prices from 50 up to 5000. Any other index leaves respecPrice at its
	/// previous value. The clamp applies to the stored level, not to index: after a respec at level
	/// 10, the call with 11 saves 10 and keeps the price at 5000. Every call also saves the level.
	/// </summary>
	public int GetRespecPrice(int index){
		if(reSpecLevel >= 11){
			reSpecLevel = 10;
		}
		switch(index){
			case 0: 
				respecPrice = 50;
				break;
			case 1: 
				respecPrice = 100;
				break;
			case 2: 
				respecPrice = 200;
				break;
			case 3: 
				respecPrice = 300;
				break;
			case 4: 
				respecPrice = 400;
				break;
			case 5: 
				respecPrice = 500;
				break;
			case 6: 
				respecPrice = 750;
				break;
			case 7: 
				respecPrice = 1000;
				break;
			case 8: 
				respecPrice = 1500;
				break;
			case 9: 
				respecPrice = 2000;
				break;
			case 10: 
				respecPrice = 5000;
				break;
			
		}
		PlayerPrefs.SetInt("ReSpec Level", reSpecLevel);
		PlayerPrefs.Save();
		return respecPrice;
	}
	
	/// <summary>
	/// Without the SpellRankIncreased key the popup stays hidden; with it, the prompt shows the
	/// cached respecPrice.
	/// </summary>
	public void ShowRespecPrice(){
		respecPopUp.SetActive(false);
		if(!PlayerPrefs.HasKey("SpellRankIncreased")){
			respecPriceLabel.text = "[ff0000]No Spells to Unlearn[-]";
			respecPopUp.SetActive(false);
		} else {
			respecPriceLabel.text = "[26fcff]Unlearn ALL Spells for[-][ff0000] "+ respecPrice.ToString()+"[-][26fcff] Arcane Dust?[-]";
			respecPopUp.SetActive(true);
		}
	}
	
	public GameObject respecMenu;
	
	public void resetSpells(){
		if(PlayerPrefs.HasKey("SpellRankIncreased")){
			// GetRespecPrice recomputes and saves respecPrice before the comparison, so the charge
			// below uses the same price.
			if(GetArcane() >= GetRespecPrice(reSpecLevel)){
				PlayerPrefs.DeleteKey("SpellRankIncreased");
				SetNewArcaneAmount(respecPrice);
				SoundManager.PlayAudioClip(resetSpellsSound, this.transform.position);
				// Deletes the saved level of each spell, so every spell starts from its default
				// level.
				PlayerPrefs.DeleteKey("FireSlashLevel");
				PlayerPrefs.DeleteKey("FireBallLevel");
				PlayerPrefs.DeleteKey("BlackHoleLevel");
				PlayerPrefs.DeleteKey("BlizzardLevel");
				PlayerPrefs.DeleteKey("BloodPoolLevel");
				PlayerPrefs.DeleteKey("CursedGraspLevel");
				PlayerPrefs.DeleteKey("EnergyShieldLevel");
				PlayerPrefs.DeleteKey("FireShieldLevel");
				PlayerPrefs.DeleteKey("FrostBeamLevel");
				PlayerPrefs.DeleteKey("FrostBlastLevel");
				PlayerPrefs.DeleteKey("HydraLevel");
				PlayerPrefs.DeleteKey("IceBallLevel");
				PlayerPrefs.DeleteKey("IceShardLevel");
				PlayerPrefs.DeleteKey("LavaBeamLevel");
				PlayerPrefs.DeleteKey("LightningFluxLevel");
				PlayerPrefs.DeleteKey("ManaPoolLevel");
				PlayerPrefs.DeleteKey("MeteorLevel");
				PlayerPrefs.DeleteKey("ObeliskLevel");
				PlayerPrefs.DeleteKey("PoisonBarrageLevel");
				PlayerPrefs.DeleteKey("SpiderSwarmLevel");
				PlayerPrefs.DeleteKey("ZapLevel");
				PlayerPrefs.DeleteKey("ColdSnapLevel");
				PlayerPrefs.DeleteKey("AddLifeLevel");
				PlayerPrefs.DeleteKey("AddManaLevel");
				PlayerPrefs.DeleteKey("RegenLifeLevel");
				PlayerPrefs.DeleteKey("BoostManaLevel");
				PlayerPrefs.DeleteKey("FireBoostLevel");
				PlayerPrefs.DeleteKey("IceBoostLevel");
				PlayerPrefs.DeleteKey("LightningBoostLevel");
				PlayerPrefs.DeleteKey("PoisonBoostLevel");
				PlayerPrefs.DeleteKey("RemoveManaCostLevel");
				PCManager.GetInstance().ResetLevelStuff();
				// Raises the level and reprices the next respec, e.g. from 200 at level 2 to 300
				// at level 3.
				reSpecLevel ++;
				GetRespecPrice(reSpecLevel);
				// Closing and then reopening the book redraws it after the reset.
				ShowBook(false);
				ShowBook(true);
			} else{
				notEnoughArcane.Toggle();
			}
			
		}
	}
	
	
	
	private bool bookActive = false;
	
	private bool statsActive = false;
	
	
	/// <summary>
	/// Opening stats clears bookActive, so the next Book() call opens the book instead of trying to
	/// close it.
	/// </summary>
	public void Stats(){
		statsActive = !statsActive;
		if(bookActive)
		{
			bookActive = false;
		}
		ShowStats(statsActive);
		
	}
	
	public void Book(){
		bookActive = !(bookActive);
		if(statsActive)
		{
			statsActive = false;
		}
		ShowBook(bookActive);
		
	}
	
	
	/// <summary>
	/// The tutorial pauses the game, and the paused = show line below keeps it paused while the
	/// panel is open.
	/// </summary>
	public void ShowStats(bool show){
        if (show && !PlayerPrefs.HasKey("characterTutorialShowed"))
        {
            CharacterTutorial();
        }
		
		GameManager.GetInstance().paused = show;
		rootStats.SetActive(show);
		highlightCharacterFrame.SetActive(show);
		rootBook.SetActive(false);
		highlightBookFrame.SetActive(false);
		
		// The pause button is off while the panel is open and back on when it closes.
		pauseBoxCollider.enabled = !show;
	}
	
	
	/// <summary>
	/// Opening shows the spell tutorial if it has not been seen yet; closing does not.
	/// </summary>
	public void ShowBook(bool show){
		
        if (show && !PlayerPrefs.HasKey("spellTutorialShowed"))
        {
            BookTutorial();
        }
        

		GameManager.GetInstance().paused = show;
		rootBook.SetActive(show);
		highlightBookFrame.SetActive(show);
		rootStats.SetActive(false);
		highlightCharacterFrame.SetActive(false);
		
		pauseBoxCollider.enabled = !show;
	}

    void BookTutorial()
    {
        GameManager.GetInstance().paused = true;
        
        tutorialPage_enable.SetActive(true);
    }
    void CharacterTutorial()
	{
		GameManager.GetInstance().paused = true;
		
		characterPage_enable.SetActive(true);
	}
	
	void Quit()
	{
		Application.LoadLevel("MainMenu");
	}
	
	/// <summary>
	/// Clears both toggle flags so the next Stats or Book call opens its panel.
	/// </summary>
	void Resume()
	{
		ShowStats(false);
		ShowBook(false);
		statsActive = false;
		bookActive = false;
		GameManager.GetInstance().paused = false;
		pauseBoxCollider.enabled = true;
	}
	void Retry()
	{
	
		// Reloads the current scene; RetryCheckpoint does the same but passes true to
		// SetLevelIndex.
		LevelLoadReceive.levelLoader.SetLevelIndex(false);
		Application.LoadLevel(Application.loadedLevel);
		
	}
	
	void RetryCheckpoint()
	{
		LevelLoadReceive.levelLoader.SetLevelIndex(true);
		Application.LoadLevel(Application.loadedLevel);
	}
	
	/// <summary>
	/// Does nothing once repairs run out: after three uses the count is 0. Otherwise it closes the
	/// panels, restores life and mana, unpauses and turns the HUD colliders back on.
	/// </summary>
	void RepairTower()
	{
		if(repairCountLeft > 0){
			ShowStats(false);
			ShowBook(false);
			GameManager.GetInstance().paused = false;
			ShowGameOver(false);
			PCManager.GetInstance().ResetLife();
			PCManager.GetInstance().ResetMana();
			pauseBoxCollider.enabled = true;
			spellBoxCollider.enabled = true;
			statsBoxCollider.enabled = true;
			ultimateGaugeCollider.enabled = true;
			
			repairCountLeft--;
		
		}
	
	}
	
	/// <summary>
	/// Calls CountPlayTime after one second and then every second while enabled; OnDisable stops
	/// it.
	/// </summary>
	void OnEnable(){
		
		InvokeRepeating("CountPlayTime", 1, 1);
	}
	
	void OnDisable(){
	
		CancelInvoke("CountPlayTime");
	}
	
	/// <summary>
	/// Counts the seconds that pass while the game is not paused.
	/// </summary>
	int i_playTime = 0;
	void CountPlayTime(){
		
		if(!GameManager.GetInstance().paused){
			i_playTime ++;
		}
	}
	
	
	/// <summary>
	/// The tutorial checks test only whether these keys exist, so storing 0 still stops the
	/// tutorials from showing.
	/// </summary>
	public void BtnTutorialEnd()
    {
        PlayerPrefs.SetInt("tutorialShowed", 0);
        PlayerPrefs.SetInt("spellTutorialShowed", 0);
        PlayerPrefs.SetInt("characterTutorialShowed", 0);
        PlayerPrefs.SetInt("TutorialTextDisabled", 0);
		
		MageAchievements.aID.Erudite();	
    }

	/// <summary>
	/// Plays only when sound is enabled and a clip is given, through this object's own audio
	/// source.
	/// </summary>
	void PlaySound(AudioClip ac_clip)
	{
		if(Global.b_sound){
			if(ac_clip != null)
			{
				audio.clip = ac_clip;
				audio.Play();
			}
		}
	}
}

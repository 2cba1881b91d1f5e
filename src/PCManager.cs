/*
 * Runs the player character as one scene-wide instance: it tracks health, mana and experience,
 * restores level, stat and skill progress from PlayerPrefs in Start, and writes each change back
 * as it happens. Each frame, Update clamps health, pushes numbers and gauge fractions to the life,
 * mana and XP panels, regenerates mana, advances the charge of a held spell and switches the
 * damage and death effects. Input arrives through InputDown and InputUp, which pick one of three
 * spell slots by selectedSpellSlot and either fire at once or start a charge that UpdateCharge
 * feeds with mana until release. FireWeapon passes down a chain to FireSecondWeapon and
 * FireThirdWeapon, pays a mana cost cut by the stat modifiers and hands those modifiers to the
 * spawned projectile. Awake must run before Start, since it sets the instance and the first-load
 * flag that Start reads.
 */
using UnityEngine;

public class PCManager : MonoBehaviour
{

    /// <summary>
    /// When set, OnDamage zeroes incoming damage and FireWeapon makes the slot 0 spell cost no
    /// mana.
    /// </summary>
    public bool b_godMode;

    /// <summary>
    /// True only while health is strictly above zero, so a value of exactly 0 counts as dead.
    /// </summary>
    public bool isAlive()
    {
        return health > 0;
    }

    /// <summary>
    /// Returns the instance stored in Awake; it is null until a PCManager has woken, and if several
    /// wake the last one wins.
    /// </summary>
    public static PCManager GetInstance()
    {
        return _instance;
    }

    public GameObject deathPrefab;
    public AudioClip soundOnGettingDamaged;
    public AudioClip altSoundOnGettingDamaged;

    public AudioClip levelUpSound;    

    /// <summary>
    /// Current health; Update clamps it to MaxHealth() every frame and sets it to 0 once it reaches
    /// or drops below zero.
    /// </summary>
    public float health = 100;
    /// <summary>
    /// Starting value copied into baseMax in Awake and Start; the cap shown and enforced in Update
    /// is computed by MaxHealth(), not read from this field.
    /// </summary>
    private float maxHealth = 100;
    /// <summary>
    /// Base term of MaxHealth(), before the vitality and flat bonus terms are added.
    /// </summary>
    private float baseMax = 100;
    public float mana = 100;
    /// <summary>
    /// Mana cap; UpdatePlayerStats shifts it by the change in the mana bonus, and MaxMana exposes
    /// it directly.
    /// </summary>
    private float maxMana = 100;

    public ParticleSystem prefabFxOnHit;
    public ParticleSystem prefabFxOnHitAlt;
    public ParticleSystem levelUpFX;

    public int currentXP = 0;
    /// <summary>
    /// XP needed for the next level, read from levels[level - 1]; levels therefore needs an entry
    /// for every level up to the cap of 40.
    /// </summary>
    public float requiredXP = 100;
    /// <summary>
    /// Seconds that must pass after the last successful cast before Update starts regenerating
    /// mana.
    /// </summary>
    public float manaRechargeSpeed = 1;
    /// <summary>
    /// Mana regenerated per second; Update overwrites it by level from level 5 upward, so the
    /// inspector value only holds below level 5.
    /// </summary>
    public float manaRechargeAmount = 1;
    
    /// <summary>
    /// Copy of manaRechargeSpeed set in Awake and refreshed by UpdateManaRechargeTime; the
    /// regeneration check in Update reads manaRechargeSpeed itself.
    /// </summary>
    private float _manaRechargeSpeed;
    /// <summary>
    /// Time.time of the last successful cast, the start point of the regeneration delay.
    /// </summary>
    private float _lastRechargeTime;
    /// <summary>
    /// Values from the previous frame, so the life and mana gauges are only redrawn when the value
    /// changed.
    /// </summary>
    private float manaLastFrame;
    private float lifeLastFrame;
    /// <summary>
    /// currentXP as seen at the end of the last unpaused frame; the XP bar is redrawn on every
    /// frame where the two differ.
    /// </summary>
    private float xpLastKill;
    /// <summary>
    /// One-based level, loaded in Start and raised one step at a time by LevelUp up to 40.
    /// </summary>
    private int level;    
    /// <summary>
    /// XP thresholds, indexed by level - 1.
    /// </summary>
    public int[] levels;

    public tk2dSprite[] availableSprites;
    /// <summary>
    /// Start hides all of them. Index 0 shows between 25 and 50 health, index 1 below 25, and
    /// indexes 2 to 4 form the death burst, so at least five entries are needed.
    /// </summary>
    public GameObject[] damageFire;
    
    /// <summary>
    /// The three equipped slots, matching index 0, 1 and 2 in selectedSpellSlot, in MagicManager
    /// calls and in the spellSlot1 to spellSlot3 prefs.
    /// </summary>
    public Spells activeSlot;
    public Spells activeSlot2;
    public Spells activeSlot3;
    /// <summary>
    /// Set when a cast finds too little mana; ManaWarning keeps the warning shown until
    /// manaDisappearTime runs out.
    /// </summary>
    private bool lowMana;
    private Bounds _playableBounds;
    private Transform tr_this;
    private ManaPanel manaGauge;
    private LifePanel lifeGauge;
    private xpBar experienceBar;
    private MagicManager magicManager;
    [System.NonSerialized]
    public PlayMakerFSM playmakerEffect;
    private static PCManager _instance = null;
    /// <summary>
    /// 0, 1 or 2; chooses the slot used by InputDown, InputUp and the FireWeapon chain.
    /// </summary>
    public int selectedSpellSlot;
    /// <summary>
    /// Seconds the low-mana warning lasts; the warning text only appears during its first quarter.
    /// </summary>
    public float manaVisibilitytimer = 2.5f;

    /// <summary>
    /// True from an InputDown on a non-tap spell until InputUp; Update calls UpdateCharge only
    /// while it is set.
    /// </summary>
    private bool chargingSpell;
    /// <summary>
    /// The PlayerProjectile component on the slot's prefab, not on a spawned projectile; the fire
    /// methods compare against it to decide who gets the charge count.
    /// </summary>
    private PlayerProjectile chargedSpell;
    private Vector3 chargeTarget;
    /// <summary>
    /// Seconds between charge steps; nextCharge counts down from it.
    /// </summary>
    private float chargeInterval;
    private float nextCharge;
    /// <summary>
    /// Number of charge steps after which charging stops drawing mana.
    /// </summary>
    private int maxCharges;
    private int currentChargeIntervals;
    private float manaPerCharge;
    private float manaDisappearTime;

    /// <summary>
    /// True when the "firstLoad" pref is missing or 1; Start then puts FireSlash in slot 0 and
    /// writes 0 to the pref.
    /// </summary>
    private bool firstLoad;

    //STAT VARIABLES
    //assigned per level
    private int vitalityModifier;
    /// <summary>
    /// Points spent by IncreasePower and IncreaseVitality and saved under stats_power and
    /// stats_vitality; each vitality point adds 10 to MaxHealth().
    /// </summary>
    private int powerModifier;
    private int unspentStatPoints;
    private int unspentSkillPoints;
    private int totalStatPoints;
    private int totalSkillPoints;

    //assigned by stat allocation
    public float damageModifier;
    /// <summary>
    /// Upper limits that UpdatePlayerStats clamps the matching modifier to; there is no lower
    /// limit.
    /// </summary>
    public float damageCap = 100;
    public float criticalChanceModifier;
    public float fireModifier;
    public float fireCap = 100;
    public float iceModifier;
    public float iceCap = 100;
    public float lightningModifier;
    public float lightningCap = 100;
    public float poisonModifier;
    public float poisonCap = 100;
    public float spellSpeedModifier;
    public float slowEffectModifier;
    public float slowCap = 100;
    public float aoeRangeModifier;
    public float residualSlowDurationModifier;
    /// <summary>
    /// Used as a fraction: cooldowns are multiplied by (1 - cooldownModifier), so 0.2 leaves 80% of
    /// the cooldown. The mana reduction, by contrast, is a percentage divided by 100.
    /// </summary>
    public float cooldownModifier;
    public float manaCostReductionModifier;
    /// <summary>
    /// In percent; at 50 every spell costs half its listed mana.
    /// </summary>
    public float manaReduxCap = 50;


    //assigned by stat allocation
    private float dmgMod; 
    /// <summary>
    /// The amount each source stat last added, kept so UpdatePlayerStats can replace the old bonus
    /// with the new one instead of stacking them.
    /// </summary>
    private float fireDmgMod; 
    private float iceDmgMod; 
    private float lightDmgMod; 
    private float poisonDmgMod; 
    private float manaCostRedux; 
    /// <summary>
    /// Flat health bonus added in MaxHealth(); UpdatePlayerStats replaces it outright on each call.
    /// </summary>
    private float mHealthMod; 
    private float mManaMod; 
    private float slwMod; 

    /// <summary>
    /// Applies a full new set of bonuses. Each modifier gets only the change since the previous
    /// call (new value minus stored value), is clamped at its cap, and the part that fit is stored,
    /// so the next call takes back exactly what was added. Example: damageModifier 90, dmgMod 0,
    /// cap 100, dmg 15 gives 105, extra 5, so the modifier becomes 100 and dmgMod 10; a later call
    /// with dmg 0 brings it back to 90. Repeating the same arguments changes nothing.
    /// </summary>
    public void UpdatePlayerStats(float dmg, float fDmg, float iDmg, float lDmg, float pDmg, float mpC, float mHealth, float mMana, float slw)
    {
        //damage
        damageModifier += dmg - dmgMod;
        if (damageModifier > damageCap)
        {
            float extra = damageModifier - damageCap;
            dmg -= extra;
            damageModifier = damageCap;
        }
        
        //fire
        fireModifier += fDmg - fireDmgMod;
        if (fireModifier > fireCap)
        {
            float extra = fireModifier - fireCap;
            fDmg -= extra;
            fireModifier = fireCap;
        }
        //ice
        iceModifier += iDmg - iceDmgMod;
        if (iceModifier > iceCap)
        {
            float extra = iceModifier - iceCap;
            iDmg -= extra;
            iceModifier = iceCap;
        }
        //lightning
        lightningModifier += lDmg - lightDmgMod;
        if (lightningModifier > lightningCap)
        {
            float extra = lightningModifier - lightningCap;
            lDmg -= extra;
            lightningModifier = lightningCap;
        }
        //poison
        poisonModifier += pDmg - poisonDmgMod;
        if (poisonModifier > poisonCap)
        {
            float extra = poisonModifier - poisonCap;
            pDmg -= extra;
            poisonModifier = poisonCap;
        }
        //spell cost
        manaCostReductionModifier += mpC - manaCostRedux;
        if (manaCostReductionModifier > manaReduxCap)
        {
            float extra = manaCostReductionModifier - manaReduxCap;
            mpC -= extra;
            manaCostReductionModifier = manaReduxCap;
        }
        //mana
        maxMana += mMana - mManaMod;
        //health
        mHealthMod = mHealth;
        //slow
        slowEffectModifier += slw - slwMod;
        if (slowEffectModifier > slowCap)
        {
            float extra = slowEffectModifier - slowCap;
            slw -= extra;
            slowEffectModifier = slowCap;
        }
        
        // Stored only after every cap has trimmed its argument, so each stored amount matches what
        // its modifier really gained. The mana bonus has no cap and moves maxMana directly, while
        // the health bonus is just stored for MaxHealth().
        dmgMod = dmg;
        fireDmgMod = fDmg; 
        iceDmgMod = iDmg; 
        lightDmgMod = lDmg; 
        poisonDmgMod = pDmg; 
        manaCostRedux = mpC; 
        mManaMod = mMana;
        slwMod = slw;
    }


    /// <summary>
    /// Links the player to scene objects found by name, so each named object must exist with its
    /// component or the GetComponent call throws. It then restores progress from PlayerPrefs and
    /// fills the spell slots. maxHealth is recomputed before the saved vitality is copied in, while
    /// health is set afterwards from MaxHealth() with the loaded value.
    /// </summary>
    void Start()
    {
        // Hide every damage effect so none shows at the start.
        foreach (GameObject go in damageFire)
        {
            go.SetActive(false);
        }



        GameObject.Find("UtilitySpellManager").GetComponent<UtilitySpell>().pc = this;

        GameObject.Find("GameManager").GetComponent<GameManager>().PlayerCheckIn(this);
        InputManager.GetInstance()._player = this;
        manaGauge = GameObject.Find("Mana Panel").GetComponent<ManaPanel>();
        lifeGauge = GameObject.Find("Life Panel").GetComponent<LifePanel>();
        experienceBar = GameObject.Find("XP Bar").GetComponent<xpBar>();
        manaLastFrame = mana;
        lifeLastFrame = health;
        
        //load all the PlayerPrefs
        int _currentXP = PlayerPrefs.GetInt("stats_currentXP", 0);
        int _level = PlayerPrefs.GetInt("stat_playerLevel", 1);
        int _unspentStatPoints = PlayerPrefs.GetInt("statsPointsAvailable", unspentStatPoints);
        int _unspentSkillPoints = PlayerPrefs.GetInt("skillsPointsAvailable", unspentSkillPoints);
        int _totalSkillPoints = PlayerPrefs.GetInt("totalSkillPoints", totalSkillPoints);
        int _vitality = PlayerPrefs.GetInt("stats_vitality", vitalityModifier);
        baseMax = maxHealth;
        maxHealth = MaxHealth();        
        int _power = PlayerPrefs.GetInt("stats_power", powerModifier);

        //player data
        currentXP = _currentXP;
        level = _level;
        unspentStatPoints = _unspentStatPoints;
        unspentSkillPoints = _unspentSkillPoints;
        totalSkillPoints = _totalSkillPoints;
        vitalityModifier = _vitality;
        powerModifier = _power;

        health = MaxHealth();
        // A saved level of 0 or one above the length of levels would index outside the array here.
        requiredXP = levels[level - 1];
        magicManager = GameObject.Find("MagicManager").GetComponent<MagicManager>();
        magicManager.pcManager = this;

        // Slots get their back-reference before MagicManager assigns spells to them.
        activeSlot.pc = this;
        activeSlot2.pc = this;
        activeSlot3.pc = this;

        //add in spell loading by name

        string _aS = PlayerPrefs.GetString("spellSlot1", string.Empty);
        string _aS2 = PlayerPrefs.GetString("spellSlot2", string.Empty);
        string _aS3 = PlayerPrefs.GetString("spellSlot3", string.Empty);
        magicManager.AssignSpellToSlot(0, _aS);
        magicManager.AssignSpellToSlot(1, _aS2);
        magicManager.AssignSpellToSlot(2, _aS3);

        //if calling PCManager.Start() before the first level, the player will have 
        //no abilities accessible. Call this to set them up initially
        if (firstLoad)
        {
            magicManager.AssignSpellToSlot(0, "FireSlash");
        }

        // Start always leaves slot 0 selected; ResetLevelStuff makes the same call with true as
        // the second argument.
        magicManager.SelectSpellSlot(0, false);

        //other stuff to initialize
        GameObject.Find("XP Bar").GetComponent<xpBar>().player = this;
        // Writing 0 makes the next Awake read firstLoad as false, so later loads keep the saved
        // slots without the FireSlash default.
        if (firstLoad)
        {
            PlayerPrefs.SetInt("firstLoad", 0);
        }
    }


    /// <summary>
    /// Refunds every skill point earned, puts FireSlash in slot 0 and empties slots 1 and 2, both
    /// here and in MagicManager. Needs Start to have set magicManager.
    /// </summary>
    public void ResetLevelStuff()
    {
        unspentSkillPoints = totalSkillPoints;
        PlayerPrefs.SetInt("skillsPointsAvailable", unspentSkillPoints);

        magicManager.AssignSpellToSlot (0, "FireSlash");
        ResetSpell(1);
        ResetSpell(2);

        magicManager.SelectSpellSlot(0, true);
    }


    /// <summary>
    /// Raises exactly one level per call up to 40 and does not check currentXP itself, so the
    /// caller decides when a level is earned. Excess XP carries over: with currentXP 130 and
    /// requiredXP 100, 30 remains and requiredXP becomes the next entry of levels. It grants one
    /// stat and one skill point, refills health and mana, saves to PlayerPrefs and plays the
    /// level-up feedback.
    /// </summary>
    public void LevelUp()
    {
        if(level < 40)
        {
            level += 1;
            //calculate new XP needed, reset interface
            if (null != levelUpSound)
            {
                SoundManager.PlayAudioClip(levelUpSound, transform.position, 1.0f, 1.0f, false);
            }
            // The cast drops any fraction of requiredXP before subtracting.
            currentXP -= (int)requiredXP;
            requiredXP = levels[level - 1];

            //update stat trackers
            PlayerPrefs.SetInt("stats_currentXP", currentXP);
            StatisticsTracker.Instance.UpdateStat(StatType.PlayerLevel, level);

            totalStatPoints += 1;
            unspentStatPoints += 1;
            totalSkillPoints += 1;
            unspentSkillPoints += 1;

            PlayerPrefs.SetInt("statsPointsAvailable", unspentStatPoints);
            PlayerPrefs.SetInt("skillsPointsAvailable", unspentSkillPoints);
            PlayerPrefs.SetInt("totalSkillPoints", totalSkillPoints);
            playmakerEffect.SendEvent("LevelUpFlash");

            PlayerPrefs.SetInt("stat_playerLevel", level);
            // MaxHealth() here uses the vitality already spent, so the refill matches the current
            // cap.
            health = MaxHealth();
            mana = maxMana;

            levelUpEffects();
            // The fraction is floored at 0.0001 so the bar never receives exactly zero, the same
            // floor Update uses for its gauges.
            float newXpPerc = currentXP / requiredXP;
            if (newXpPerc <= 0.0001f)
            {
                newXpPerc = 0.0001f;
            }
            experienceBar.LevelUpUpdate(newXpPerc);

            // Levels 10, 20, 30 and 40 each unlock one ultimate through PlayerPrefs and report an
            // achievement.
            if(level == 10)
            {
                PlayerPrefs.SetInt("FireUltimateUnlocked", 1);
                MageAchievements.aID.Level10();
            }
            if(level == 20)
            {
                PlayerPrefs.SetInt("IceUltimateUnlocked", 1);
                MageAchievements.aID.Level20();
            }
            if(level == 30)
            {
                PlayerPrefs.SetInt("LightningUltimateUnlocked", 1);
                MageAchievements.aID.Level30();
            }
            if(level == 40)
            {
                PlayerPrefs.SetInt("PoisonUltimateUnlocked", 1);
                MageAchievements.aID.Level40();
            }
        }
    }

    public void levelUpEffects()
    {
        EmitAll(true);
    }

    /// <summary>
    /// The object is activated before Play so the particle system can run.
    /// </summary>
    public void EmitAll(bool oneShot)
    {
        levelUpFX.gameObject.SetActive(true);
        if (oneShot)
        {
            levelUpFX.Play();
        }
        else
        {
            levelUpFX.Play(true);
        }
    }

    /// <summary>
    /// Called after damage is applied, so it judges the remaining health. Between 25 and 50,
    /// exclusive, it lights damageFire[0]; below 25 it lights damageFire[1], then picks one of two
    /// hit effects and one of two sounds, since Random.Range on ints excludes the upper bound and
    /// gives 0 or 1. At exactly 25 or 50 nothing new is lit. Update turns the fires off again once
    /// health rises above those marks.
    /// </summary>
    public void getHurtEffects()
    {
        if(health < 50f && health > 25f)
        {
            damageFire[0].SetActive(true);
        }
        if(health < 25f)
        {
            damageFire[1].SetActive(true);
            prefabFxOnHit.gameObject.SetActive(true);
            prefabFxOnHitAlt.gameObject.SetActive(true);
            int i = Random.Range(0, 2);
            if(i == 0)
                prefabFxOnHit.Play();
            else
                prefabFxOnHitAlt.Play();
            int j = Random.Range(0, 2);
            if (j == 0)
            {
                SoundManager.PlayAudioClip(soundOnGettingDamaged, transform.position, 1f, 1.0f, false);
            }
            else
            {
                SoundManager.PlayAudioClip(altSoundOnGettingDamaged, transform.position, 1f, 1.0f, false);
            }
        }
    }

    /// <summary>
    /// The setter overwrites the cap directly; a later UpdatePlayerStats still adds its bonus
    /// change on top of the new value.
    /// </summary>
    public float MaxMana
    {
        get{ return maxMana;}
        set{maxMana = value;}
    }

    /// <summary>
    /// Example: base 100, vitality 3 and a flat bonus of 20 give 100 + 30 + 20 = 150.
    /// </summary>
    public float MaxHealth()
    {
        return baseMax + 10*vitalityModifier + mHealthMod;//stat dealie
    }

    //STAT ADJUSTMENT
    public void IncreasePower()
    {
        // Spends one stat point and adds 1 to both the saved power count and damageModifier; this
        // path does not clamp to damageCap.
        if(unspentStatPoints > 0)
        {
            unspentStatPoints -= 1;
            PlayerPrefs.SetInt("statsPointsAvailable", unspentStatPoints);
            powerModifier += 1;
            PlayerPrefs.SetInt("stats_power", powerModifier);
            damageModifier += 1;
        }
    }

    public void IncreaseVitality()
    {
        // The +10 to health matches the +10 this point adds to MaxHealth(), so current health
        // rises together with the cap.
        if(unspentStatPoints > 0)
        {
            unspentStatPoints -= 1;
            PlayerPrefs.SetInt("statsPointsAvailable", unspentStatPoints);
            vitalityModifier += 1;
            PlayerPrefs.SetInt("stats_vitality", vitalityModifier);
            health += 10;
        }
    }

    public void IncreaseSpellRank()
    {
        // Spends one skill point and writes 0 to the "SpellRankIncreased" pref; which spell gains
        // the rank is not decided here.
        if(unspentSkillPoints > 0)
        {
            unspentSkillPoints -= 1;
            PlayerPrefs.SetInt("skillsPointsAvailable", unspentSkillPoints);
            PlayerPrefs.SetInt("SpellRankIncreased", 0);
        }
    }

    /// <summary>
    /// Read-only views of the level and point counters for other components.
    /// </summary>
    public int Level
    {
        get{ return level;}
    }
    public int Power
    {
        get{ return powerModifier;}
    }
    public int Vitality
    {
        get{ return vitalityModifier;}
    }
    public int UnspentPoints
    {
        get { return unspentStatPoints;}
    }
    public int TotalStatPoints
    {
        get { return totalStatPoints;}
    }
    public int UnspentSkill
    {
        get { return unspentSkillPoints; }
    }
    public int TotalSkillPoints
    {
        get { return totalSkillPoints;}
    }

    /// <summary>
    /// Runs before Start. A missing "firstLoad" key reads as 1, so a fresh install counts as a
    /// first load. The "Player" tag is set here at runtime.
    /// </summary>
    void Awake()
    {
        firstLoad = (PlayerPrefs.GetInt("firstLoad", 1) == 1) ? true : false;
        _instance = this;
        tr_this = this.transform;
        playmakerEffect = GameObject.Find("PlaymakerEffect").GetComponent<PlayMakerFSM>();
        health = maxHealth;
        baseMax = maxHealth;
        mana = maxMana;
        _manaRechargeSpeed = manaRechargeSpeed;
        gameObject.tag = "Player";
    }

    /// <summary>
    /// Empties one slot here and in MagicManager; any index other than 0, 1 or 2 does nothing.
    /// </summary>
    private void ResetSpell(int slot)
    {
        if(slot == 0)
        {
            activeSlot.prefabSpell = null;
            magicManager.ResetSpell(0);
        }
        else if(slot == 1)
        {
            activeSlot2.prefabSpell = null;
            magicManager.ResetSpell(1);
        }
        else if(slot == 2)
        {
            activeSlot3.prefabSpell = null;
            magicManager.ResetSpell(2);
        }
    }

    /// <summary>
    /// Keeps a spell in one slot at a time: when another slot already holds the chosen spell, that
    /// slot is reset before the assignment. Example: spell 3 sits in slot 1 and is assigned to slot
    /// 0, so slot 1 is emptied and slot 0 gets it. A spellIndex of -2 empties the target slot, and
    /// any other negative leaves it unchanged.
    /// </summary>
    public void UpdateSpellSlot(int slotIndex, int spellIndex)
    {
        if(slotIndex == 0)
        {
            if(spellIndex >= 0)
            {
                //if 1's spell already has the selected spell, reset 1 and assign
                if(activeSlot2.prefabSpell == magicManager.spells[spellIndex])
                {
                    ResetSpell(1);
                }
                else if (activeSlot3.prefabSpell == magicManager.spells[spellIndex])
                {
                    ResetSpell(2);
                }

                activeSlot.prefabSpell = magicManager.spells[spellIndex];
            }
            else if(spellIndex == -2)
            {
                activeSlot.prefabSpell = null;
            }
        }
        else if(slotIndex == 1)
        {
            //same, but in the opposite way
            if(spellIndex >= 0)
            {
                if(activeSlot.prefabSpell == magicManager.spells[spellIndex])
                {
                    ResetSpell(0);
                }
                else if (activeSlot3.prefabSpell == magicManager.spells[spellIndex])
                {
                    ResetSpell(2);
                }

                activeSlot2.prefabSpell = magicManager.spells[spellIndex];
            }
            else if(spellIndex == -2)
            {
                activeSlot2.prefabSpell = null;
            }
        }
        else if(slotIndex == 2)
        {
            //same, but in the opposite way
            if(spellIndex >= 0)
            {
                if(activeSlot.prefabSpell == magicManager.spells[spellIndex])
                {
                    ResetSpell(0);
                }
                if(activeSlot2.prefabSpell == magicManager.spells[spellIndex])
                {
                    ResetSpell(1);
                }
                activeSlot3.prefabSpell = magicManager.spells[spellIndex];
            }
            else if(spellIndex == -2)
            {
                activeSlot3.prefabSpell = null;
            }
        }
        else
        {
            Debug.LogError("PCManager::UpdateSpellSlot::Improper spell index. Index should be 0 or 1");
        }
    }

    /// <summary>
    /// The labels and gauges are refreshed before the pause check, so they stay current while
    /// paused; regeneration, charging and death handling run only when unpaused.
    /// </summary>
    void Update()
    {
        // Clamps health in case the vitality or bonus terms of MaxHealth() dropped.
        if (health > MaxHealth())
            health = MaxHealth();
        
        LifePanel.Instance.SetAmountLabel(((int)health).ToString() + "/" + MaxHealth().ToString());
        ManaPanel.Instance.SetAmountLabel(((int)mana).ToString() + "/" + maxMana.ToString());
        experienceBar.SetCurrentAmountLabel(currentXP.ToString());
        experienceBar.SetNeededAmountLabel(((int)requiredXP).ToString());
        // Gauge fractions use the same 0.0001 floor as the XP bar.
        if (lifeLastFrame != health)
        {
            float percentageHealth = health / MaxHealth();
            if (percentageHealth <= 0.0001f)
            {
                percentageHealth = 0.0001f;
            }
            lifeGauge.SetGaugeLevel(percentageHealth);
        }
        lifeLastFrame = health;

        if (manaLastFrame != mana)
        {
            float percentageMana = mana / maxMana;
            if (percentageMana <= 0.0001f)
            {
                percentageMana = 0.0001f;
            }
            manaGauge.SetGaugeLevel(percentageMana);
        }
        manaLastFrame = mana;

        if(xpLastKill != currentXP)
        {
            float xpPercentage = currentXP / requiredXP;
            if (xpPercentage <= 0.0001f)
            {
                xpPercentage = 0.0001f;
            }
            experienceBar.SetXpLevel(xpPercentage);
        }

        if (GameManager.GetInstance().paused)
        {
            return;
        }

        UpdateManaRechargeTime();
        xpLastKill = currentXP;

        if(chargingSpell)
        {
            UpdateCharge();
        }
        

        // While health stays at or below zero this branch runs again on every unpaused frame,
        // repeating the achievement call, the game-over screen and the camera shake.
        if(health <= 0 )
        {
            health = 0f;
            MageAchievements.aID.Died();
            UIManager.GetInstance().ShowGameOver(true);
            damageFire[0].SetActive(false);
            damageFire[1].SetActive(false);
            //activate the death burst
            damageFire[2].SetActive(true);
            damageFire[3].SetActive(true);
            damageFire[4].SetActive(true);
            CameraShake.InvokeCameraShake(0.4f, 4.0f);
        }

        // These thresholds undo what getHurtEffects and the death branch turned on once health
        // climbs back above them.
        if(health > 50f)
        {
            damageFire[0].SetActive(false);
        }
        if(health > 25)
            damageFire[1].SetActive(false);
        if(health > 0f)
        {
            damageFire[2].SetActive(false);
            damageFire[3].SetActive(false);
            damageFire[4].SetActive(false);
        }
        // Regeneration starts once manaRechargeSpeed seconds have passed since the last cast. The
        // rate per second is the inspector value below level 5, then 5 for levels 5 to 9, 6 for 10
        // to 19, 7 for 20 to 29 and 10 from 30. Example: at level 12 a 0.5 second frame adds 6 *
        // 0.5 = 3 mana.
        if(Time.time - _lastRechargeTime >= manaRechargeSpeed)
        {
            if(level >= 5 && level < 10)
            {
                manaRechargeAmount = 5f;
            }
            if(level >= 10 && level < 20)
            {
                manaRechargeAmount = 6f;
            }
            if(level >= 20 && level < 30)
            {
                manaRechargeAmount = 7f;
            }
            if(level >= 30)
            {
                manaRechargeAmount = 10f;
            }
            mana += manaRechargeAmount * Time.deltaTime;
            if(mana > maxMana)
            {
                mana = maxMana;
            }
        }
        ManaWarning();
    }

    /// <summary>
    /// Copies the public speed into the private copy whenever the copy is positive and the game is
    /// unpaused.
    /// </summary>
    protected void UpdateManaRechargeTime()
    {
        if (_manaRechargeSpeed > 0 && !GameManager.GetInstance().paused)
        {
            _manaRechargeSpeed = manaRechargeSpeed; 
        }
    }

    /// <summary>
    /// Returns true when health was above zero at the hit, in which case the damage is subtracted;
    /// health may go negative until Update sets it to 0. God mode zeroes the damage before
    /// UltimateSpellManager is told about it. Hit effects run even when no damage was taken.
    /// </summary>
    public bool OnDamage(int damage, Vector3 impactPos)
    {
        if (b_godMode)
        {
            damage = 0;
        }

        UltimateSpellManager.instance.DamageReceived(damage);

        bool tookDamage = false;
        if (health == 0)
            tookDamage = false;
        if (health > 0)
            tookDamage = true;
        if (tookDamage)
        {
            health -= damage;
        }
        // Judged on the health this hit leaves.
        getHurtEffects();
        return tookDamage;
    }

    /// <summary>
    /// Adds and saves XP but does not level up; LevelUp is a separate call. A negative delta lowers
    /// XP.
    /// </summary>
    public void AddXP(int delta)
    {
        currentXP += delta;
        PlayerPrefs.SetInt("stats_currentXP", currentXP);
    }

    /// <summary>
    /// Ignored while UltimateSpellManager waits for input or when the selected slot is empty. A tap
    /// spell fires at once; any other type starts a charge if none is running, copying the
    /// interval, mana per step and step limit from the prefab. A selectedSpellSlot outside 0 to 2
    /// keeps the Tap default and reaches FireThirdWeapon through the chain.
    /// </summary>
    public void InputDown(Vector3 targetPos)
    {
        if(UltimateSpellManager.instance.WaitingForInput) return;
        PlayerProjectile.SpellFireType fireType = PlayerProjectile.SpellFireType.Tap;

        Spells currentProcessingSlot = null;
        if(selectedSpellSlot == 0)
        {
            if(activeSlot.prefabSpell == null)
            {
                return;
            }
            fireType = activeSlot.prefabSpell.GetComponent<PlayerProjectile>().spellType;
            currentProcessingSlot = activeSlot;
        }
        else if(selectedSpellSlot == 1)
        {
            if(activeSlot2.prefabSpell == null)
            {
                return;
            }
            fireType = activeSlot2.prefabSpell.GetComponent<PlayerProjectile>().spellType;
            currentProcessingSlot = activeSlot2;
        }
        else if(selectedSpellSlot == 2)
        {
            if(activeSlot3.prefabSpell == null)
            {
                return;
            }
            fireType = activeSlot3.prefabSpell.GetComponent<PlayerProjectile>().spellType;
            currentProcessingSlot = activeSlot3;
        }

        if(fireType == PlayerProjectile.SpellFireType.Tap)
        {
            FireWeapon(targetPos);
        }
        else
        {
            if(!chargingSpell)
            {
                chargingSpell = true;
                chargeTarget = targetPos;
                chargedSpell = currentProcessingSlot.prefabSpell.GetComponent<PlayerProjectile>();
                chargeInterval = chargedSpell.chargeInterval;
                // The first charge step comes after one full interval, not on the press.
                nextCharge = chargeInterval;
                currentChargeIntervals = 0;
                manaPerCharge = chargedSpell.manaPerSecondCharging;
                maxCharges = chargedSpell.maxChargeIntervals;
            }
        }
    }

    /// <summary>
    /// Counts nextCharge down; when it reaches zero and mana is above zero, one step is added and
    /// manaPerCharge paid, until maxCharges. At the limit the timer stays at or below zero and no
    /// more mana is taken. Mana is only checked before paying, so it can drop below zero; the next
    /// timeout then releases the spell at the pressed target and sets mana to 0. Example: interval
    /// 0.5, 10 mana per step, limit 3 gives steps at about 0.5, 1.0 and 1.5 seconds for 30 mana.
    /// </summary>
    private void UpdateCharge()
    {
        if(nextCharge > 0)
        {
            nextCharge -= Time.deltaTime;
        }
        else
        {
            //update charge amount here
            if(mana > 0)
            {
                if(currentChargeIntervals < maxCharges)
                {
                    currentChargeIntervals++;
                    Debug.LogWarning(chargingSpell);
                    mana -= manaPerCharge;
                    nextCharge = chargeInterval;
                }

            }
            else
            {
                //out of mana, fire at the pressed target and zero out everything
                InputUp(chargeTarget);
                mana = 0;
                nextCharge = chargeInterval;
            }
        }
    }

    /// <summary>
    /// Acts only when a charge was started. It passes the step count to the charged prefab, ends
    /// charging and fires only when the selected slot holds a Hold spell. chargedSpell is still set
    /// while FireWeapon runs, so the spawned projectile receives the step count before the
    /// reference is cleared.
    /// </summary>
    public void InputUp(Vector3 targetPos)
    {
        if(chargedSpell)
        {
            chargedSpell.UpdateChargeIntervals(currentChargeIntervals);
            chargingSpell = false;
            PlayerProjectile.SpellFireType fireType = PlayerProjectile.SpellFireType.Tap;
            if(selectedSpellSlot == 0)
            {
                fireType = activeSlot.prefabSpell.GetComponent<PlayerProjectile>().spellType;
            }
            else if(selectedSpellSlot == 1)
            {
                fireType = activeSlot2.prefabSpell.GetComponent<PlayerProjectile>().spellType;
            }
            else if(selectedSpellSlot == 2)
            {
                fireType = activeSlot3.prefabSpell.GetComponent<PlayerProjectile>().spellType;
            }

            if(fireType == PlayerProjectile.SpellFireType.Hold)
            {
                FireWeapon(targetPos);
            }
            // The charge is spent, so a later release fires nothing of it.
            chargedSpell = null;
        }
    }

    /// <summary>
    /// Handles slot 0 and passes any other slot down the chain. Spell data comes from the name, the
    /// saved spell level (default 1) and the element. Cost is ManaCost * (1 - reduction / 100): 20
    /// with a reduction of 25 costs 15. Mana is paid, the regeneration timer restarted and the
    /// cooldown bar started only when activeSlot.Fire reports success.
    /// </summary>
    public void FireWeapon(Vector3 targetPos)
    {
        if(UltimateSpellManager.instance.WaitingForInput) return;
        if(health <= 0) return;
        //GetData fetches and performs the upgrade calculations internally to return the correct cost and cooldown values
        if(selectedSpellSlot == 0)
        {
            if(activeSlot.prefabSpell == null)
            {
                return;
            }
            PlayerProjectile projectile = activeSlot.prefabSpell.GetComponent<PlayerProjectile>();
            SpellData data = SpellDatabase.instance.GetData(
                projectile.spellName,
                PlayerPrefs.GetInt(projectile.spellName + "Level", 1),
                projectile.spellElement
            );
            float manaCost = data.ManaCost * (1f - (manaCostReductionModifier / 100f));
            if(b_godMode)
            {
                manaCost = 0;
            }
            GameObject firedProjectile = null;
            if(mana >= manaCost || manaCost == 0)
            {                
                if(activeSlot.Fire(targetPos, 
                                   data.CoolDown * (1 - cooldownModifier), 
                                   out firedProjectile))
                {
                    lowMana = false;
                    if(firedProjectile)
                    {
                        firedProjectile.GetComponent<PlayerProjectile>().SetModifiers(
                            fireModifier  ,
                            iceModifier , 
                            lightningModifier , 
                            poisonModifier, 
                            spellSpeedModifier , 
                            slowEffectModifier ,
                            aoeRangeModifier,
                            residualSlowDurationModifier,
                            Power * 0.05f + (damageModifier / 100));
                        // Only the spell being charged gets its step count; any other cast gets 0.
                        firedProjectile.GetComponent<PlayerProjectile>().UpdateChargeIntervals((projectile == chargedSpell) ? currentChargeIntervals : 0);
                    }
                    mana -= manaCost;
                    _lastRechargeTime = Time.time;
                    magicManager.cdBar1.StartCooldown(data.CoolDown * (1 - cooldownModifier));
                }
            }
            // Checked after the cost may already be paid, so a cast that leaves less mana than its
            // own cost also shows the warning: 20 mana and a cost of 15 leave 5, which is below
            // 15.
            if(mana < manaCost)
            {
                lowMana = true; //show message
                manaDisappearTime = manaVisibilitytimer;
            }
        }
        else
        {
            FireSecondWeapon(targetPos);
        }
    }
    //same as above
    public void FireSecondWeapon(Vector3 targetPos)
    {
        // Slot 1 version of FireWeapon. Here the saved level is read without a default, so an
        // unsaved spell is looked up at level 0; the cost has no god-mode waiver, and the cooldown
        // shows on cdBar2.
        if(selectedSpellSlot == 1)
        {
            if(activeSlot2.prefabSpell != null)
            {
                if(activeSlot2.prefabSpell == null)
                {
                    return;
                }
                PlayerProjectile projectile = activeSlot2.prefabSpell.GetComponent<PlayerProjectile>();
                // PlayerPrefs.GetInt with no default returns 0 when the key is missing.
                SpellData data = SpellDatabase.instance.GetData(
                    projectile.spellName,
                    PlayerPrefs.GetInt(projectile.spellName + "Level"),
                    projectile.spellElement
                    );
                float manaCost = data.ManaCost *(1 - (manaCostReductionModifier / 100));
                GameObject firedProjectile = null;
                if(mana >= manaCost || manaCost == 0)
                {
                    if(activeSlot2.Fire(targetPos, 
                                        data.CoolDown * (1 - cooldownModifier), 
                                        out firedProjectile))
                    {
                        lowMana = false;

                        if(firedProjectile)
                        {
                            firedProjectile.GetComponent<PlayerProjectile>().SetModifiers(
                                fireModifier  ,
                                iceModifier , 
                                lightningModifier , 
                                poisonModifier, 
                                spellSpeedModifier , 
                                slowEffectModifier ,
                                aoeRangeModifier,
                                residualSlowDurationModifier,
                                Power * 0.05f + (damageModifier / 100));
                            firedProjectile.GetComponent<PlayerProjectile>().UpdateChargeIntervals((projectile == chargedSpell) ? currentChargeIntervals : 0);
                        }

                        mana -= manaCost;
                        _lastRechargeTime = Time.time;
                        magicManager.cdBar2.StartCooldown(data.CoolDown * (1 - cooldownModifier));
                    }
                }
                if(mana < manaCost)
                {
                    lowMana = true; //show message
                    manaDisappearTime = manaVisibilitytimer;
                }
            }
        }
        else
        {
            FireThirdWeapon(targetPos);
        }
    }
    //same as above
    public void FireThirdWeapon(Vector3 targetPos)
    {
        // Reached for every selectedSpellSlot other than 0 and 1, and always uses activeSlot3; its
        // cooldown shows on cdBar5. Level lookup and cost follow FireSecondWeapon.
        if(activeSlot3.prefabSpell != null)
        {
            if(activeSlot3.prefabSpell == null)
            {
                return;
            }
            PlayerProjectile projectile = activeSlot3.prefabSpell.GetComponent<PlayerProjectile>();
            SpellData data = SpellDatabase.instance.GetData(
                projectile.spellName,
                PlayerPrefs.GetInt(projectile.spellName + "Level"),
                projectile.spellElement
            );
            float manaCost = data.ManaCost *(1 - (manaCostReductionModifier / 100));
            GameObject firedProjectile = null;
            if(mana >= manaCost || manaCost == 0)
            {
                if(activeSlot3.Fire(targetPos, 
                                    data.CoolDown * (1 - cooldownModifier), 
                                    out firedProjectile))
                {
                    lowMana = false;

                    if(firedProjectile)
                    {
                        firedProjectile.GetComponent<PlayerProjectile>().SetModifiers(
                            fireModifier  ,
                            iceModifier , 
                            lightningModifier , 
                            poisonModifier, 
                            spellSpeedModifier , 
                            slowEffectModifier ,
                            aoeRangeModifier,
                            residualSlowDurationModifier,
                            Power * 0.05f + (damageModifier / 100));
                        firedProjectile.GetComponent<PlayerProjectile>().UpdateChargeIntervals((projectile == chargedSpell) ? currentChargeIntervals : 0);
                    }
                    mana -= manaCost;
                    _lastRechargeTime = Time.time;
                    magicManager.cdBar5.StartCooldown(data.CoolDown * (1 - cooldownModifier));
                }
            }
            if(mana < manaCost)
            {
                lowMana = true; //show message
                manaDisappearTime = manaVisibilitytimer;
            }
        }
    }

    /// <summary>
    /// Refills health to the current cap and plays the life flash.
    /// </summary>
    public void ResetLife()
    {
        health = MaxHealth();
        playmakerEffect.SendEvent("LifeFlash");
    }

    public void ResetMana()
    {
        // Only raises mana to the cap and never lowers a value already above it.
        if(mana <= maxMana)
        {
            mana = maxMana;
        }
        playmakerEffect.SendEvent("ManaFlash");
    }

    /// <summary>
    /// Called at the end of each unpaused Update. While the warning is active it counts down, holds
    /// the panel tween at its target colour and full label alpha, and shows the message text while
    /// more than 75% of the time is left: with 2.5 seconds, that is the first 0.625 seconds. Once
    /// it ends the tween is set back to its start colour.
    /// </summary>
    public void ManaWarning()
    {
        if(lowMana)
        {
            if(manaDisappearTime <= 0)
            {
                lowMana = false;
            }
            else
            {
                manaDisappearTime -= Time.deltaTime;
            }
            TweenColor panelTween = ManaPanel.Instance.color;
            panelTween.value = panelTween.to;
            ManaPanel.Instance.ManaAmount.alpha = 1f;

            if(manaDisappearTime/manaVisibilitytimer > 0.75)
                ManaPanel.Instance.ManaAmount.text = "NOT ENOUGH MANA";
        }
        else
        {
            TweenColor panelTween = ManaPanel.Instance.color;
            panelTween.value = panelTween.from;
        }
    }

    /// <summary>
    /// True starts the looping sound and the particles and keeps the sound object; false stops the
    /// particles and returns that object to the SoundManager pool. Calls are meant to alternate,
    /// since a second true call overwrites the stored sound object.
    /// </summary>
    public void emitFireBoostFX(bool playMe)
    {
        if (playMe)
        {
            if(null != fireBoostFxSound)
            {
                _fireBoostFxSound = SoundManager.PlayAudioClip(fireBoostFxSound, transform.position, 1f, 1.0f, true);
            }
            fireBoostFX.gameObject.SetActive(true);
            fireBoostFX.Play();
        }
        else
        {
            fireBoostFX.Stop(true);
            fireBoostFX.gameObject.SetActive(false);
            SoundManager.GetInstance().ReturnToPool(_fireBoostFxSound);
        }
    }
    /// <summary>
    /// Particle system and looping clip for the fire boost; the private field holds the playing
    /// sound object until it goes back to the pool.
    /// </summary>
    public ParticleSystem fireBoostFX;
    public AudioClip fireBoostFxSound;
    private GameObject _fireBoostFxSound;

    /// <summary>
    /// Same start and stop pattern as emitFireBoostFX, for the ice boost.
    /// </summary>
    public void emitIceBoostFX(bool playMe)
    {
        if (playMe)
        {
            if(null != iceBoostFxSound)
            {
                _iceBoostFxSound = SoundManager.PlayAudioClip(iceBoostFxSound, transform.position, 1f, 1.0f, true);
            }
            iceBoostFX.gameObject.SetActive(true);
            iceBoostFX.Play();
        }
        else
        {
            iceBoostFX.Stop(true);
            iceBoostFX.gameObject.SetActive(false);
            SoundManager.GetInstance().ReturnToPool(_iceBoostFxSound);
        }
    }
    public ParticleSystem iceBoostFX;
    public AudioClip iceBoostFxSound;
    private GameObject _iceBoostFxSound;

    /// <summary>
    /// Same start and stop pattern as emitFireBoostFX, for the lightning boost.
    /// </summary>
    public void emitLightningBoostFX(bool playMe)
    {
        if (playMe)
        {
            if(null != lightningBoostFxSound)
            {
                _lightningBoostFxSound = SoundManager.PlayAudioClip(lightningBoostFxSound, transform.position, 1f, 1.0f, true);
            }
            lightningBoostFX.gameObject.SetActive(true);
            lightningBoostFX.Play();
        }
        else
        {
            lightningBoostFX.Stop(true);
            lightningBoostFX.gameObject.SetActive(false);
            SoundManager.GetInstance().ReturnToPool(_lightningBoostFxSound);
        }
    }
    public ParticleSystem lightningBoostFX;
    public AudioClip lightningBoostFxSound;
    private GameObject _lightningBoostFxSound;

    /// <summary>
    /// Same start and stop pattern as emitFireBoostFX, for the poison boost.
    /// </summary>
    public void emitPoisonBoostFX(bool playMe)
    {
        if (playMe)
        {
            if(null != poisonBoostFxSound)
            {
                _poisonBoostFxSound = SoundManager.PlayAudioClip(poisonBoostFxSound, transform.position, 1f, 1.0f, true);
            }
            poisonBoostFX.gameObject.SetActive(true);
            poisonBoostFX.Play();
        }
        else
        {
            poisonBoostFX.Stop(true);
            poisonBoostFX.gameObject.SetActive(false);
            SoundManager.GetInstance().ReturnToPool(_poisonBoostFxSound);
        }
    }
    public ParticleSystem poisonBoostFX;
    public AudioClip poisonBoostFxSound;
    private GameObject _poisonBoostFxSound;

}

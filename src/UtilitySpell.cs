/*
 * Runs the player's consumable utility spells: potions, a timed life regeneration, a timed
 * maximum-mana boost, four timed elemental damage boosts and a timed mana-cost reduction. Charge
 * counts and ranks live in PlayerPrefs: Awake loads the charges, and Start and Update read the
 * ranks, which index five-element stat arrays as rank minus one. Each cast method checks a shared
 * slot cooldown, its charge count and usually an active flag. It then spends a charge, changes a
 * PCManager stat, starts that slot's cooldown and saves the new count. Update counts timed effects
 * down and undoes them through the matching Reset method, and PurchaseScroll buys single charges
 * with arcane dust through ArcaneDustManager.
 */
using UnityEngine;

public class UtilitySpell : MonoBehaviour {
	public PCManager pc;
	public UIManager ui;
    #region stats
    /// <summary>
    /// Written by Start and SetNewArcaneAmount, but GetArcane reads the balance from
    /// ArcaneDustManager instead of from this field.
    /// </summary>
    private static int arcaneAmount;

    //Regen Life
    private int regenCount;
    /// <summary>
    /// Ranks start at 1 and index the five-element arrays as rank - 1, so a stored level outside 1
    /// to 5 throws IndexOutOfRangeException on the next cast or Update tick.
    /// </summary>
    private int regenRank = 1;
    /// <summary>
    /// Health added on each regeneration tick, indexed by regenRank - 1.
    /// </summary>
    public int[] regenValue = new int[5];
    /// <summary>
    /// Seconds between regeneration ticks. The first tick also waits this long after casting,
    /// because RegenLife primes nextRegenTick with it.
    /// </summary>
    public float lifeRegenFrequency = 1.5f;
    public float[] regenDuration = new float[5];
    /// <summary>
    /// Countdown to the next health tick. It is only decremented on frames that do not apply a
    /// tick.
    /// </summary>
    private float nextRegenTick = 0;
    private bool regenActive = false;
    /// <summary>
    /// Regeneration ends only on a tick frame where this has reached zero or below. For example,
    /// frequency 1.5 and duration 4 give ticks near 1.5, 3.0 and 4.5 seconds, and the third tick
    /// still heals before regenActive is cleared.
    /// </summary>
    private float remainingRegenDuration = 0;
    public float regenCooldown = 5;

    //Heal
    private int healCount;
    private int healRank = 1;
    public int healPotionUnlockNeededLevel = 1;
    public int[] healValue = new int[5];
    public float healCooldown = 5;
    public int healPrice = 100;

    //Mana Restore
    private int manaRestoreCount;
    private int manaRank = 1;
    public int manaPotionUnlockNeededLevel = 1;
    public int[] manaRestore = new int[5];
    public float manaCooldown = 5;
    public int manaPrice = 100; 

    //Increase Maximum Mana
    private int manaBoostCount = 3;
    private int manaBoostRank = 1;
    private float manaBoostTimeRemaining;
    private bool manaBoostActive = false;
    /// <summary>
    /// MaxMana as it was just before BoostMana raised it. ResetMaxMana restores it when the boost
    /// expires.
    /// </summary>
    private float lastManaValue = 100f;
    public int[] manaIncrease = new int[5];
    public float manaBoostCooldown = 5;
    public float[] manaBoostDuration = new float[5];

    //Fire Boost
    private int fireBoostCount;
    private float fireBoostTimeRemaining;
    private bool fireBoostActive = false;
    private int fireBoostRank = 1;
    /// <summary>
    /// The exact amount FireBoost added to pc.fireModifier. ResetFireBoost subtracts this stored
    /// value, so a rank change during the boost does not unbalance the modifier. The other last*
    /// fields play the same role for their own stats.
    /// </summary>
    private float lastFireBoost;
    public int fireBoostUnlockNeededLevel = 1;
    public int fireBoostPrice = 50;
    public float[] fireBoost = new float[5];
    public float fireBoostCooldown = 5;
    public float[] fireBoostDuration = new float[5];

    //Ice Boost
    private int iceBoostCount;
    private float iceBoostTimeRemaining;
    private bool iceBoostActive = false;
    private int iceBoostRank = 1;
    private float lastIceBoost;
    public int iceBoostUnlockNeededLevel = 1;
    public int iceBoostPrice = 50;
    public float[] iceBoost = new float[5];
    public float iceBoostCooldown = 5;
    public float[] iceBoostDuration = new float[5];

    //Lightning Boost
    private int lightningBoostCount;
    private float lightningBoostTimeRemaining;
    private bool lightningBoostActive = false;
    private int lightningBoostRank = 1;
    private float lastLightningBoost;
    public int lightningBoostUnlockNeededLevel = 1;
    public int lightningBoostPrice = 50;
    public float[] lightningBoost = new float[5];
    public float lightningBoostCooldown = 5;
    public float[] lightningBoostDuration = new float[5];

    //Poison Boost
    private int poisonBoostCount;
    private float poisonBoostTimeRemaining;
    private bool poisonBoostActive = false;
    private int poisonBoostRank = 1;
    private float lastPoisonBoost; 
    public int poisonBoostUnlockNeededLevel = 1;
    public int poisonBoostPrice = 50;
    public float[] poisonBoost = new float[5];
    public float poisonBoostCooldown = 5;
    public float[] poisonBoostDuration = new float[5];

    //Decrease MANA Costs
    private int manaReductionCount;
    private int manaReductionRank = 1;
    private float manaCostReductionTimeRemaining;
    private bool manaCostReductionActive = false;
    private float lastManaCostReduction;
    public float[] manaCostReduction = new float[5];
    public float manaCostReductionCooldown = 5;
    public float[] manaCostReductionDuration = new float[5];

    public AudioClip drinkPotionSound;
    /// <summary>
    /// Seconds until slot 0 or slot 1 can cast again. UpdateCooldownTimers keeps decrementing these
    /// below zero, and any value at or below zero counts as ready. Both slots are shared by every
    /// utility spell.
    /// </summary>
    private float utilitySlot1Cooldown = 0;
    private float utilitySlot2Cooldown = 0;
    public CoolDownBar cooldown1;
    public CoolDownBar cooldown2;
    #endregion

    /// <summary>
    /// Static handle to the most recently awakened UtilitySpell, because each Awake overwrites it.
    /// </summary>
    public static UtilitySpell instance = null;
    void Awake()
    {
        instance = this;
        // Charges are loaded in Awake, so they are already set when other scripts' Start methods
        // query GetCharges.
        LoadCharges();
    }

    // Use this for initialization
	void Start () {
        // A missing arcaneDust key reads as 0.
        arcaneAmount = PlayerPrefs.GetInt("arcaneDust");

        //Cache the ranks of all spells        
        fireBoostRank = PlayerPrefs.GetInt("FireBoostLevel", fireBoostRank);
        iceBoostRank = PlayerPrefs.GetInt("IceBoostLevel", iceBoostRank);
        lightningBoostRank = PlayerPrefs.GetInt("LightningBoostLevel", lightningBoostRank);
        poisonBoostRank = PlayerPrefs.GetInt("PoisonBoostLevel", poisonBoostRank);
        healRank = PlayerPrefs.GetInt("AddLifeLevel", healRank);
        manaRank = PlayerPrefs.GetInt("AddManaLevel", manaRank);
        regenRank = PlayerPrefs.GetInt("RegenLifeLevel", regenRank);
	}
	
	// Update is called once per frame
	void Update () {

        //Cache the ranks of all spells        
        fireBoostRank = PlayerPrefs.GetInt("FireBoostLevel", fireBoostRank);
        iceBoostRank = PlayerPrefs.GetInt("IceBoostLevel", iceBoostRank);
        lightningBoostRank = PlayerPrefs.GetInt("LightningBoostLevel", lightningBoostRank);
        poisonBoostRank = PlayerPrefs.GetInt("PoisonBoostLevel", poisonBoostRank);
        healRank = PlayerPrefs.GetInt("AddLifeLevel", healRank);
        manaRank = PlayerPrefs.GetInt("AddManaLevel", manaRank);
        regenRank = PlayerPrefs.GetInt("RegenLifeLevel", regenRank);
        // Slot cooldowns advance before the effect timers below. UpdateCooldownTimers skips them
        // while the game is paused.
        UpdateCooldownTimers();
        if (regenActive)
        {
            remainingRegenDuration -= Time.deltaTime;
            if (nextRegenTick <= 0)
            {
                // The heal amount comes from the rank read this same frame. The result is then
                // clamped to MaxHealth.
                pc.health += regenValue[regenRank - 1];
                if (pc.health > pc.MaxHealth())
                {
                    pc.health = pc.MaxHealth();
                }                
                nextRegenTick = lifeRegenFrequency;
                if (remainingRegenDuration <= 0)
                {
                    regenActive = false;
                }
            }
            else
            {
                nextRegenTick -= Time.deltaTime;
            }
        }

        #region Boost Updates
        // The boost runs until the remaining time is no longer above zero. MaxMana is then
        // restored on the following frame.
        if(manaBoostActive)
        {
            if(manaBoostTimeRemaining > 0)
            {
                manaBoostTimeRemaining -= Time.deltaTime;                
            }
            else
            {
                manaBoostActive = false;
                ResetMaxMana();
            }
        }

        // The elemental boosts test >= 0, so a timer that lands exactly on zero lasts one more
        // frame before it is reset.
        if (fireBoostActive)
        {
            if (fireBoostTimeRemaining >= 0)
            {
                fireBoostTimeRemaining -= Time.deltaTime;
            }
            else
            {
                fireBoostActive = false;
                // The stat bonus is removed first, then both the character and the UI effects are
                // switched off. The Ice, Lightning and Poison blocks below follow the same order.
                ResetFireBoost();
                pc.emitFireBoostFX(false);
				ui.emitFireBoostUiFX(false);
            }
        }

        if (iceBoostActive)
        {
            if (iceBoostTimeRemaining >= 0)
            {
                iceBoostTimeRemaining -= Time.deltaTime;
            }
            else
            {
                iceBoostActive = false;
                ResetIceBoost();
				pc.emitIceBoostFX(false);
				ui.emitIceBoostUiFX(false);
            }
        }

        if (lightningBoostActive)
        {
            if (lightningBoostTimeRemaining >= 0)
            {
                lightningBoostTimeRemaining -= Time.deltaTime;
            }
            else
            {
                lightningBoostActive = false;
                ResetLightningBoost();
				pc.emitLightningBoostFX(false);
				ui.emitLightningBoostUiFX(false);
            }
        }
                
        if (poisonBoostActive)
        {
            if (poisonBoostTimeRemaining >= 0)
            {
                poisonBoostTimeRemaining -= Time.deltaTime;
            }
            else
            {
                poisonBoostActive = false;
                ResetPoisonBoost();
				pc.emitPoisonBoostFX(false);
				ui.emitPoisonBoostUiFX(false);
            }
        }

        if(manaCostReductionActive)
        {
            if(manaCostReductionTimeRemaining > 0)
            {
                manaCostReductionTimeRemaining -= Time.deltaTime;                
            }
            else
            {
                // Unlike the elemental boosts, this effect has no visual effect to turn off, only
                // the modifier to subtract.
                ResetManaReduction();                
                manaCostReductionActive = false;
            }
        }
        #endregion
    }

    /// <summary>
    /// Maps the spell-name strings used across this class to their charge counters. An unrecognised
    /// name returns 0, which CheckSpellsRemaining reports as no charges left.
    /// </summary>
    public int GetCharges(string spellName)
    {
        switch(spellName)
        {
            case "RegenLife":
                return regenCount;
            case "AddLife":
                return healCount;
            case "AddMana":
                return manaRestoreCount;
            case "BoostMana":
                return manaBoostCount;
            case "FireBoost":
                return fireBoostCount;
            case "IceBoost":
                return iceBoostCount;
            case "LightningBoost":
                return lightningBoostCount;
            case "PoisonBoost":
                return poisonBoostCount;
            case "RemoveManaCost":
                return manaReductionCount;
        }
        return 0;
    }

    /// <summary>
    /// For RegenLife and the four elemental boosts, this returns the duration at the current cached
    /// rank. An unrecognised name returns 0.
    /// </summary>
    public float GetDuration(string spellName)
    {
        switch (spellName)
        {
            case "RegenLife":
                return regenDuration[regenRank - 1];
            case "AddLife":
                return healCount;
            case "AddMana":
                return manaRestoreCount;
            case "BoostMana":
                return manaBoostCount;
            case "FireBoost":
                return fireBoostDuration[fireBoostRank - 1];
            case "IceBoost":
                return iceBoostDuration[iceBoostRank - 1];
            case "LightningBoost":
                return lightningBoostDuration[lightningBoostRank - 1];
            case "PoisonBoost":
                return poisonBoostDuration[poisonBoostRank - 1];
            case "RemoveManaCost":
                return manaReductionCount;
        }
        return 0;
    }

    /// <summary>
    /// Only the four elemental boosts and the two potions have unlock levels. Every other name,
    /// including RegenLife, BoostMana and RemoveManaCost, returns 0.
    /// </summary>
    public int GetLevelForUnlock(string spellName)
    {
        switch (spellName)
        {
            case "FireBoost":
                return fireBoostUnlockNeededLevel;
            case "IceBoost":
                return iceBoostUnlockNeededLevel;
            case "LightningBoost":
                return lightningBoostUnlockNeededLevel;
            case "PoisonBoost":
                return poisonBoostUnlockNeededLevel;
            case "AddLife":
                return healPotionUnlockNeededLevel;
            case "AddMana":
                return manaPotionUnlockNeededLevel;
        }
        return 0;
    }

    /// <summary>
    /// True for any non-zero charge count. Through GetCharges, an unknown spell name gives false.
    /// </summary>
    public bool CheckSpellsRemaining(string spellName)
    {
        int spellCharges = GetCharges(spellName);
        if (spellCharges == 0)
        {
            return false;
        }
        return true;
    }

    #region Specials Methods
    /// <summary>
    /// The balance is always read live from the ArcaneDustManager singleton, never from the cached
    /// static field.
    /// </summary>
    public static int GetArcane()
    {
        return ArcaneDustManager.Instance.Arcane;
    }

    /// <summary>
    /// PurchaseScroll passes each scroll's price here. The price is stored in arcaneAmount and
    /// forwarded to ArcaneDustManager.BuyWithArcane.
    /// </summary>
    public static void SetNewArcaneAmount(int amount)
    {
        arcaneAmount = amount;
        ArcaneDustManager.Instance.BuyWithArcane(amount);
    }
    #endregion
    /// <summary>
    /// Each successful call buys exactly one charge, whatever the amount argument. If the balance
    /// is below the price, nothing changes and nothing is reported. RegenLife, BoostMana and
    /// RemoveManaCost have no case, so they cannot be bought here. The new count is saved to
    /// PlayerPrefs at once.
    /// </summary>
    public void PurchaseScroll(string spellName, int amount)
    {
          switch (spellName)
        {
            case "FireBoost":
                if(GetArcane() >= fireBoostPrice)
                {
                    SetNewArcaneAmount(fireBoostPrice);
                    fireBoostCount++;
                    PlayerPrefs.SetInt("FireBoostCharges", fireBoostCount);
                }
                break;
            case "IceBoost":
                if(GetArcane() >= iceBoostPrice)
                {
                    SetNewArcaneAmount(iceBoostPrice);
                    iceBoostCount++;
                    PlayerPrefs.SetInt("IceBoostCharges", iceBoostCount);
                }
                break;
            case "LightningBoost":
                if (GetArcane() >= lightningBoostPrice)
                {
                    SetNewArcaneAmount(lightningBoostPrice);
                    lightningBoostCount++;
                    PlayerPrefs.SetInt("LightningBoostCharges", lightningBoostCount);
                }
                break;
            case "PoisonBoost":
                if (GetArcane() >= poisonBoostPrice)
                {
                    SetNewArcaneAmount(poisonBoostPrice);
                    poisonBoostCount++;
                    PlayerPrefs.SetInt("PoisonBoostCharges", poisonBoostCount);
                }
                break;
            case "AddLife":
                if (GetArcane() >= healPrice)
                {
                    SetNewArcaneAmount(healPrice);
                    healCount++;
                    PlayerPrefs.SetInt("AddLifeCharges", healCount);
                }
                break;
            case "AddMana":
                if (GetArcane() >= manaPrice)
                {
                    SetNewArcaneAmount(manaPrice);
                    manaRestoreCount++;
                    PlayerPrefs.SetInt("AddManaCharges", manaRestoreCount);
                }
                break;
        }

    }
    
    /// <summary>
    /// Changes only the in-memory counter. PlayerPrefs is updated the next time that spell is cast
    /// or bought, because those paths save the count.
    /// </summary>
    public void AddCharge(string spellName, int amount)
    {
        switch (spellName)
        {
            case "RegenLife":
                regenCount += amount;
                break;
            case "AddLife":
                healCount += amount;
                break;
            case "AddMana":
                manaRestoreCount += amount;
                break;
            case "BoostMana":
                manaBoostCount += amount;
                break;
            case "FireBoost":
                fireBoostCount += amount;
                break;
            case "IceBoost":
                iceBoostCount += amount;
                break;
            case "LightningBoost":
                lightningBoostCount += amount;
                break;
            case "PoisonBoost":
                poisonBoostCount += amount;
                break;
            case "RemoveManaCost":
                manaReductionCount += amount;
                break;
        }
    }

    /// <summary>
    /// Both slots tick down together and stay frozen while GameManager reports the game as paused.
    /// </summary>
    void UpdateCooldownTimers()
    {
        if (GameManager.GetInstance().paused)
        {
            return;
        }
        utilitySlot1Cooldown -= Time.deltaTime;
        utilitySlot2Cooldown -= Time.deltaTime;

    }

    /// <summary>
    /// Slot 0 and slot 1 map to the two cooldown fields. Any other slot returns 0, which every cast
    /// method treats as ready.
    /// </summary>
    float SlotCooldown(int slot)
    {
        if(slot == 0)
        {
            return utilitySlot1Cooldown;
        }
        else if(slot == 1)
        {
            return utilitySlot2Cooldown;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Keeps the internal timer and that slot's CoolDownBar display in step. An invalid slot only
    /// logs an error, but by then the caller has already spent the charge and applied the effect.
    /// </summary>
    private void SetCooldown(int slot, float duration)
    {
        if (slot == 0)
        {
            utilitySlot1Cooldown = duration;
            cooldown1.StartCooldown(duration);
        }
        else if (slot == 1)
        {
            utilitySlot2Cooldown = duration;
            cooldown2.StartCooldown(duration);
        }
        else
        {
            Debug.LogError("Error::UtilitySpell::Improper cooldown slot assigned" + slot.ToString());
        }
    }

    /// <summary>
    /// Each counter loads with its current field value as the default. RegenLifeCharges is written
    /// back straight away so the key exists afterwards.
    /// </summary>
    void LoadCharges()
    {
        regenCount = PlayerPrefs.GetInt("RegenLifeCharges", regenCount);
        PlayerPrefs.SetInt("RegenLifeCharges", regenCount);
        healCount = PlayerPrefs.GetInt("AddLifeCharges", healCount);
        // One-time starter grant. On a save with no LifePotionReceived key, 0 stored potions
        // become 3 and are saved, and setting the key keeps this from repeating. The mana potion
        // block below does the same with its own key.
        if (PlayerPrefs.HasKey("LifePotionReceived") == false)
        {
            PlayerPrefs.SetInt("LifePotionReceived", 1);
            healCount += 3;
            PlayerPrefs.SetInt("AddLifeCharges", healCount);
        }
        manaRestoreCount = PlayerPrefs.GetInt("AddManaCharges", manaRestoreCount);
        if (PlayerPrefs.HasKey("ManaPotionReceived") == false)
        {
            PlayerPrefs.SetInt("ManaPotionReceived", 1);
            manaRestoreCount += 3;
            PlayerPrefs.SetInt("AddManaCharges", manaRestoreCount);
        }
        manaBoostCount = PlayerPrefs.GetInt("BoostManaCharges", manaBoostCount);
        fireBoostCount = PlayerPrefs.GetInt("FireBoostCharges", fireBoostCount);
        iceBoostCount = PlayerPrefs.GetInt("IceBoostCharges", iceBoostCount);
        lightningBoostCount = PlayerPrefs.GetInt("LightningBoostCharges", lightningBoostCount);
        poisonBoostCount = PlayerPrefs.GetInt("PoisonBoostCharges", poisonBoostCount);
        manaReductionCount = PlayerPrefs.GetInt("RemoveManaCostCharges", manaReductionCount);

    }

    #region Spells Methods
    /// <summary>
    /// Cannot be recast while a regeneration is still running, even when the slot is ready. The
    /// rank is refreshed from PlayerPrefs before it picks the duration.
    /// </summary>
    public void RegenLife(int slot)
    {
        if (SlotCooldown(slot) <= 0 && !regenActive && regenCount > 0)
        {
            regenCount--;
            regenRank = PlayerPrefs.GetInt("RegenLifeLevel", regenRank);
            regenActive = true;
            nextRegenTick = lifeRegenFrequency;
            remainingRegenDuration = regenDuration[regenRank - 1];
            SetCooldown(slot, regenCooldown);
            PlayerPrefs.SetInt("RegenLifeCharges", regenCount);
        }
    }

    public void AddLife(int slot)
    {
        if (SlotCooldown(slot) <= 0 && healCount > 0)
        {
            healCount--;
            healRank = PlayerPrefs.GetInt("AddLifeLevel", healRank);
            // The heal is added first and clamped afterwards. For example, 90 health plus a rank
            // heal of 30 with MaxHealth 100 ends at 100.
            pc.health += healValue[healRank - 1];
            SoundManager.PlayAudioClip(drinkPotionSound, transform.position, 1, 1, false);
            if (pc.health > pc.MaxHealth())
            {
                pc.health = pc.MaxHealth();
            }
            SetCooldown(slot, healCooldown);
            PlayerPrefs.SetInt("AddLifeCharges", healCount);
        }
    }

    public void AddMana(int slot)
    {
        if (SlotCooldown(slot) <= 0 && manaRestoreCount > 0)
        {
            manaRestoreCount--;
            manaRank = PlayerPrefs.GetInt("AddManaLevel", manaRank);
            // Mana is clamped to MaxMana, which already includes any active BoostMana increase.
            pc.mana += manaRestore[manaRank - 1];
            SoundManager.PlayAudioClip(drinkPotionSound, transform.position, 1, 1, false);
            if (pc.mana > pc.MaxMana)
            {
                pc.mana = pc.MaxMana;
            }
            SetCooldown(slot, manaCooldown);
            PlayerPrefs.SetInt("AddManaCharges", manaRestoreCount);
        }
    }

    /// <summary>
    /// Allowed only while no mana boost is active, so lastManaValue always holds the un-boosted
    /// maximum. The rank comes from the BoostManaLevel key, which is read only here.
    /// </summary>
    public void BoostMana(int slot)
    {
        if (SlotCooldown(slot) <= 0 && manaBoostCount > 0 && !manaBoostActive)
        {
            manaBoostCount--;
            manaBoostRank = PlayerPrefs.GetInt("BoostManaLevel", manaBoostRank);
            // For example, with MaxMana 100 and an increase of 50, the maximum and current mana
            // both become 150. When the boost expires, MaxMana returns to 100.
            lastManaValue = pc.MaxMana;
            pc.MaxMana += manaIncrease[manaBoostRank - 1];
            pc.mana = pc.MaxMana;
            manaBoostActive = true;
            manaBoostTimeRemaining = manaBoostDuration[manaBoostRank - 1];
            SetCooldown(slot, manaBoostCooldown);
            PlayerPrefs.SetInt("BoostManaCharges", manaBoostCount);
        }
    }
    
    private void ResetMaxMana()
    {
        pc.MaxMana = lastManaValue;
    }

    /// <summary>
    /// The boost is added to pc.fireModifier rather than replacing it, and lastFireBoost records
    /// the amount for ResetFireBoost. The slot cooldown is set to the boost's duration, so the slot
    /// frees as the boost ends.
    /// </summary>
    public void FireBoost(int slot)
    {
        if (SlotCooldown(slot) <= 0 && fireBoostActive == false && fireBoostCount > 0)
        {
            fireBoostCount--;
            fireBoostRank = PlayerPrefs.GetInt("FireBoostLevel", fireBoostRank);
            pc.fireModifier += fireBoost[fireBoostRank - 1];
            lastFireBoost = fireBoost[fireBoostRank - 1];
            fireBoostTimeRemaining = fireBoostDuration[fireBoostRank - 1];
            fireBoostActive = true;
            SetCooldown(slot, fireBoostDuration[fireBoostRank - 1]);
            PlayerPrefs.SetInt("FireBoostCharges", fireBoostCount);
            pc.emitFireBoostFX(true);
			ui.emitFireBoostUiFX(true);
        }
       
    }

    /// <summary>
    /// Same sequence as FireBoost, applied to pc.iceModifier with the ice rank, arrays and effects.
    /// </summary>
    public void IceBoost(int slot)
    {
        if (SlotCooldown(slot) <= 0 && iceBoostActive == false && iceBoostCount > 0)
        {
            iceBoostCount--;
            iceBoostRank = PlayerPrefs.GetInt("IceBoostLevel", iceBoostRank);
            pc.iceModifier += iceBoost[iceBoostRank - 1];
            lastIceBoost = iceBoost[iceBoostRank - 1];
            iceBoostTimeRemaining = iceBoostDuration[iceBoostRank - 1];
            iceBoostActive = true;
            SetCooldown(slot, iceBoostDuration[iceBoostRank - 1]);
            PlayerPrefs.SetInt("IceBoostCharges", iceBoostCount);
            pc.emitIceBoostFX(true);
			ui.emitIceBoostUiFX(true);
        }
        
    }

    /// <summary>
    /// Same sequence as FireBoost, applied to pc.lightningModifier with the lightning rank, arrays
    /// and effects.
    /// </summary>
    public void LightningBoost(int slot)
    {
        if (SlotCooldown(slot) <= 0 && lightningBoostActive == false && lightningBoostCount > 0)
        {
            lightningBoostCount--;
            lightningBoostRank = PlayerPrefs.GetInt("LightningBoostLevel", lightningBoostRank);
            pc.lightningModifier += lightningBoost[lightningBoostRank - 1];
            lastLightningBoost = lightningBoost[lightningBoostRank - 1];
            lightningBoostTimeRemaining = lightningBoostDuration[lightningBoostRank - 1];
            lightningBoostActive = true;
            SetCooldown(slot, lightningBoostDuration[lightningBoostRank - 1]);
            PlayerPrefs.SetInt("LightningBoostCharges", lightningBoostCount);
            pc.emitLightningBoostFX(true);
			ui.emitLightningBoostUiFX(true);
        }
        
    }

    /// <summary>
    /// Same sequence as FireBoost, applied to pc.poisonModifier with the poison rank, arrays and
    /// effects.
    /// </summary>
    public void PoisonBoost(int slot)
    {
        if (SlotCooldown(slot) <= 0 && poisonBoostActive == false && poisonBoostCount > 0)
        {
            poisonBoostCount--;
            poisonBoostRank = PlayerPrefs.GetInt("PoisonBoostLevel", poisonBoostRank);
            pc.poisonModifier += poisonBoost[poisonBoostRank - 1];
            lastPoisonBoost = poisonBoost[poisonBoostRank - 1];
            poisonBoostTimeRemaining = poisonBoostDuration[poisonBoostRank - 1];
            poisonBoostActive = true;
            SetCooldown(slot, poisonBoostDuration[poisonBoostRank - 1]);
            PlayerPrefs.SetInt("PoisonBoostCharges", poisonBoostCount);
            pc.emitPoisonBoostFX(true);
			ui.emitPoisonBoostUiFX(true);
        }
        
    }

    /// <summary>
    /// Subtracts the stored amount, not the current rank's value, so the modifier returns exactly
    /// to its level before the boost. The three Reset methods below work the same way.
    /// </summary>
    private void ResetFireBoost()
    {        
        pc.fireModifier -= lastFireBoost;
    }

    private void ResetIceBoost()
    {
        pc.iceModifier -= lastIceBoost;
    }

    private void ResetLightningBoost()
    {
        pc.lightningModifier -= lastLightningBoost;
    }

    private void ResetPoisonBoost()
    {
        pc.poisonModifier -= lastPoisonBoost;
    }

    public void CriticalChance()
    {
        
    }

    public void TimeSlow()
    {
        
    }

    public void DamageOverTime()
    {
        
    }

    /// <summary>
    /// Works like the elemental boosts, but the slot cooldown comes from manaCostReductionCooldown
    /// instead of the effect's duration. The rank key RemoveManaCostLevel is read only here.
    /// </summary>
    public void RemoveManaCost(int slot)
    {
        if (SlotCooldown(slot) <= 0 && manaCostReductionActive == false && manaReductionCount > 0)
        {
            manaReductionCount--;
            manaReductionRank = PlayerPrefs.GetInt("RemoveManaCostLevel", manaReductionRank);
            pc.manaCostReductionModifier += manaCostReduction[manaReductionRank - 1];
            lastManaCostReduction = manaCostReduction[manaReductionRank - 1];
            manaCostReductionTimeRemaining = manaCostReductionDuration[manaReductionRank - 1];
            manaCostReductionActive = true;
            SetCooldown(slot, manaCostReductionCooldown);
            PlayerPrefs.SetInt("RemoveManaCostCharges", manaReductionCount);
        }
        
    }

    /// <summary>
    /// Reverses RemoveManaCost by subtracting the exact reduction it added.
    /// </summary>
    private void ResetManaReduction()
    {
        pc.manaCostReductionModifier -= lastManaCostReduction;
    }

    public void SummonElemental()
    {
        
    }
    #endregion
}

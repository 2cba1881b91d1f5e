/*
 * Shows or hides the unlock overlays for the second spell slot, the third spell slot and the
 * ultimate gauge, based on the saved player level, and re-checks this every frame. Unlocked reads
 * stat_playerLevel from PlayerPrefs against the thresholds 3, 5 and 10. Passing a threshold sets
 * the matching static flag, whose setter also saves a purchase key, and hides that tier's lock
 * objects.
 */
using UnityEngine;

public class SlotPurchase : MonoBehaviour {
	
	public GameObject notEnough;
	public GameObject notHighEnoughLock3;
	public GameObject secondarySlotLock;
	public GameObject tertiarySlotLock;
	public GameObject flashEffect;
	public GameObject otherFlashEffect;
	public GameObject ultimateNotUnlocked;
	public GameObject ultimateGaugeLock;
	public GameObject textPopUp;

    /// <summary>
    /// Runs the full level check every frame, so a level saved elsewhere takes effect on the next
    /// frame without any event.
    /// </summary>
    private void Update()
    {
        Unlocked();
    }

    static bool unlockedSpellSlot2;
    public static bool UnlockedSpellSlot2
    {
        get { return SlotPurchase.unlockedSpellSlot2; }
        // Saves 1 to the key whatever value is assigned, even false.
        set
        {
            SlotPurchase.unlockedSpellSlot2 = value;
            PlayerPrefs.SetInt("secondarySpellPurchased", 1);
        }
    }

    static bool unlockedSpellSlot3;
    public static bool UnlockedSpellSlot3
    {
        get { return SlotPurchase.unlockedSpellSlot3; }
        set
        {
            SlotPurchase.unlockedSpellSlot3 = value;
            PlayerPrefs.SetInt("tertiarySpellPurchased", 1);
        }
    }

    static bool unlockedUltimate;
    public static bool UnlockedUltimate
    {
        get { return SlotPurchase.unlockedUltimate; }
        set
        {
            SlotPurchase.unlockedUltimate = value;
            PlayerPrefs.SetInt("ultimateGaugeUnlocked", 1);
        }
    }

    public void Unlocked()
    {

        // A missing stat_playerLevel key reads as 0, so every tier stays locked. At level 4, for
        // example, this branch unlocks slot 2, and the level-5 branch below shows its lock again.
        if (PlayerPrefs.GetInt("stat_playerLevel") >= 3){ 
            UnlockedSpellSlot2 = true;
            secondarySlotLock.gameObject.SetActive(false);
            notEnough.gameObject.SetActive(false);
            // The seen key is written right after this check, so the flash is turned on at most
            // once across sessions. Later frames never turn it off. Only the flash objects are
            // checked for null, so the lock objects must be assigned.
            if (!PlayerPrefs.HasKey("popUpInfoSeen") && null != flashEffect)
            {
                flashEffect.gameObject.SetActive(true);
            }
            PlayerPrefs.SetInt("popUpInfoSeen", 1);
        } else {
            notEnough.gameObject.SetActive(true);
        }

        if (PlayerPrefs.GetInt("stat_playerLevel") >= 5) { 
            UnlockedSpellSlot3 = true;
            tertiarySlotLock.gameObject.SetActive(false);
            notHighEnoughLock3.gameObject.SetActive(false);
            if (!PlayerPrefs.HasKey("slot3popUpInfoSeen") && null != otherFlashEffect)
            {
                otherFlashEffect.gameObject.SetActive(true);
            }
            PlayerPrefs.SetInt("slot3popUpInfoSeen", 1);
        } else {
            notHighEnoughLock3.gameObject.SetActive(true);
        }

        // Follows the same pattern for the ultimate gauge at level 10, with textPopUp as its
        // one-time notice.
        if (PlayerPrefs.GetInt("stat_playerLevel") >= 10) 
		{
			UnlockedUltimate = true;
			ultimateGaugeLock.gameObject.SetActive(false);
			ultimateNotUnlocked.gameObject.SetActive(false);
            if (!PlayerPrefs.HasKey("ultimatePopUpInfoSeen") && null != textPopUp)
            {
                textPopUp.gameObject.SetActive(true);
            }
            PlayerPrefs.SetInt("ultimatePopUpInfoSeen", 1);
        } else {
            ultimateNotUnlocked.gameObject.SetActive(true);        
        }
    }
}

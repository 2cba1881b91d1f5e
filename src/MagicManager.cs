/*
 * Assigns named spells to three slots, shows each slot's icon, saves the spell names in
 * PlayerPrefs under spellSlot1 to spellSlot3, and reads them back to move selection away from
 * empty slots. A spell name is matched to its index in spells, and that index is passed to
 * pcManager. Start must run before the other methods, because they use the three spell objects it
 * finds by name.
 */
using UnityEngine;

public class MagicManager : MonoBehaviour {
	
	public GameObject[] spells;
	public GameObject[] utilitySpells;
	
	public PCManager pcManager;
	
	public CoolDownBar cdBar1;
	public CoolDownBar cdBar2;
	public CoolDownBar cdBar5;
	public CoolDownBar cdBar3;
	public CoolDownBar cdBar4;
	
	public UISprite slot1Icon;
	public UISprite slot2Icon;
	public UISprite slot5Icon;
	public UISprite slot3Icon;
	public UISprite slot4Icon;
	
	private GameObject primarySpell;
	private GameObject secondarySpell;
	private GameObject tertiarySpell;
	

	private string defaultIcon = "Extra_SpellSlot_Background";


	// Use this for initialization
	void Start () {
		primarySpell = GameObject.Find("Primary Spell");
		secondarySpell = GameObject.Find("Secondary Spell");
		tertiarySpell = GameObject.Find("Tertiary Spell");
	}
	
	public void AssignSpellToSlot(int slot, string name){
		
		// A slot whose cooldown bar is on cooldown cannot be changed. Slot numbers outside 0 to 2
		// skip these checks.
		if(slot == 0 && primarySpell.GetComponent<CoolDownBar>().IsOnCooldown){
			return;
		}else if(slot == 1 && secondarySpell.GetComponent<CoolDownBar>().IsOnCooldown){
			return;
		}else if(slot == 2 && tertiarySpell.GetComponent<CoolDownBar>().IsOnCooldown){
			return;
		}
		
		// An empty name is ignored. Clearing a slot is done through ResetSpell instead.
		if(name.Equals(string.Empty)){
			return;
		}
		
		int spellNum = -1;
		
		// Linear search on spellName where the first match wins. Every prefab needs a
		// PlayerProjectile, or the GetComponent result is null and the comparison throws.
		for (int i = 0; i < spells.Length; i++) {
			if (spells[i].GetComponent<PlayerProjectile>().spellName.Equals(name)) {
				spellNum = i;
				break;
			}
		}
		
		// An unknown name only logs an error and leaves the slot, its icon and the saved name as
		// they were.
		if (spellNum > -1) {
			
			pcManager.UpdateSpellSlot(slot, spellNum);
			
			if(slot == 0){
				slot1Icon.spriteName = spells[spellNum].GetComponent<PlayerProjectile>().iconName;
				PlayerPrefs.SetString("spellSlot1", name);
			}else if(slot == 1){
				slot2Icon.spriteName = spells[spellNum].GetComponent<PlayerProjectile>().iconName;
				PlayerPrefs.SetString("spellSlot2", name);
			}else if(slot == 2){
				// Slot 2 shows its icon through slot5Icon.
				slot5Icon.spriteName = spells[spellNum].GetComponent<PlayerProjectile>().iconName;
				PlayerPrefs.SetString("spellSlot3", name);
			}
		} else {
			Debug.LogError("Unknown spell:" + name + ":Please add appropriate prefab to MagicManager.spells");
		}
		
		
	}
	
	/// <summary>
	/// Restores the placeholder icon and saves an empty name, which SelectSpellSlot then treats as
	/// an empty slot. pcManager is not updated.
	/// </summary>
	public void ResetSpell(int slot){
		if(slot == 0){
			slot1Icon.spriteName = defaultIcon;
			PlayerPrefs.SetString("spellSlot1", string.Empty);
		}else if(slot == 1){
			slot2Icon.spriteName = defaultIcon;
			PlayerPrefs.SetString("spellSlot2", string.Empty);
		}else if(slot == 2){
			slot5Icon.spriteName = defaultIcon;
			PlayerPrefs.SetString("spellSlot3", string.Empty);
		}
	}
	
	
	public void SelectSpellSlot(int slotNumber, bool overrideS = false){
		int slot = slotNumber;
		
		if(overrideS == true && slot == 0){
			primarySpell.BroadcastMessage("SetToOverride");	
		}
		
	
		// GetString returns an empty string for a missing key, so unsaved slots count as empty.
		// For example, selecting 1 with nothing in spellSlot2 falls back to 0. Selecting 0 with
		// spellSlot1 empty moves to 1 without checking spellSlot2.
		if(slot == 1 && PlayerPrefs.GetString("spellSlot2").Equals(string.Empty)){
			slot = 0;
			primarySpell.BroadcastMessage("SetToOverride");
		}else if(slot == 0 && PlayerPrefs.GetString("spellSlot1").Equals(string.Empty)){
			slot = 1;
			secondarySpell.BroadcastMessage("SetToOverride");
		}else if(slot == 2 && PlayerPrefs.GetString("spellSlot3").Equals(string.Empty)){
			Debug.Log(PlayerPrefs.GetString("spellSlot3"));
			slot = 0;
			primarySpell.BroadcastMessage("SetToOverride");
		}
		
		pcManager.selectedSpellSlot = slot;
	}
	
}

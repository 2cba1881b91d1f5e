/*
 * Binds one UI slot to a named utility spell: the spell name is saved in PlayerPrefs under the
 * slot index, restored on start, and cast by sending that name as a message to the utility manager
 * with the slot as its argument. When a cast leaves no charges, the button waits out the spell's
 * duration, counted down only while the game is unpaused, and then clears itself. Assigning a
 * spell that the alternate button already holds clears that button first, so the two slots never
 * show the same spell.
 */
using UnityEngine;

public class UtilitySpellButton : MonoBehaviour {
	
	public UtilitySpell utilityManager;
	public string utilitySpellName = string.Empty;
	
	public int slot;
	public UISprite sprite;
	public string defaultSpriteName = string.Empty;
	
	bool isAssigned;
	
	public TweenScale iconScale;
	public TweenAlpha iconAlpha;
	
	public UtilitySpellButton alternateSpellButton;
	float instanceDuration;
	bool isActive;
	
	public UILabel utilitySlotCount;
	
	public void TriggerUtilitySpell() {
		if(isAssigned == true && GameManager.GetInstance().paused == false) {
			utilityManager.SendMessage(utilitySpellName,slot);
			if(null != iconScale) { iconScale.Toggle(); }
			if(null != iconAlpha) { iconAlpha.Toggle(); }
			
			if(false == utilityManager.CheckSpellsRemaining(utilitySpellName)) {
				DelayDeassign();
			}
		}
	}
	
	void DelayDeassign() {
		isActive = true;
		instanceDuration = UtilitySpell.instance.GetDuration(utilitySpellName);
	}
	
	// Use this for initialization
	void Start () {
		// A saved name is restored only if it still has charges, because AssignSpell ignores empty
		// names and spells with zero charges.
		AssignSpell(PlayerPrefs.GetString("utilitySlot"+slot,string.Empty));
		
		// With nothing restored, slot 0 falls back to AddLife and slot 1 to AddMana when charges
		// remain.
		if(utilitySpellName.Equals(string.Empty) && utilityManager.GetCharges("AddLife") > 0 && slot == 0) {
			AssignSpell("AddLife");
		}

		if(utilitySpellName.Equals(string.Empty) && utilityManager.GetCharges("AddMana") > 0 && slot == 1) {
			AssignSpell("AddMana");
		}

	}
	
	void Update() {
		if(isAssigned) {
			// The charge count refreshes every frame, even while paused.
			utilitySlotCount.text = "x" + utilityManager.GetCharges(utilitySpellName);
		}
		
		if(GameManager.GetInstance().paused){
			return;
		}
		
		if(isActive == true && instanceDuration > 0) {
			instanceDuration -= Time.deltaTime;
		}
		else if(isActive == true && instanceDuration <= 0) {
			DeassignSpell();
		}
	}
	
	public void AssignSpell(string name) {
		if(false == name.Equals(string.Empty) && UtilitySpell.instance.GetCharges(name) > 0) {
			if(name.Equals(alternateSpellButton.utilitySpellName)) {
				alternateSpellButton.DeassignSpell();
			}
			
			isAssigned = true;
			utilitySpellName = name;
			PlayerPrefs.SetString("utilitySlot"+slot,utilitySpellName);
			sprite.spriteName = "Icon_"+utilitySpellName;
			utilitySlotCount.gameObject.SetActive(true);
			utilitySlotCount.text = "x" + utilityManager.GetCharges(name);
		}
	}
	
	public void DeassignSpell() {
		isActive = false;
		isAssigned = false;
		// The slot's saved spell goes too, so the next start does not load it here again.
		PlayerPrefs.DeleteKey("utilitySlot"+slot);
		sprite.spriteName = defaultSpriteName;
		utilitySlotCount.gameObject.SetActive(false);
	}
}

/*
 * Drives the experience bar and its two labels, and is reachable through a static instance set on
 * awake.
 */
using UnityEngine;

public class xpBar : MonoBehaviour {

	public UISlider experienceBar;
	public UILabel currentXpAmount;
	public UILabel neededXpAmount;
	public PCManager player;
	
	private static xpBar _instance = null;
	public static xpBar GetInstance(){
		return _instance;
	}
	
	void Awake(){
		_instance = this;
	}
	
	public void LevelUpUpdate(float value) {
		experienceBar.value = value;
		
		// After a level-up, a full bar is reset to almost empty rather than to zero.
		if(value >= 1.0f){
			experienceBar.value  = 0.0001f;
		}
	}

	public void SetXpLevel(float value){
		experienceBar.value = value;
		
		// A full bar asks the player to level up, but this method does not reset the bar.
		if(value >= 1.0f){
			player.LevelUp();
		}
	}
	
	public void SetCurrentAmountLabel(string as_text) {
		currentXpAmount.text = as_text;
	}
	
	public void SetNeededAmountLabel(string as_text) {
		neededXpAmount.text = as_text;
	}
}

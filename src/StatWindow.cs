/*
 * Copies the player's stats, experience and arcane dust into UI labels every frame, fills the
 * experience slider, and shows the stat-up indicator while points are unspent. Start caches the
 * GameManager found by object name, and Update reads the player through it each frame.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class StatWindow : MonoBehaviour
{
		
	private GameManager gameManager;
	public UILabel powerLabel;
	public UILabel vitalityLabel;
    public UILabel lifeLabel;
    public UILabel manaLabel;
	public UILabel levelLabel;
	public UILabel statsPointsRemaining;
	public UILabel xpRequired;
	public UILabel xpCurrentAmount;
	public UILabel arcaneDustAmount;
	
	public UISlider xpBar;
	
	public GameObject statUp;

	
	void Start () {
	
		// Looked up once here so Update avoids a scene search every frame; Update relies on an
		// object named GameManager being present.
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		
	}
	
	void Update () {
		
		powerLabel.text = gameManager.Player.Power.ToString();
		vitalityLabel.text = gameManager.Player.Vitality.ToString();
		levelLabel.text = gameManager.Player.Level.ToString();
        lifeLabel.text = gameManager.Player.MaxHealth().ToString();
        manaLabel.text = gameManager.Player.MaxMana.ToString();
		statsPointsRemaining.text = gameManager.Player.UnspentPoints.ToString();
		xpCurrentAmount.text = gameManager.Player.currentXP.ToString();
		xpRequired.text = gameManager.Player.requiredXP.ToString();
		arcaneDustAmount.text = ArcaneDustManager.Instance.Arcane.ToString();
		xpBar.value = gameManager.Player.currentXP / gameManager.Player.requiredXP;
		
		// Zero unspent points hides the indicator.
		if(gameManager.Player.UnspentPoints > 0){
			
			statUp.SetActive(true);
			
		}
		else{
			
			statUp.SetActive(false);
		}
		
	}
}

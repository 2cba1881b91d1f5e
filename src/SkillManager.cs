/*
 * Refreshes the skill-point and arcane-dust labels every frame from the GameManager's player and
 * the ArcaneDustManager singleton.
 */
using UnityEngine;

public class SkillManager : MonoBehaviour
{
	private GameManager gameManager;
	public UILabel skillPointsRemaining;
	public UILabel arcaneDustAmount;
	
	void Start ()
	{
		// Looks up the manager by object name once; Unity runs Start before the first Update reads
		// it.
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
	}
	
	void Update ()
	{
		skillPointsRemaining.text = gameManager.Player.UnspentSkill.ToString();
		arcaneDustAmount.text = ArcaneDustManager.Instance.Arcane.ToString();
	}
}

/*
 * Holds an arcane dust total in memory, loads it from PlayerPrefs in Awake and writes it back
 * after each add or successful spend; a static instance is set in Awake.
 */
using UnityEngine;

public class ArcaneDustManager : MonoBehaviour {
	private int i_allArcane = 0;

	private string key;

	private static ArcaneDustManager o_instance = null;

	public int Arcane {
		get { return i_allArcane; }
	}

	public static ArcaneDustManager Instance {
		get { return o_instance; }
	}

	void Awake () {
		// The last object to wake becomes Instance; it is null before any wakes.
		o_instance = this;
		key = "arcaneDust";
		if (!PlayerPrefs.HasKey (key)) {
			PlayerPrefs.SetInt (key, 0);
		}
		i_allArcane = PlayerPrefs.GetInt (key);
	}

	public void AddArcane (int ai_value) {
		i_allArcane += ai_value;
		key = "arcaneDust";
		PlayerPrefs.SetInt (key, i_allArcane);
	}

	public bool CanBuy (int ai_value) {
		return (ai_value <= i_allArcane);
	}

	public void BuyWithArcane (int ai_value) {
		// Spending the exact total is allowed, e.g. 50 of 50 leaves 0.
		if (ai_value <= i_allArcane) {
			i_allArcane -= ai_value;
		} else {
			Debug.LogWarning ("Coin count below zero, invalid call of BuyFromCoins() with value of " + ai_value);
			// A refused purchase returns before saving, leaving the total unchanged.
			return;
		}
		key = "arcaneDust";
		PlayerPrefs.SetInt (key, i_allArcane);
	}
}

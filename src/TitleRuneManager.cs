using UnityEngine;

/// <summary>
/// Title-screen rune puzzle: collects the letters of the runes pressed, in order.
/// </summary>
public class TitleRuneManager : MonoBehaviour {

	public static TitleRuneManager rune;

	public string enteredRunes = string.Empty;

	void Awake() {
		rune = this;
	}

	public void RunePressed(string letter) {
		enteredRunes += letter;
	}
}

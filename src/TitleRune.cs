/*
 * Sends this rune's letter to TitleRuneManager.rune when the rune is pressed.
 */
using UnityEngine;

public class TitleRune : MonoBehaviour {

    public string inputLetter = "a";

    public void RunePressed()
    {
        Debug.Log("Pressed");
        TitleRuneManager.rune.RunePressed(inputLetter);
    }
}

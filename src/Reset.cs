/*
 * Draws a debug button that deletes every saved PlayerPrefs key when clicked.
 */
using UnityEngine;

public class Reset : MonoBehaviour {

    private void OnGUI() {
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Reset")) {
            PlayerPrefs.DeleteAll();
        }
        GUILayout.EndHorizontal();
    }

}

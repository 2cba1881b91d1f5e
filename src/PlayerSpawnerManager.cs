/*
 * On Start, instantiates one player prefab chosen by chosenChar: case 1 gives go_player1Prefab and
 * case 2 gives go_player2Prefab.
 */
using UnityEngine;

/// <summary>
/// Player spawner manager.
/// </summary>
public class PlayerSpawnerManager : MonoBehaviour {
	
    public GameObject go_player1Prefab;
    public GameObject go_player2Prefab;

	// Use this for initialization
	void Start () {
        // Fixed at 1, so player 1 is spawned.
        int chosenChar = 1;
        switch (chosenChar)
        {
            case 1:
                Instantiate(go_player1Prefab);
                break;
            case 2:
                Instantiate(go_player2Prefab);
                break;
        }
	}
}

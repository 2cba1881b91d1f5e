using UnityEngine;

public class SimpleLoadScreen : MonoBehaviour {
	
	public string defaultScene;
	
	public GameObject[] randombackground;
	
	public static string nextLevel;
	
	//This is which palyer ship model you have selected
	public static int playerShipSkin;
	
	//This is which drone you have selected
	public static int droneSkin;

	// Use this for initialization
	private void Start () {
		
		if (randombackground.Length > 0){	
			// Integer Random.Range excludes the max, so any index is valid; exactly one background
			// stays active.
			int i = Random.Range(0, randombackground.Length);
			for (int x = 0; x < randombackground.Length; x++){
				randombackground[x].active = (x == i);
			}
		}

        // The default scene loads while nextLevel is unset or empty.
        Application.LoadLevelAsync(!string.IsNullOrEmpty(nextLevel) ? nextLevel : defaultScene); 
	}
}

/*
 * Holds the map HUD labels and the selected location, and records level 2 as unlocked.
 */
using UnityEngine;

public class MapHudInfo : MonoBehaviour {

	public UILabel infoText;
    public UILabel undertext;
	
	[System.NonSerialized]
	public MapLocation currentMapLocation;

    public void unlockLevel()
    {
        PlayerPrefs.SetInt("level2Unlocked", 1);
    }
}

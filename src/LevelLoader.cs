using UnityEngine;

/// <summary>
/// Which level of each map to load, and the last checkpoint reached in each. Map ids: 1 Crows,
/// 2 BurningSands, 3 FrostWind, 4 Woods, 5 Kraken, 6 Dragon. A checkpoint is saved as its level
/// index under the map name + "CheckpointReached".
/// </summary>
public static class LevelLoader {
	public static int crowsLevelToLoad;
	public static int burningSandsLevelToLoad;
	public static int frostWindLevelToLoad;
	public static int woodsLevelToLoad;
	public static int krakenLevelToLoad;
	public static int dragonLevelToLoad;

	public static int crowsLastCheckpoint;
	public static int burningSandsLastCheckpoint;
	public static int frostWindLastCheckpoint;
	public static int woodsLastCheckpoint;
	public static int krakenLastCheckpoint;
	public static int dragonLastCheckpoint;

	/// <summary>
	/// Loads the last checkpoint of every map; 0 where none was reached.
	/// </summary>
	public static void Initialize() {
		crowsLastCheckpoint = PlayerPrefs.GetInt("CrowsCheckpointReached", 0);
		burningSandsLastCheckpoint = PlayerPrefs.GetInt("BurningSandsCheckpointReached", 0);
		frostWindLastCheckpoint = PlayerPrefs.GetInt("FrostWindCheckpointReached", 0);
		woodsLastCheckpoint = PlayerPrefs.GetInt("WoodsCheckpointReached", 0);
		krakenLastCheckpoint = PlayerPrefs.GetInt("KrakenCheckpointReached", 0);
		dragonLastCheckpoint = PlayerPrefs.GetInt("DragonCheckpointReached", 0);
	}
}

using UnityEngine;

/// <summary>
/// The level's link to LevelLoader for its map (mapId, see LevelLoader): it gives WaveManager the
/// level to start at, records checkpoints and chooses the level a retry starts at.
/// </summary>
public class LevelLoadReceive : MonoBehaviour {

	public int mapId;

	/// <summary>
	/// The LevelLoadReceive of the loaded level.
	/// </summary>
	public static LevelLoadReceive levelLoader;

	void Awake() {
		levelLoader = this;
	}

	/// <summary>
	/// The level index this map's loader holds, where the level starts.
	/// </summary>
	public int LevelToLoad {
		get {
			switch (mapId) {
			case 1: return LevelLoader.crowsLevelToLoad;
			case 2: return LevelLoader.burningSandsLevelToLoad;
			case 3: return LevelLoader.frostWindLevelToLoad;
			case 4: return LevelLoader.woodsLevelToLoad;
			case 5: return LevelLoader.krakenLevelToLoad;
			case 6: return LevelLoader.dragonLevelToLoad;
			}
			return 0;
		}
	}

	/// <summary>
	/// Called before the level reloads: from the start (false) or from the last checkpoint (true).
	/// </summary>
	public void SetLevelIndex(bool fromCheckpoint) {
		switch (mapId) {
		case 1: LevelLoader.crowsLevelToLoad = fromCheckpoint ? LevelLoader.crowsLastCheckpoint : 0; break;
		case 2: LevelLoader.burningSandsLevelToLoad = fromCheckpoint ? LevelLoader.burningSandsLastCheckpoint : 0; break;
		case 3: LevelLoader.frostWindLevelToLoad = fromCheckpoint ? LevelLoader.frostWindLastCheckpoint : 0; break;
		case 4: LevelLoader.woodsLevelToLoad = fromCheckpoint ? LevelLoader.woodsLastCheckpoint : 0; break;
		case 5: LevelLoader.krakenLevelToLoad = fromCheckpoint ? LevelLoader.krakenLastCheckpoint : 0; break;
		case 6: LevelLoader.dragonLevelToLoad = fromCheckpoint ? LevelLoader.dragonLastCheckpoint : 0; break;
		}
	}

	/// <summary>
	/// Keeps levelIndex as the map's last checkpoint and saves it.
	/// </summary>
	public void RecordCheckpoint(int levelIndex) {
		switch (mapId) {
		case 1: LevelLoader.crowsLastCheckpoint = levelIndex; PlayerPrefs.SetInt("CrowsCheckpointReached", levelIndex); break;
		case 2: LevelLoader.burningSandsLastCheckpoint = levelIndex; PlayerPrefs.SetInt("BurningSandsCheckpointReached", levelIndex); break;
		case 3: LevelLoader.frostWindLastCheckpoint = levelIndex; PlayerPrefs.SetInt("FrostWindCheckpointReached", levelIndex); break;
		case 4: LevelLoader.woodsLastCheckpoint = levelIndex; PlayerPrefs.SetInt("WoodsCheckpointReached", levelIndex); break;
		case 5: LevelLoader.krakenLastCheckpoint = levelIndex; PlayerPrefs.SetInt("KrakenCheckpointReached", levelIndex); break;
		case 6: LevelLoader.dragonLastCheckpoint = levelIndex; PlayerPrefs.SetInt("DragonCheckpointReached", levelIndex); break;
		}
	}
}

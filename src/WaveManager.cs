using UnityEngine;

/// <summary>
/// Runs the level's waves on the object named "WaveManager". A wave spawns all its enemies, and its
/// loot NPC if it has one, through PoolManager; once every enemy has died the next wave follows
/// after timeBetweenWaves seconds. Clearing the last wave saves unlockKey.
/// </summary>
public class WaveManager : MonoBehaviour {

	[System.Serializable]
	public class Wave {
		/// <summary>
		/// Enemy prefabs (with NpcStats), one spawn per entry.
		/// </summary>
		public GameObject[] enemies = new GameObject[0];
		/// <summary>
		/// Optional prefab with LootNpc.
		/// </summary>
		public GameObject lootNpc;
		/// <summary>
		/// Item levels dropped in this wave, 0 to 20; 0 means no item.
		/// </summary>
		public int gearLevelMin;
		public int gearLevelMax;
		/// <summary>
		/// Reaching this wave records it as the map's checkpoint.
		/// </summary>
		public bool checkpoint;
	}

	public static WaveManager waveManager;

	public Wave[] waves = new Wave[0];
	public float timeBetweenWaves = 5f;
	/// <summary>
	/// PlayerPrefs key of the region that clearing the last wave unlocks, e.g. "BurningSands".
	/// Empty for none.
	/// </summary>
	public string unlockKey = string.Empty;

	/// <summary>
	/// The wave being fought.
	/// </summary>
	public Wave nextWave;

	private int i_waveIndex;
	private int i_spawned;
	private int i_dead;
	private bool b_countingDown;
	private float f_countdown;

	public int WaveIndex {
		get { return i_waveIndex; }
	}

	/// <summary>
	/// Dead enemies over enemies spawned in the current wave.
	/// </summary>
	public float WaveProgress {
		get { return (i_spawned > 0) ? (float)i_dead / i_spawned : 0f; }
	}

	void Awake() {
		waveManager = this;
	}

	void Start() {
		// A level started from a checkpoint begins at the wave LevelLoadReceive hands over.
		if (LevelLoadReceive.levelLoader) {
			i_waveIndex = LevelLoadReceive.levelLoader.LevelToLoad;
		}
		StartWave();
	}

	void Update() {
		if (GameManager.GetInstance().paused || !b_countingDown) {
			return;
		}
		f_countdown -= Time.deltaTime;
		if (f_countdown > 0f) {
			WaveStatusBar.GetInstance().showCountdownTimer(((int)f_countdown + 1).ToString());
		} else {
			b_countingDown = false;
			WaveStatusBar.GetInstance().showCountdownTimer(string.Empty);
			i_waveIndex++;
			StartWave();
		}
	}

	private void StartWave() {
		nextWave = waves[i_waveIndex];
		i_spawned = 0;
		i_dead = 0;
		if (nextWave.checkpoint && LevelLoadReceive.levelLoader) {
			LevelLoadReceive.levelLoader.RecordCheckpoint(i_waveIndex);
		}
		WaveStatusBar.GetInstance().SetAmountNumber((i_waveIndex + 1).ToString());

		// A zero position makes each NPC pick a random point in its spawn zone.
		foreach (GameObject prefab in nextWave.enemies) {
			GameObject npc = PoolManager.Spawn(prefab, Vector3.zero, prefab.transform.rotation);
			npc.GetComponent<NpcStats>().Reset(Vector3.zero, this);
			i_spawned++;
		}
		if (nextWave.lootNpc) {
			GameObject loot = PoolManager.Spawn(nextWave.lootNpc, Vector3.zero, nextWave.lootNpc.transform.rotation);
			loot.GetComponent<LootNpc>().Reset(Vector3.zero, this);
		}
	}

	/// <summary>
	/// Called once per enemy death. The last death of a wave starts the countdown to the next one,
	/// or, after the last wave, saves unlockKey.
	/// </summary>
	public void Kill() {
		i_dead++;
		if (i_dead != i_spawned) {
			return;
		}
		if (i_waveIndex + 1 < waves.Length) {
			f_countdown = timeBetweenWaves;
			b_countingDown = true;
		} else if (unlockKey != string.Empty) {
			PlayerPrefs.SetInt(unlockKey, 1);
		}
	}
}

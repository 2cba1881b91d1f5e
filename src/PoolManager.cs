using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Object pool for projectiles, NPCs, loot and effects, one pool per prefab. Spawned instances get
/// "OnSpawn" and despawned ones "OnDespawn"; free instances wait inactive under this object.
/// </summary>
public class PoolManager : MonoBehaviour {

	/// <summary>
	/// Pools made in Awake, each with preloadCount instances. Other prefabs get a pool on first
	/// Spawn.
	/// </summary>
	public PoolOptions[] pools = new PoolOptions[0];

	private Dictionary<GameObject, PoolOptions> d_pools = new Dictionary<GameObject, PoolOptions>();
	private bool b_prewarming = false;

	private static PoolManager _instance = null;

	void Awake() {
		_instance = this;
		// Sounds asked for while the copies wake up are skipped (SoundManager checks IsPrewarmActive).
		b_prewarming = true;
		foreach (PoolOptions options in pools) {
			d_pools[options.prefab] = options;
			for (int i = 0; i < options.preloadCount; i++) {
				GameObject go = NewInstance(options);
				go.SetActive(false);
				options.freeInstances.Add(go);
			}
		}
		b_prewarming = false;
	}

	public static bool IsPrewarmActive() {
		return _instance != null && _instance.b_prewarming;
	}

	/// <summary>
	/// Takes a free instance of prefab, or makes one, puts it at position and rotation, activates it
	/// and sends it "OnSpawn". A despawnTime above 0 returns it to the pool after that many
	/// seconds.
	/// </summary>
	public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, float despawnTime = 0) {
		PoolOptions options = _instance.GetPool(prefab);
		GameObject go;
		if (options.freeInstances.Count > 0) {
			go = options.freeInstances[options.freeInstances.Count - 1];
			options.freeInstances.RemoveAt(options.freeInstances.Count - 1);
		} else {
			go = _instance.NewInstance(options);
		}
		go.transform.parent = null;
		go.transform.position = position;
		go.transform.rotation = rotation;
		go.SetActive(true);
		go.SendMessage("OnSpawn", null, SendMessageOptions.DontRequireReceiver);
		if (despawnTime > 0) {
			go.GetComponent<SpawnObjectInfo>().SetupDespawnTime(despawnTime);
		}
		return go;
	}

	/// <summary>
	/// Returns go to its pool after delay seconds, at once for 0. An object that came from no pool
	/// is destroyed instead.
	/// </summary>
	public static void Despawn(GameObject go, float delay = 0) {
		SpawnObjectInfo info = go.GetComponent<SpawnObjectInfo>();
		if (info == null) {
			Destroy(go, delay);
			return;
		}
		if (delay > 0) {
			info.SetupDespawnTime(delay);
			return;
		}
		info.poolOptions.Deactivate(go);
		go.transform.parent = info.poolRoot;
	}

	private PoolOptions GetPool(GameObject prefab) {
		PoolOptions options;
		if (!d_pools.TryGetValue(prefab, out options)) {
			options = new PoolOptions();
			options.prefab = prefab;
			d_pools[prefab] = options;
		}
		return options;
	}

	private GameObject NewInstance(PoolOptions options) {
		GameObject go = Instantiate(options.prefab) as GameObject;
		go.transform.parent = transform;
		SpawnObjectInfo info = go.AddComponent<SpawnObjectInfo>();
		info.poolOptions = options;
		info.poolRoot = transform;
		return go;
	}
}

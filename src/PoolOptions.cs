using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One pool: the prefab, how many copies PoolManager makes in Awake, and the copies that are free.
/// </summary>
[System.Serializable]
public class PoolOptions {
	public GameObject prefab;
	public int preloadCount;
	[HideInInspector]
	public List<GameObject> freeInstances = new List<GameObject>();

	/// <summary>
	/// Puts an instance back: sends it "OnDespawn", deactivates it and frees it. An instance that is
	/// already free is left as it is.
	/// </summary>
	public void Deactivate(GameObject go) {
		if (freeInstances.Contains(go)) {
			return;
		}
		go.SendMessage("OnDespawn", null, SendMessageOptions.DontRequireReceiver);
		go.SetActive(false);
		freeInstances.Add(go);
	}
}

using UnityEngine;

/// <summary>
/// Returns its object through PoolManager lifeTime seconds after it is enabled. Removing the
/// component keeps the object.
/// </summary>
public class Autodestruct : MonoBehaviour {

	public float lifeTime = 10f;

	void OnEnable() {
		Invoke("Despawn", lifeTime);
	}

	void OnDisable() {
		CancelInvoke("Despawn");
	}

	void Despawn() {
		PoolManager.Despawn(gameObject);
	}
}

using UnityEngine;

/// <summary>
/// Shows floating damage text: a copy of the label prefab at a world position, removed after
/// lifeTime seconds.
/// </summary>
public class FloatingTextManager : MonoBehaviour {

	public static FloatingTextManager instance;

	/// <summary>
	/// When false, NpcStats spawns no damage text.
	/// </summary>
	public bool useText = true;

	/// <summary>
	/// Must carry a UILabel.
	/// </summary>
	public GameObject textPrefab;
	public float lifeTime = 1f;

	void Awake() {
		instance = this;
	}

	public void SpawnText(Vector3 position, string text, Color color) {
		GameObject go = Instantiate(textPrefab, position, Quaternion.identity) as GameObject;
		UILabel label = go.GetComponent<UILabel>();
		label.text = text;
		label.color = color;
		Destroy(go, lifeTime);
	}
}

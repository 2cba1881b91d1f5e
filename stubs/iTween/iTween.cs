// Stand-in for iTween's ShakeRotation: a component on the target turns it by random offsets within
// the amount (degrees) each frame for the time, then puts its rotation back and removes itself.
using UnityEngine;

public class iTween : MonoBehaviour {
	Vector3 v_amount;
	float f_time;
	float f_elapsed;
	Quaternion q_rest;

	/// <summary>
	/// Shakes target's local rotation for time seconds. A shake already running on target is
	/// restarted with the new amount and time and still returns to the original rotation.
	/// </summary>
	public static void ShakeRotation(GameObject target, Vector3 amount, float time) {
		iTween shake = target.GetComponent<iTween>();
		if (shake == null) {
			shake = target.AddComponent<iTween>();
			shake.q_rest = target.transform.localRotation;
		}
		shake.v_amount = amount;
		shake.f_time = time;
		shake.f_elapsed = 0f;
	}

	void Update() {
		f_elapsed += Time.deltaTime;
		if (f_elapsed >= f_time) {
			transform.localRotation = q_rest;
			Destroy(this);
			return;
		}
		transform.localRotation = q_rest * Quaternion.Euler(
			Random.Range(-v_amount.x, v_amount.x),
			Random.Range(-v_amount.y, v_amount.y),
			Random.Range(-v_amount.z, v_amount.z));
	}
}

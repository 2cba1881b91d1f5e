using UnityEngine;

/// <summary>
/// Routes the pointer to the player: a press casts through PCManager.InputDown and a release through
/// PCManager.InputUp, aimed at the world point under the pointer on the weapon plane.
/// </summary>
public class InputManager : MonoBehaviour {

	/// <summary>
	/// Set by PCManager.Start.
	/// </summary>
	public PCManager _player;

	private static InputManager _instance = null;
	public static InputManager GetInstance() {
		return _instance;
	}

	void Awake() {
		_instance = this;
	}

	void Update() {
		if (GameManager.GetInstance().paused || _player == null) {
			return;
		}
		if (Input.GetMouseButtonDown(0)) {
			_player.InputDown(PointerOnWeaponPlane());
		}
		if (Input.GetMouseButtonUp(0)) {
			_player.InputUp(PointerOnWeaponPlane());
		}
	}

	private Vector3 PointerOnWeaponPlane() {
		Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		point.y = GameManager.weaponDepth;
		return point;
	}
}

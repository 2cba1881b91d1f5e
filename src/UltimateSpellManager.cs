using UnityEngine;

/// <summary>
/// The ultimate spell's gauge: damage dealt and received charge it, up to maxCharge.
/// ultimateTriggered and WaitingForInput are set by whatever starts the ultimate.
/// </summary>
public class UltimateSpellManager : MonoBehaviour {

	public static UltimateSpellManager instance;

	/// <summary>
	/// True while an ultimate is running.
	/// </summary>
	public bool ultimateTriggered;

	/// <summary>
	/// True while the player must draw the ultimate's gesture; taps do not cast meanwhile.
	/// </summary>
	public bool WaitingForInput { get; set; }

	public float charge;
	public float maxCharge = 1000f;

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// Absorbed hits pass a negative amount, which takes charge away.
	/// </summary>
	public void DamageDealt(float damage) {
		AddCharge(damage);
	}

	public void DamageReceived(int damage) {
		AddCharge(damage);
	}

	private void AddCharge(float amount) {
		charge = Mathf.Clamp(charge + amount, 0f, maxCharge);
	}
}

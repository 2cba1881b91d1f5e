using UnityEngine;

/// <summary>
/// Cooldown sweep of a spell slot. StartCooldown counts the time down in Update while the game is
/// not paused; the gauge shows the fraction left. SetToOverride, sent by MagicManager when it
/// selects this slot itself, shows this slot as the selected one.
/// </summary>
public class CoolDownBar : MonoBehaviour {

	public UISlider cooldownGauge;
	/// <summary>
	/// Shown while this slot is the selected one.
	/// </summary>
	public GameObject selectedFrame;

	private float f_duration;
	private float f_remaining;

	private static CoolDownBar m_selected;

	public bool IsOnCooldown {
		get { return f_remaining > 0f; }
	}

	public void StartCooldown(float duration) {
		f_duration = duration;
		f_remaining = duration;
		SetGauge();
	}

	void Update() {
		if (GameManager.GetInstance().paused || f_remaining <= 0f) {
			return;
		}
		f_remaining -= Time.deltaTime;
		if (f_remaining < 0f) {
			f_remaining = 0f;
		}
		SetGauge();
	}

	private void SetGauge() {
		if (cooldownGauge) {
			cooldownGauge.value = (f_duration > 0f) ? f_remaining / f_duration : 0f;
		}
	}

	/// <summary>
	/// Hides the previously selected slot's frame and shows this one's.
	/// </summary>
	public void SetToOverride() {
		if (m_selected && m_selected.selectedFrame) {
			m_selected.selectedFrame.SetActive(false);
		}
		m_selected = this;
		if (selectedFrame) {
			selectedFrame.SetActive(true);
		}
	}
}

using UnityEngine;

/// <summary>
/// Scene-wide game state on the object named "GameManager": the pause flag, the play field and the
/// player that checked in.
/// </summary>
public class GameManager : MonoBehaviour {

	/// <summary>
	/// Height (y) of the plane that spells, NPCs and loot NPCs move on.
	/// </summary>
	public static float weaponDepth = 0f;

	/// <summary>
	/// While true, every gameplay Update returns early.
	/// </summary>
	public bool paused;

	/// <summary>
	/// Player spells explode once they leave this volume.
	/// </summary>
	public BoxCollider playFieldExtents;

	private PCManager m_player;

	private static GameManager _instance = null;
	public static GameManager GetInstance() {
		return _instance;
	}

	void Awake() {
		// The last GameManager to wake becomes the instance.
		_instance = this;
	}

	public PCManager Player {
		get { return m_player; }
	}

	public void PlayerCheckIn(PCManager player) {
		m_player = player;
	}

	/// <summary>
	/// Raises the spell's saved rank by one and spends a skill point on it. Does nothing while no
	/// skill point is free.
	/// </summary>
	public void SpellRankUp(string spellName, int defaultLevel) {
		if (m_player.UnspentSkill > 0) {
			int rank = PlayerPrefs.GetInt(spellName + "Level", defaultLevel);
			PlayerPrefs.SetInt(spellName + "Level", rank + 1);
			m_player.IncreaseSpellRank();
		}
	}
}

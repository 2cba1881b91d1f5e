// Stand-in for 2D Toolkit's sprites (tk2dBaseSprite, tk2dSprite) and tk2dSpriteAnimator: the sprites
// keep colour, sorting order and sprite name; the animator keeps the clip playing and its paused state.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour {
	Color m_color = Color.white;
	int m_sortingOrder = 0;
	string m_spriteName = "";

	public Color color { get { return m_color; } set { m_color = value; } }
	public int SortingOrder { get { return m_sortingOrder; } set { m_sortingOrder = value; } }
	public string spriteName { get { return m_spriteName; } }

	/// <summary>
	/// Shows the named sprite; every name is taken.
	/// </summary>
	public bool SetSprite(string spriteName) {
		m_spriteName = spriteName;
		return true;
	}
}

public class tk2dSprite : tk2dBaseSprite {
}

public class tk2dSpriteAnimator : MonoBehaviour {
	string m_clipName = null;
	bool m_playing = false;
	bool m_paused = false;

	/// <summary>
	/// Name of the clip last played, null before any.
	/// </summary>
	public string clipName { get { return m_clipName; } }
	public bool Playing { get { return m_playing; } }
	public bool Paused { get { return m_paused; } }

	public void Play(string name) {
		m_clipName = name;
		m_playing = true;
		m_paused = false;
	}

	public void Pause() { m_paused = true; }
	public void Resume() { m_paused = false; }
}

// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite, UIProgressBar, UISlider, UIToggle):
// they keep text, colour, alpha, depth, sprite name, bar value and toggle state; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour {
	Color m_color = Color.white;
	int m_depth = 0;

	public Color color { get { return m_color; } set { m_color = value; } }

	/// <summary>
	/// The colour's alpha; setting it keeps r, g and b.
	/// </summary>
	public float alpha {
		get { return m_color.a; }
		set { m_color = new Color(m_color.r, m_color.g, m_color.b, value); }
	}

	public int depth { get { return m_depth; } set { m_depth = value; } }
}

public class UILabel : UIWidget {
	string m_text = "";

	public string text { get { return m_text; } set { m_text = value; } }
}

public class UISprite : UIWidget {
	string m_spriteName = "";

	public string spriteName { get { return m_spriteName; } set { m_spriteName = value; } }
}

public class UIProgressBar : MonoBehaviour {
	float m_value = 1f;

	/// <summary>
	/// Fill amount, kept within 0 to 1.
	/// </summary>
	public float value { get { return m_value; } set { m_value = Mathf.Clamp01(value); } }
}

public class UISlider : UIProgressBar {
}

public class UIToggle : MonoBehaviour {
	public bool startsActive = false;
}

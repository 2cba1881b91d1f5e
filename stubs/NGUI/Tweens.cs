// Stand-in for NGUI's tweeners (UITweener, TweenAlpha, TweenColor, TweenScale): a tweener runs over
// its duration in Update, calls OnUpdate(factor, finished) and then disables itself; Toggle plays
// it the other way.
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
	public float duration = 1f;

	float m_factor = 0f;
	float m_direction = 1f;

	/// <summary>
	/// Where the tween is, 0 (start) to 1 (end).
	/// </summary>
	public float tweenFactor { get { return m_factor; } }

	// Protected, not private, so that the message lookup on a subclass finds it.
	protected void Update() {
		if (duration > 0f) {
			m_factor += m_direction * Time.deltaTime / duration;
		} else {
			m_factor = (m_direction > 0f) ? 1f : 0f;
		}
		bool b_finished = (m_direction > 0f) ? m_factor >= 1f : m_factor <= 0f;
		m_factor = Mathf.Clamp01(m_factor);
		OnUpdate(m_factor, b_finished);
		if (b_finished) enabled = false;
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	/// <summary>
	/// Plays the tween the other way from where it is; from the start it plays forward.
	/// </summary>
	public void Toggle() {
		if (m_factor > 0f) {
			m_direction = -m_direction;
		} else {
			m_direction = 1f;
		}
		enabled = true;
	}

	/// <summary>
	/// Adds the tweener T to go, or reuses the one there, and plays it forward from the start.
	/// </summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener {
		UITweener tw = go.GetComponent<T>();
		if (tw == null) tw = go.AddComponent<T>();
		tw.duration = duration;
		tw.m_factor = 0f;
		tw.m_direction = 1f;
		tw.enabled = true;
		return (T)tw;
	}
}

public class TweenAlpha : UITweener {
	public float from = 0f;
	public float to = 1f;

	float m_value = 1f;

	/// <summary>
	/// Current alpha, also given to the UIWidget on this object if there is one.
	/// </summary>
	public float value {
		get { return m_value; }
		set {
			m_value = value;
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) w.alpha = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }
}

public class TweenColor : UITweener {
	public Color from = Color.white;
	public Color to = Color.white;

	Color m_value = Color.white;

	/// <summary>
	/// Current colour, also given to the UIWidget on this object if there is one.
	/// </summary>
	public Color value {
		get { return m_value; }
		set {
			m_value = value;
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) w.color = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Color.Lerp(from, to, factor); }
}

public class TweenScale : UITweener {
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	/// <summary>
	/// The object's local scale.
	/// </summary>
	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

	protected override void OnUpdate(float factor, bool isFinished) { value = Vector3.Lerp(from, to, factor); }
}

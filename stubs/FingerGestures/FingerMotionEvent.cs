// Stand-in for FingerGestures' finger motion event (FingerMotionPhase, FingerMotionEvent); the host
// part makes one and sends it as the "OnFingerMove" message.
using UnityEngine;

public enum FingerMotionPhase {
	Started,
	Updated,
	Ended,
}

public class FingerMotionEvent {
	FingerMotionPhase m_phase;
	Vector2 v_position;

	public FingerMotionEvent(FingerMotionPhase phase, Vector2 position) {
		m_phase = phase;
		v_position = position;
	}

	public FingerMotionPhase Phase { get { return m_phase; } }

	/// <summary>
	/// Screen position in pixels.
	/// </summary>
	public Vector2 Position { get { return v_position; } }
}

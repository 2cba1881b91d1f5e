// Stand-in for EasyTouch's static tap events (EasyTouch, Gesture): the host part raises them with
// Tap and LongTap; no touch is read.
using UnityEngine;

public class Gesture {
	public GameObject pickObject;
	public float deltaTime;
}

public class EasyTouch : MonoBehaviour {
	public delegate void SimpleTapHandler(Gesture gesture);
	public delegate void LongTapStartHandler(Gesture gesture);

	public static event SimpleTapHandler On_SimpleTap;
	public static event LongTapStartHandler On_LongTapStart;

	static EasyTouch() {
		Host.OnReset += ClearEvents;
	}

	static void ClearEvents() {
		On_SimpleTap = null;
		On_LongTapStart = null;
	}

	/// <summary>
	/// Host part: a simple tap on go.
	/// </summary>
	public static void Tap(GameObject go) {
		Gesture gesture = new Gesture();
		gesture.pickObject = go;
		gesture.deltaTime = Time.deltaTime;
		if (On_SimpleTap != null) On_SimpleTap(gesture);
	}

	/// <summary>
	/// Host part: a long tap starting on go, with that frame's delta time.
	/// </summary>
	public static void LongTap(GameObject go, float deltaTime) {
		Gesture gesture = new Gesture();
		gesture.pickObject = go;
		gesture.deltaTime = deltaTime;
		if (On_LongTapStart != null) On_LongTapStart(gesture);
	}
}

// Stand-in for PlayMaker's PlayMakerFSM: records the events sent to it (no state machine runs),
// and the HutongGames.PlayMaker namespace with a placeholder Fsm class.
using UnityEngine;
using System.Collections.Generic;

public class PlayMakerFSM : MonoBehaviour {
	/// <summary>
	/// Every event name sent, in order.
	/// </summary>
	public List<string> eventsSent = new List<string>();

	public void SendEvent(string eventName) {
		eventsSent.Add(eventName);
	}
}

namespace HutongGames.PlayMaker {
	public class Fsm {
	}
}

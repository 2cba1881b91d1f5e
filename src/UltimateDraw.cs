/*
 * While the ultimate spell manager waits for input, traces the finger's path as a line: a new
 * touch clears the path, each move adds a point, and lifting the finger clears both path and line.
 */
using UnityEngine;
using System.Collections.Generic;

public class UltimateDraw : MonoBehaviour {
	public LineRenderer line;

	List<Vector3> path = new List<Vector3>();

	void OnFingerMove (FingerMotionEvent e) {
		if (UltimateSpellManager.instance.WaitingForInput) {
			if (e.Phase == FingerMotionPhase.Started) {
				path.Clear();
				AddPoint(e.Position);
			} else if (e.Phase == FingerMotionPhase.Updated) {
				AddPoint(e.Position);
			} else if (e.Phase == FingerMotionPhase.Ended) {
				AddPoint(e.Position);
				path.Clear();
				line.SetVertexCount(0);
			}
		}
	}

	void AddPoint (Vector2 point) {
		Vector3 worldPoint = Camera.main.ScreenToWorldPoint(point);
		// Every point is placed at height 10, so the line lies flat.
		worldPoint.y = 10;
		path.Add(worldPoint);
		line.SetVertexCount(path.Count);
		for (int i = 0; i < path.Count; i++)
			line.SetPosition(i, path[i]);
	}

	public void ClearPath () {
		line.SetVertexCount(0);
	}
}

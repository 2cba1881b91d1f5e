// Stand-in for Vectrosity's VectorManager (global namespace, as the game calls it): keeps the lines
// it is given, one entry each; drawing is a renderer's job and nothing is drawn.
using UnityEngine;
using System.Collections.Generic;
using Vectrosity;

public static class VectorManager {
	/// <summary>
	/// The lines set up, by object number; a removed entry becomes null so other numbers hold.
	/// </summary>
	public static List<VectorLine> lines = new List<VectorLine>();
	public static List<Transform> transforms = new List<Transform>();

	static VectorManager() {
		Host.OnReset += Clear;
	}

	static void Clear() {
		lines.Clear();
		transforms.Clear();
	}

	/// <summary>
	/// Keeps line and gives back its object number.
	/// </summary>
	public static void VisibilitySetup(Transform thisTransform, VectorLine line, out RefInt objectNum) {
		lines.Add(line);
		transforms.Add(thisTransform);
		objectNum = new RefInt(lines.Count - 1);
	}

	/// <summary>
	/// Draws line i: nothing to do here.
	/// </summary>
	public static void DrawArrayLine2(int i) {
	}

	public static void VisibilityRemove(int objectNumber) {
		if (objectNumber < 0 || objectNumber >= lines.Count) return;
		lines[objectNumber] = null;
		transforms[objectNumber] = null;
	}
}

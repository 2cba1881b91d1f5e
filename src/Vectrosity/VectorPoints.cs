using UnityEngine;

namespace Vectrosity {
	/// <summary>
	/// A class used to make a collection of points. This behaves differently from a line in that
	/// it is not fully connected, but it is also different from a dashed line in that each segment
	/// is single.
	/// </summary>
	public class VectorPoints : VectorLine {
		/// <summary>
		/// All six overloads pass true as the first base argument. They differ only in whether
		/// points are 2D or 3D, and whether colour is omitted, given as one Color, or given as a
		/// Color array.
		/// </summary>
		public VectorPoints (string name, Vector2[] points, Material material, float width) : base (true, name, points, material, width) {}
		public VectorPoints (string name, Vector2[] points, Color[] colors, Material material, float width) : base (true, name, points, colors, material, width) {}
		public VectorPoints (string name, Vector2[] points, Color color, Material material, float width) : base (true, name, points, color, material, width) {}
		public VectorPoints (string name, Vector3[] points, Material material, float width) : base (true, name, points, material, width) {}
		public VectorPoints (string name, Vector3[] points, Color[] colors, Material material, float width) : base (true, name, points, colors, material, width) {}
		public VectorPoints (string name, Vector3[] points, Color color, Material material, float width) : base (true, name, points, color, material, width) {}
	}

}

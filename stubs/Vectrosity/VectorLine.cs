// Stand-in for Vectrosity's VectorLine (with LineType and EndCap): keeps its points and does the
// path math the game uses (spline, length, point at a fraction); nothing is drawn.
using UnityEngine;

namespace Vectrosity {
	public enum LineType {
		Continuous,
		Discrete,
	}

	public enum EndCap {
		None,
		Front,
		Back,
		Both,
	}

	public class VectorLine {
		public string name;
		public Vector3[] points;
		public LineType lineType = LineType.Continuous;

		GameObject go_vector;

		/// <summary>
		/// The GameObject made for the line.
		/// </summary>
		public GameObject vectorObject { get { return go_vector; } }

		/// <summary>
		/// The line keeps the given array itself, so the caller sees what the line writes to it.
		/// </summary>
		public VectorLine(string name, Vector3[] points, Material material, float width, LineType lineType) {
			Setup(name, points);
			this.lineType = lineType;
		}

		protected VectorLine(bool usePoints, string name, Vector2[] points, Material material, float width) {
			Setup(name, ToVector3(points));
		}

		protected VectorLine(bool usePoints, string name, Vector2[] points, Color[] colors, Material material, float width) {
			Setup(name, ToVector3(points));
		}

		protected VectorLine(bool usePoints, string name, Vector2[] points, Color color, Material material, float width) {
			Setup(name, ToVector3(points));
		}

		protected VectorLine(bool usePoints, string name, Vector3[] points, Material material, float width) {
			Setup(name, points);
		}

		protected VectorLine(bool usePoints, string name, Vector3[] points, Color[] colors, Material material, float width) {
			Setup(name, points);
		}

		protected VectorLine(bool usePoints, string name, Vector3[] points, Color color, Material material, float width) {
			Setup(name, points);
		}

		void Setup(string name, Vector3[] points) {
			this.name = name;
			this.points = points;
			go_vector = new GameObject(name);
		}

		static Vector3[] ToVector3(Vector2[] points) {
			Vector3[] v3 = new Vector3[points.Length];
			for (int i = 0; i < points.Length; i++) v3[i] = new Vector3(points[i].x, points[i].y, 0f);
			return v3;
		}

		/// <summary>
		/// Fills the first segments + 1 points with a Catmull-Rom curve through splinePoints,
		/// from the first to the last (back to the first when loop is set).
		/// </summary>
		public void MakeSpline(Vector3[] splinePoints, int segments, bool loop) {
			int i_count = splinePoints.Length;
			if (i_count < 2 || segments < 1) return;
			int i_sections = loop ? i_count : i_count - 1;
			for (int k = 0; k <= segments && k < points.Length; k++) {
				float t = (float)k / segments * i_sections;
				int s = Mathf.FloorToInt(t);
				if (s > i_sections - 1) s = i_sections - 1;
				float u = t - s;
				Vector3 p0 = SplinePoint(splinePoints, s - 1, loop);
				Vector3 p1 = SplinePoint(splinePoints, s, loop);
				Vector3 p2 = SplinePoint(splinePoints, s + 1, loop);
				Vector3 p3 = SplinePoint(splinePoints, s + 2, loop);
				points[k] = (p1 * 2f
					+ (p2 - p0) * u
					+ (p0 * 2f - p1 * 5f + p2 * 4f - p3) * (u * u)
					+ (p1 * 3f - p0 - p2 * 3f + p3) * (u * u * u)) * 0.5f;
			}
		}

		// Past the ends an open curve repeats its end point; a loop wraps round.
		static Vector3 SplinePoint(Vector3[] p, int i, bool loop) {
			if (loop) return p[((i % p.Length) + p.Length) % p.Length];
			return p[Mathf.Clamp(i, 0, p.Length - 1)];
		}

		/// <summary>
		/// Sum of the distances between consecutive points.
		/// </summary>
		public float GetLength() {
			float f_length = 0f;
			for (int i = 1; i < points.Length; i++) f_length += Vector3.Distance(points[i - 1], points[i]);
			return f_length;
		}

		/// <summary>
		/// The point at that fraction of the length along the line; below 0 the first point,
		/// above 1 the last.
		/// </summary>
		public Vector3 GetPoint3D01(float distance) {
			if (points.Length == 0) return Vector3.zero;
			float f_left = distance * GetLength();
			if (f_left <= 0f) return points[0];
			for (int i = 1; i < points.Length; i++) {
				float f_seg = Vector3.Distance(points[i - 1], points[i]);
				if (f_left <= f_seg && f_seg > 0f) return Vector3.Lerp(points[i - 1], points[i], f_left / f_seg);
				f_left -= f_seg;
			}
			return points[points.Length - 1];
		}

		public void ZeroPoints() {
			for (int i = 0; i < points.Length; i++) points[i] = Vector3.zero;
		}

		/// <summary>
		/// Destroys the line's GameObject and sets the reference to null.
		/// </summary>
		public static void Destroy(ref VectorLine line) {
			if (line == null) return;
			if (line.go_vector != null) UnityEngine.Object.Destroy(line.go_vector);
			line = null;
		}
	}
}

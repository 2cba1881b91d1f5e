// Stand-in for NGUI's NGUIText and NGUITools helpers: colour to hex text and an inclusive random range.
using UnityEngine;

public static class NGUIText {
	/// <summary>
	/// The colour as "RRGGBB" (uppercase hex, alpha left out), e.g. red gives "FF0000".
	/// </summary>
	public static string EncodeColor(Color c) {
		return ToHex(c.r) + ToHex(c.g) + ToHex(c.b);
	}

	static string ToHex(float f_channel) {
		return Mathf.RoundToInt(Mathf.Clamp01(f_channel) * 255f).ToString("X2");
	}
}

public static class NGUITools {
	/// <summary>
	/// A random int from min to max, both included.
	/// </summary>
	public static int RandomRange(int min, int max) {
		if (min == max) return min;
		return Random.Range(min, max + 1);
	}
}

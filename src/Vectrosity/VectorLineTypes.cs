/*
 * Plain data holders for a pair of 3D points and for end-cap settings. The constructors store
 * their values without any checks.
 */
using UnityEngine;

namespace Vectrosity {
public struct Vector3Pair {
	public Vector3 p1, p2;

	public Vector3Pair (Vector3 point1, Vector3 point2) {
		p1 = point1;
		p2 = point2;
	}
}

public class CapInfo {
	public EndCap capType;
	public Material material;
	public Texture2D texture;
	public float ratio1;
	public float ratio2;

	public CapInfo (EndCap capType, Material material, Texture2D texture, float ratio1, float ratio2) {
		this.capType = capType;
		this.material = material;
		this.texture = texture;
		this.ratio1 = ratio1;
		this.ratio2 = ratio2;
	}
}

}

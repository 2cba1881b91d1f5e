using UnityEngine;

public class Scroller : MonoBehaviour {

	public Vector2 scrollSpeed;

    // Update is called once per frame
    void Update () {
		// Accessing renderer.material makes a per-object copy of the material.
		renderer.material.mainTextureOffset += scrollSpeed * Time.deltaTime;
	}
}

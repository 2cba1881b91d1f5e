/*
 * Every flashInterval seconds, flashes one of the renderer's materials: over flashLength seconds
 * it fades from mostly opaque white to clear while its texture slides one full width.
 */
using UnityEngine;

public class FlashyThing : MonoBehaviour {
    private Material mat;

    public int materialIndex = 1;

    /// <summary>
    /// Starting at -2 shortens the first wait: the gap exceeds the default interval of 4 once
    /// Time.time passes 2.
    /// </summary>
    private float lastFlashTime = -2;
    public float flashInterval = 4;
    public float flashLength = 0.4f;

    private bool flashing;

    void Awake () {
        mat = renderer.materials[materialIndex];
    }
	
	// Update is called once per frame
	void Update () {
        if (Time.time - lastFlashTime > flashInterval)
        {
	        lastFlashTime = Time.time;
            flashing = true;
        }

        if (flashing)
        {
            float normFlashTime = (Time.time - lastFlashTime) / flashLength;
            mat.SetColor("_Color", Color.Lerp(new Color(1,1,1,0.9f), new Color(1,1,1,0), normFlashTime));
            mat.SetTextureOffset("_MainTex",new Vector2(normFlashTime,0));
            
            if (normFlashTime > 1)
            {
                flashing = false;
            }
        }
	}
}

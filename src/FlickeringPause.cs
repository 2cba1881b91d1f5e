/*
 * Flickers the renderer for about two seconds after its first frame, then leaves it on.
 */
using UnityEngine;
using System.Collections;

public class FlickeringPause : MonoBehaviour 
{
    private bool isStarted = false;
    private bool hasBlinked = false;
    private float startingTime = 1;

	void Update () 
    {
        if (!hasBlinked)
        {
            if (isStarted == false)
            {
                startingTime = Time.time;
         
                isStarted = true;
            }
            else if (Time.time - startingTime >= 2)
            {
                hasBlinked = true;
                this.renderer.enabled = true;
            }
            else
            {
                this.renderer.enabled = false;
                // A new coroutine starts on each frame in the window, so overlapping ones keep
                // re-enabling the renderer 0.2 seconds after each hide.
                StartCoroutine(EnableRenderer());
            }
        }
	}


    IEnumerator EnableRenderer()
    {
            yield return new WaitForSeconds(0.2f);

            this.renderer.enabled = true; 
    }
}

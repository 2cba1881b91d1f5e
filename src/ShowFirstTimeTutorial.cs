/*
 * Shows the tutorial when no "tutorialShowed" key is saved: after one fixed-update step it pauses
 * the game, activates every go_enable object and deactivates every go_disable object.
 */
using UnityEngine;
using System.Collections;

public class ShowFirstTimeTutorial : MonoBehaviour
{
    public GameObject[] go_enable;
    public GameObject[] go_disable;

	void Start()
	{
		//Check if player has already seen the tutorial
		if (!PlayerPrefs.HasKey ("tutorialShowed")) {
			StartCoroutine ("TutorialDelay");
		}
	}

    private IEnumerator TutorialDelay()
    {
        yield return new WaitForFixedUpdate();
        GameManager.GetInstance().paused = true;        

        for (int i = 0; i < go_enable.Length;i++)
        {
            go_enable[i].SetActive(true);
        }
        for (int i = 0; i < go_disable.Length; i++)
        {
            go_disable[i].SetActive(false);
        }
    }
}

/*
 * Counts a positive timer down per frame, then returns its object to the sound pool.
 */
using UnityEngine;

public class SoundInstance : MonoBehaviour
{
	public float timeToDeactivate;
		
	void Update()
	{
		if (timeToDeactivate > 0)
		{
			timeToDeactivate -= Time.deltaTime;
			if (timeToDeactivate <= 0)
			{
				SoundManager.GetInstance().ReturnToPool(gameObject);
			}
		}		
	}
}

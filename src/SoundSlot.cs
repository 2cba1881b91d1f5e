/*
 * Plays soundClip through SoundManager at this object's position on Awake or on receiving OnSpawn,
 * each switched by its own flag.
 */
using UnityEngine;

public class SoundSlot : MonoBehaviour {

	public AudioClip soundClip;
	public bool PlayOnSpawn;
    public bool PlayOnAwake;

    void Awake()
    {
        if (PlayOnAwake)
        {
            SoundManager.PlayAudioClip(soundClip, gameObject.transform.position);
        }
    }

	void OnSpawn()
    {
        if (PlayOnSpawn)
        {
            SoundManager.PlayAudioClip(soundClip, gameObject.transform.position);
        }           
	}    
}

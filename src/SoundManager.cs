using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
	private static SoundManager _instance = null;
	public static SoundManager GetInstance()
	{
		return _instance;
	}
	
	/** How many new instances of sound objects are initialized upon awake */
	public int preInitCount;
	
	/** For debug, shows how many cached audio instances are currently being used */
	public int inUseCount;
	
	/** Recycled sound objects */
	private List<GameObject> soundPool;
	
	/** Sound object most recently returned to the pool */
	private GameObject _nextInstance;
	
	void Awake()
	{
		/** Make it global */
		_instance = this;
		// At least one instance is always created, even when preInitCount is left at 0.
		if (preInitCount == 0) preInitCount = 1;
		soundPool = new List<GameObject>();
		for (int i=0; i<preInitCount; i++)
		{
			AddInstance();
		}
	}
	
	void Update()
	{
		// Counted only in the editor, so in builds inUseCount stays 0.
		if (Application.isEditor)
		{
			/** Iterate through the pool, see which items are currently in use */
			inUseCount = 0;	
			foreach (GameObject go in soundPool)
			{
				if (go != null)
				{
					if (go.active == true)
					{
						inUseCount++;
					}
				}
			}
		}
	}
	
	GameObject AddInstance()
	{
		GameObject go = new GameObject("AudioInstance");
		go.AddComponent<AudioSource>();
		go.AddComponent<SoundInstance>();
		go.active = false;
		// Depends on Awake setting _instance before the first AddInstance call.
		go.transform.parent = _instance.transform;
		soundPool.Add(go);
		return go;
	}
	
	GameObject GetNextInstance()
	{
		// Only a fallback: the scan below replaces it with the first inactive pooled object.
		var next = _nextInstance;
		_nextInstance = null;
		
		foreach (GameObject go in soundPool)
		{
			if (go != null)
			{
				/** See if it's being used, or might possibly be, as far as the audio source knows */
				if (go.active == false)
				{
					next = go;
					break;
				}
			}
		}
		
		/** If there are none available, try to make one */
		if (null == next || next.active == true)
		{
			// The pool only grows; nothing here removes an instance.
			next = AddInstance();
		}
		
		return next;
	}
	
	public void ReturnToPool(GameObject go)
	{
		// A null (playback was skipped) is left alone.
		if(null == go)
		{
			return;
		}
		go.active = false;
		_nextInstance = go;
	}
	
	/** Stop the audio as soon as possible */
	public void DisableAudio(AudioSource source)
	{
		source.Stop();
	}
	
	/** Get a recycled audio-source to play the desired clip, non-looped audio-sources are set to go away once the clip is finished */
	public static GameObject PlayAudioClip(AudioClip clip, Vector3 position, float volume = 1, float pitch = 1, bool looped = false)
	{
		// Callers get null when playback is skipped: toggle off, no manager or clip, SoundEnabled
		// pref 0 (default 1), or prewarm.
		if(!Global.b_sound)
		{
			return null;
		}
		
		if (_instance == null || clip == null || PlayerPrefs.GetInt("SoundEnabled", 1) == 0)
		{
			return null;
		}

		if (PoolManager.IsPrewarmActive())
		{
			return null;
		}
			
		/** Get a sound, play it */
		GameObject go = _instance.GetNextInstance();
		AudioSource source = go.GetComponent<AudioSource>();
		SoundInstance instance = go.GetComponent<SoundInstance>();
		// A non-looped sound frees itself after clip.length seconds, e.g. 1.5 for a 1.5 s clip.
		instance.timeToDeactivate = looped ? -1 : clip.length;
		go.active = true;
		go.transform.position = position;
		source.clip = clip;
		source.volume = volume;
		source.pitch = pitch;
		source.minDistance = 4.0f;
		source.maxDistance = 10.0f;
		source.Play();
		source.loop = looped;
		
		return go;
	}
}

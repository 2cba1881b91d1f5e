/*
 * Plays a clip either looped from Start or repeatedly on a timer. While enabled it listens to
 * SoundToggle so its volume follows the global sound setting.
 */
using UnityEngine;

public class SoundPlayer : MonoBehaviour {

    public AudioClip ac_sound;
    public bool b_play;
    public bool b_looped;
    public float f_delay;
    public float f_repeat;
    public float f_volume = 1;

	private void OnEnable () {
		SoundToggle.onSoundToggled += OnSoundToggled;
	}

	private void Start () {
		audio.volume = Global.b_sound ? f_volume : 0;
		if (b_play) {
		    // The timed path waits f_delay, then replays every f_repeat seconds; the looped path
		    // ignores both.
		    if (!b_looped) {
		        InvokeRepeating("PlayRepeated", f_delay, f_repeat);
		    }else {
                audio.clip = ac_sound;
                audio.loop = true;
                audio.Play();
            }
		}
    }

    private void PlayRepeated()
    {
        audio.clip = ac_sound;
        audio.Play();
    }

	private void OnDisable () {
		SoundToggle.onSoundToggled -= OnSoundToggled;
	}

	private void OnSoundToggled (bool ab_value) {
		// This reads Global.b_sound rather than the argument; SoundToggle sets it before raising
		// the event.
		audio.volume = Global.b_sound ? f_volume : 0;
	}
}

/*
 * Owns the on/off sound setting: Awake loads it from PlayerPrefs and BtnToggleSound flips and
 * saves it. Both update the label and raise onSoundToggled so listeners reapply their volume.
 */
using UnityEngine;

public class SoundToggle : MonoBehaviour {
	
	public delegate void SoundToggler (bool value);
	public static event SoundToggler onSoundToggled;
	
	public UILabel o_toggleSound;

	private void Awake () {
		// A missing key defaults to sound on.
		if (!PlayerPrefs.HasKey ("sound")) {
			PlayerPrefs.SetInt ("sound", 1);
		}
		
		// Listeners already subscribed receive the loaded value here at once.
		Global.b_sound = PlayerPrefs.GetInt ("sound") == 1;
		if (onSoundToggled != null) {
			onSoundToggled(Global.b_sound);
		}

        if (Global.b_sound)
        {
            o_toggleSound.text = "\\>AUDIO ON";
        }
        else
        {
            o_toggleSound.text = "\\>AUDIO OFF";
        }
	}
	
	private void BtnToggleSound () {
		Global.b_sound = !Global.b_sound;
		PlayerPrefs.SetInt ("sound", Global.b_sound ? 1 : 0);

        if (Global.b_sound)
        {
            o_toggleSound.text = "\\>AUDIO ON";
        }
        else
        {
            o_toggleSound.text = "\\>AUDIO OFF";
        }
       
		if (onSoundToggled != null) {
			onSoundToggled(Global.b_sound);
		}
	}
}

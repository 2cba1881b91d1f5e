using UnityEngine;

public class FXTrigger : MonoBehaviour {

	public ParticleSystem sparkEffect;

    //Plays the impact spark
	public void PlayMe(){
	    // Throws if no particle system was assigned.
	    sparkEffect.Play ();
	}
}

using UnityEngine;

public class FXTrigger : MonoBehaviour {

	public ParticleSystem sparkEffect;
    public FXTrigger(){
    }

    //Plays the impact spark
	public void PlayMe(){
	    // Throws if no particle system was assigned.
	    sparkEffect.Play ();
	}
}

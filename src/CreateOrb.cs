using UnityEngine;

public class CreateOrb : MonoBehaviour {

	public GameObject Orb;
	
	// Use this for initialization

	void Start () {
	
		// Creates one Orb copy each time this component starts, and the clone is not tracked
		// afterwards.
		Instantiate(Orb);
		
	}
	
}

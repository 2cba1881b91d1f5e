/*
 * On every enable, waits delayTime seconds, then sets this object's active state, or its whole
 * hierarchy's, to activate.
 */
using UnityEngine;

public class ActivateAfterTime : MonoBehaviour {

	public float delayTime ;
	public bool activate ;
	public bool affectChildren ;

	void OnEnable()
	{
		Invoke ("Trigger" , delayTime);
	}
	void Trigger()
	{
		if(affectChildren)
		{
		gameObject.SetActiveRecursively(activate);
		}
		else
		{
		gameObject.active = activate ;
		}
	}
}

using UnityEngine;

/// <summary>
/// Simple button that activates or deactivates the specified group of objects when clicked.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Activate or Deactivate Group")]
public class UIButtonActivateGroup : MonoBehaviour
{
	public GameObject[] activationGroup;
	public bool activate;
	public bool handleRecursively = false;

	/// <summary>
	/// Every object gets the same state, so clicking again does not toggle it back.
	/// </summary>
	void OnClick ()
	{
        foreach(GameObject activationObject in activationGroup)
		{
	        if (handleRecursively)
	        {
	        	// Recursive mode also sets all children, while .active changes only the object
	        	// itself.
	        	activationObject.SetActiveRecursively(activate);
			}
			else
			{
				activationObject.active = activate;
			}
        }
	}
}

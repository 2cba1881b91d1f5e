/*
 * Returns a pooled object after a delay: SetupDespawnTime starts a coroutine that waits,
 * deactivates the object through poolOptions, then reparents it under poolRoot.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SpawnObjectInfo : MonoBehaviour
{
    public PoolOptions poolOptions = null;
    public Transform poolRoot=null;

    public void SetupDespawnTime(float deleteTime)
    {	
		StartCoroutine(DespawnInTime(deleteTime));		
    }	

	IEnumerator DespawnInTime(float deleteTime)
	{
		yield return new WaitForSeconds(deleteTime);
		poolOptions.Deactivate(gameObject);
        gameObject.transform.parent = poolRoot;
	}
}

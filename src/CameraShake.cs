/*
 * Shakes a target's rotation through iTween, either from a component placed in a scene with
 * shakeOnStart or from a throwaway object built by InvokeCameraShake that shakes at once and
 * destroys itself after the given time.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {
    public float intensity = 0;
    public float time = 0;
    public GameObject targetObject;
    public bool shakeOnStart = false;

	void Start () {
        if (shakeOnStart)
        {
            Shake();
        }
	}

    void Shake()
    {        
        // Zero or negative values fall back to 1, so an unset intensity or time still gives a
        // one-unit, one-second shake.
        if (intensity < float.Epsilon)
        {
            intensity = 1.0f;
        }
        if (time < float.Epsilon)
        {
            time = 1.0f;
        }        
        // With no target given, the main camera is used; if there is no main camera either,
        // nothing shakes.
        if (null == targetObject && Camera.main != null)
        {
            targetObject = Camera.main.gameObject;
        }
        if (null != targetObject)
        {
            iTween.ShakeRotation(targetObject, new Vector3(intensity, intensity, intensity), time);
        }
    }

    //ex: CameraShake.InvokeCameraShake(1f,2f);
    public static GameObject InvokeCameraShake(float intensity_, float time_, GameObject targetObject_ = null)
    {
        GameObject cameraShakeObj = new GameObject();             
        CameraShake cameraShake = cameraShakeObj.AddComponent<CameraShake>();
        cameraShake.intensity = intensity_;
        cameraShake.time = time_;
        cameraShake.targetObject = targetObject_;
        cameraShake.Shake();
        Destroy(cameraShakeObj, time_);
        return cameraShakeObj;    
    }
}

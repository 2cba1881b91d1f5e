/*
 * Drives a shader _Strength value on this object's material. SetStrength fixes a target, and for
 * deltaTime seconds Update moves the value 0.065 per frame, reversing past 80% or 120% of the
 * target (clamped to 0–1), then settles on the target.
 */
using UnityEngine;

public class WeakSpot : MonoBehaviour
{
	public GameObject rootPC;
	private float targetStrength;
	private float currentStrength;
	private float fluxuateTime;
	private float _delta;
	private float _minRange;
	private float _maxRange;

	public void SetStrength(float newStrength, float deltaTime)
	{
		targetStrength = newStrength;
		currentStrength = newStrength;
		fluxuateTime = deltaTime;
		_delta = .065f;
		_minRange = Mathf.Clamp(newStrength * .8f, 0, 1);
		_maxRange = Mathf.Clamp(newStrength * 1.2f, 0, 1);
	}

	void Update()
	{
		if(fluxuateTime > 0)
		{
			fluxuateTime -= Time.deltaTime;
			if(fluxuateTime > 0)
			{
				currentStrength += _delta;
				
				if(currentStrength > _maxRange || currentStrength < _minRange)
					_delta *= -1;
			}
			else
			{
				currentStrength = targetStrength;
			}
			gameObject.renderer.material.SetFloat("_Strength", currentStrength * 2);
		}
	}
}

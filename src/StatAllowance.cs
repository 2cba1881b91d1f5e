/*
 * Serializable holder for a four-element float array.
 */
using UnityEngine;

[System.Serializable]
public class StatAllowance
{
	public float[]  tierAllowance = new float[4];
}

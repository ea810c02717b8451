/*
 * Force and damping ratio pair applied to a spring through Spring.SetParams.
 */
using UnityEngine;

[System.Serializable]
public struct SpringParams
{
	public float force;
	[Range(0, 1)]
	public float dampingRatio;
	
	public SpringParams(float force, float dampingRatio)
	{
		this.force = force;
		this.dampingRatio = dampingRatio;
	}
}

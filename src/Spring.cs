/*
 * Generic damped spring that, called once per frame, returns how far a value should move this
 * frame toward desValue plus any impulses; subclasses supply the arithmetic and may redefine the
 * error.
 */
using UnityEngine;

[System.Serializable]
public abstract class Spring <T>
{
	public float force = 100f;
	[Range(0, 1000)]
	public float damping = 25f;

	public bool enabled = true;

	[System.NonSerialized]
	public T desValue;
	
	protected T _currentVel;
	public T currentVel
	{
		get
		{
			return _currentVel;
		}
		
		set
		{
			_currentVel = value;
			externalVelUsed = true;
		}
	}
	
	protected T impulseSum;
	
	bool externalVelUsed = false;

	
	float _dampingRatio;
	public float dampingRatio
	{
		get
		{
			return _dampingRatio;
		}
		
		set
		{
			if( _dampingRatio != value )
			{
				_dampingRatio = value;
				SetDampingRatio();
			}
		}
	}
	
	protected void SetDampingRatio()
	{
		// With force 100 and ratio 1, damping is 2*10*1 = 20; negative ratios give zero damping.
		damping = 2 * Mathf.Sqrt(force) * Mathf.Max( 0, _dampingRatio );
	}
	
	protected abstract T Add( T a, T b );
	protected abstract T Sub( T a, T b );
	protected abstract T Mul( T a, float b );
	
	bool isInit = false;
	
	T zero;
	T delta;
	T acceleration;
	
	
	protected virtual T GetDesiredValue()
	{
		return Add( desValue, impulseSum );
	}
	
	protected virtual T GetDelta( T desValue, T curValue )
	{
		return Sub( desValue, curValue );
	}
	
	public void SetParams( SpringParams p )
	{
		force = p.force;
		// Recomputed after force even when the ratio is unchanged, so the damping follows the new force.
		_dampingRatio = p.dampingRatio;
		SetDampingRatio();
	}
	
	/// <summary>
	/// Returns a displacement, not a new value: acceleration (delta*force - velocity*damping)*dt is
	/// added to velocity, and velocity*dt is returned; if currentVel was assigned since the last
	/// call, velocity stays as set and the acceleration is returned.
	/// </summary>
	public T Update( T curValue )
	{
		if(!isInit)
		{
			zero = default( T );
			isInit = true;
		}
		
		// While disabled, impulses are not cleared and apply on the next enabled call.
		if(!enabled)
		{
			return zero;
		}
		
		delta = GetDelta( GetDesiredValue(), curValue );
		
		acceleration = Mul( Sub( Mul( delta, force ), Mul( _currentVel, damping ) ), Time.deltaTime );
		
		if(!externalVelUsed)
		{
			_currentVel = Add( _currentVel, acceleration );
		}
		
		T delta2 = externalVelUsed? acceleration: Mul(_currentVel, Time.deltaTime);

		impulseSum = zero;
		externalVelUsed = false;
		return delta2;
	}
	
	public void AddImpulse( T imp )
	{
		impulseSum = Add( impulseSum, imp );
	}
}

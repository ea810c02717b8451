/*
 * Float spring supplying the plain arithmetic that the generic Spring needs for its update step.
 */
using UnityEngine;

namespace ReadySprings
{
	public class SpringFloat : Spring<float>
	{
		protected override float Add( float a, float b )
		{
			return a + b;
		}
		
		protected override float Sub( float a, float b )
		{
			return a - b;
		}
		
		protected override float Mul( float a, float b )
		{
			return a * b;
		}
	}
}

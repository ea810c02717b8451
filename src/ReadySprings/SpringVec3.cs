/*
 * Vector3 spring supplying componentwise add, subtract and scalar scale; the angle and direction
 * springs override only its error.
 */
using UnityEngine;

namespace ReadySprings
{
	public class SpringVec3 : Spring<Vector3>
	{
		protected override Vector3 Add( Vector3 a, Vector3 b )
		{
			return a + b;
		}
		
		protected override Vector3 Sub( Vector3 a, Vector3 b )
		{
			return a - b;
		}
		
		protected override Vector3 Mul( Vector3 a, float b )
		{
			return a * b;
		}
	}
}

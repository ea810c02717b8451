/*
 * Vector3 spring for Euler angles: each axis error is the shortest signed angle, so current 350
 * and desired 10 give 20, not -340.
 */
using UnityEngine;

namespace ReadySprings
{
	public class SpringAngVec3 : SpringVec3
	{
		public bool radianOutput;

		protected override Vector3 GetDelta( Vector3 desValue, Vector3 curValue )
		{
			var res = new Vector3(
				Mathf.DeltaAngle( curValue.x, desValue.x ),
				Mathf.DeltaAngle( curValue.y, desValue.y ),
				Mathf.DeltaAngle( curValue.z, desValue.z ) );

			if( radianOutput )
			{
				res *= Mathf.Deg2Rad;
			}

			return res;
		}
	}
}

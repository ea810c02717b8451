/*
 * Direction spring whose error is the cross product current × desired, zero when the two are
 * parallel.
 */
using UnityEngine;

namespace ReadySprings
{
	public class SpringDirVec3 : SpringVec3
	{
		protected override Vector3 GetDelta( Vector3 desValue, Vector3 curValue )
		{
			return Vector3.Cross( curValue, desValue );
		}
	}
}

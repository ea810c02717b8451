/*
 * Puts this object's Rigidbody to sleep at start until something wakes it.
 */
using UnityEngine;

public class DoorsForest : MonoBehaviour
{
	private void Start()
	{
		base.GetComponent<Rigidbody>().Sleep();
	}
}

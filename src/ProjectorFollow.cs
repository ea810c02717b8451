/*
 * Keeps this object two units above the object tagged Player and pinned to z zero, updating after
 * every Update; in scene index 2 that object loses its tag.
 */
using UnityEngine;

public class ProjectorFollow : MonoBehaviour
{
	public GameObject car= null;
	public Transform trans_car = null;
	Transform trans_projector;
	void Start()
	{
		car = GameObject.FindWithTag("Player");
		trans_car = car.transform;
		trans_projector = transform;
		if (Application.loadedLevel == 2)
		{
			car.tag = "Untagged";
		}
	}
	
	void LateUpdate()
	{
		if (trans_car != null)
		{
			trans_projector.position = new Vector3(trans_car.position.x,trans_car.position.y+2,0f);
		}
	}
}

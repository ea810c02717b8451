using UnityEngine;

/// <summary>
/// Moves backward along local z with speed ramping up over time.
/// </summary>
public class Ship : MonoBehaviour {
	float speed;
	Transform tr ;
	float curTime;
	// Use this for initialization
	void Start () {
		tr = transform;
	}
	
	// Update is called once per frame
	void LateUpdate () {
		curTime += Time.deltaTime;
		// Speed grows by 0.5 per second and caps at 1.5 after 3 seconds.
		speed = curTime /2f;
		speed = Mathf.Clamp(speed, 0, 1.5f);
		tr.Translate(0F, 0f, -speed * Time.deltaTime);
	}
}

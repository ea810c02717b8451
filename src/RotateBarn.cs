using UnityEngine;

public class RotateBarn : MonoBehaviour {
	/// <summary>
	/// Degrees per second about local z; the negative default spins clockwise seen from +z.
	/// </summary>
	public float speed = -13f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		transform.Rotate( Vector3.forward * speed * Time.deltaTime );
	}
}

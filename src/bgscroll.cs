/*
 * Scrolls this object's texture vertically in step with the main camera's height.
 */
using UnityEngine;

public class bgscroll : MonoBehaviour {
	

	
	private Transform camtrans;
	private Renderer _renderer;
	public float hor = 0.002f;
	
	void Start() {
		camtrans = Camera.main.transform;
		_renderer = GetComponent<Renderer>();
	}
	
	/// <summary>
	/// Reads the camera after this frame's Update calls; for example, y 500 times 0.002 gives an
	/// offset of 1.0.
	/// </summary>
	void LateUpdate () {
		float moveV = camtrans.position.y * hor;
		_renderer.material.mainTextureOffset = new Vector2(1.0f, moveV);
	}
}

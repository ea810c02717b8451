/*
 * Loops the texture's vertical offset from 0 to 1 every 13 seconds.
 */
using UnityEngine;

public class water : MonoBehaviour {

	private Renderer _renderer;
	void Start() {
		_renderer = GetComponent<Renderer>();
	}
	
	void Update() 
	{
		
		// Repeat wraps the value, so 19.5 seconds gives an offset of 0.5.
		_renderer.material.mainTextureOffset	= new Vector2(0,Mathf.Repeat(Time.time / 13.0f,1.0f));
		
	}
}

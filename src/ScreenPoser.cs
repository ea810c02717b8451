/*
 * Places this object at a viewport point of uiCamera once in Start, then disables itself; Menu
 * keeps each instance in a list, without duplicates, so updatePosition can run again later.
 */
using UnityEngine;

public class ScreenPoser : MonoBehaviour {
	public Camera uiCamera;
	public Vector2 position;
	protected void Start() {
		updatePosition();
		useGUILayout = false;
		if( !Menu.screen_posers_list.Contains( this ) ) {
			Menu.screen_posers_list.Add( this );
		}
	}

	public void updatePosition() {
		var transform = base.transform;
		var ray = uiCamera.ViewportPointToRay(position);
		transform.position = ray.origin + ray.direction * 18f;
		transform.rotation = Quaternion.LookRotation( ray.direction );
		enabled = false;
	}

	protected void OnDrawGizmos() {
		Gizmos.color = Color.white;
		Gizmos.DrawWireSphere( transform.position, 0.5f );
	}
}

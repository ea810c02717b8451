/*
 * Sets up the bus's physics once from the current level, car and free-ride mode.
 */
using UnityEngine;

public class bus : MonoBehaviour {

	public GameObject bus_go;

	void Start () {
		Rigidbody rig = GetComponent<Rigidbody>();
		if (rig != null)
		{
			// Level 5 and car ids of 3 or more keep a sleeping Rigidbody.
			if (Menu.current_level_id != 5) {
				if (Menu.current_car_id < 3) {
					// Without free ride the Rigidbody is removed, so the bus stays fixed.
					if (!Menu.isFreeRide) {
						Destroy(rig);
					} else {
						if (bus_go != null) {
						 Destroy(bus_go);
						}
					}
				} else {
					rig.Sleep();
				}
			} else {
				rig.Sleep();
			}
		}
	}
}

/*
 * Sleeping physics prop that is switched on when first seen and kills zombies it hits fast enough.
 * On a fast hit it adds score, plays effects and sounds, and spawns body parts. Both objects are
 * then removed.
 */
using UnityEngine;

public class barrel : MonoBehaviour {
	
	private Rigidbody rig;
	private JCar jcar;
	public bool isMoveBarrel;
	public bool isBarrel = true;
	
	/// <summary>
	/// Starts asleep so the body stays still until something wakes it.
	/// </summary>
	void Awake() {
		rig = GetComponent<Rigidbody>();
		if (rig != null)
		{
			rig.Sleep();
		}
	}
	
	/// <summary>
	/// Turns the component and collider on when any camera first renders the object; only barrels
	/// marked as moving are woken.
	/// </summary>
	void OnBecameVisible() {
		this.enabled = true;
		Collider col = GetComponent<Collider>();
		if( col != null) {
			col.enabled = true; 
		}
		if (isMoveBarrel) {
			rig.WakeUp();
		}
	}
	
	void OnTriggerEnter(Collider other) {
		if (rig != null) {
			// Only hits faster than 3 units per second count, so slow contact does nothing.
			if (rig.velocity.magnitude > 3.0f){
				string name = other.gameObject.name;
				Transform trans = other.gameObject.transform;
				int layer = other.gameObject.layer;
				// Layer 13 is the only layer that counts as a target here.
				if ( layer == 13) {
					jcar = Menu.instance_car.GetComponent<JCar>();
					if (jcar != null) {
						jcar.DisplayHints(0, JCar.menu.DoTranslate("KILLED") + " " + 20 + " " + JCar.menu.DoTranslate("POINTS"));
						jcar.scores += 20;
						jcar.ZombieKill();
					}
					// Effects are placed at a fixed z of -0.63 rather than the target's z.
					Instantiate(JCar.menu.prefab_blood, new Vector3(trans.position.x, trans.position.y + 0.5f, -0.63f), Quaternion.identity);
					if (isBarrel) {
						Instantiate(JCar.menu.prefabs_expl, new Vector3(trans.position.x, trans.position.y, -0.63f), Quaternion.identity);
						Menu.PlaySound( SoundScript.Expl);
					} else {
						// Range(0, 1000) gives 0 to 999, so each of the four roars covers 250
						// values, a 25% chance each.
						int rnd = Random.Range(0, 1000);
						if (rnd < 250) {
							Menu.PlaySound( SoundScript.ZombieRoar[0]);
						} else if (rnd < 500) {
							Menu.PlaySound( SoundScript.ZombieRoar[1]);
						} else if (rnd < 750) {
							Menu.PlaySound( SoundScript.ZombieRoar[2]);
						} else {
							Menu.PlaySound( SoundScript.ZombieRoar[3]);
						}
					}
					// Targets with other names still die but spawn no parts.
					if (name == "zombie1_low_b") {
						Instantiate(JCar.menu.prefabs_zombie_parts1, trans.position, Quaternion.Euler(trans.rotation.eulerAngles.x, -90.0f, trans.rotation.eulerAngles.z));
					} else if (name == "zombie2_low_b") {
						Instantiate(JCar.menu.prefabs_zombie_parts2, trans.position, Quaternion.Euler(trans.rotation.eulerAngles.x, -90.0f, trans.rotation.eulerAngles.z));
					} else if (name == "zombie3") {
						Instantiate(JCar.menu.prefabs_zombie_parts3, trans.position, Quaternion.Euler(trans.rotation.eulerAngles.x, -90.0f, trans.rotation.eulerAngles.z));
					}
					
					Destroy(other.gameObject);
					Destroy(this.gameObject);
				}
			}
		}
	}
}

/*
 * Moves ztr forward at 10 units per second while the time scale is 1 and it is not dead; becoming
 * visible enables the component four seconds later.
 */
using UnityEngine;

public class ZombieDogEggs : MonoBehaviour {
	
	public Transform ztr = null;
	private bool is_dead ;
	
	private void OnBecameVisible()
	{
		Invoke("WakeUpDog",4f);
	}
	void Awake  () {
	}
	// Update is called once per frame
	void Update () {
		
		if (Time.timeScale == 1 && !is_dead)
		{
			ztr.Translate(0f, 0f, 10f * Time.deltaTime);
		}
	}
	void WakeUpDog()
	{
		base.enabled = true;
	}
	public void DeathDog()
	{
		is_dead = true;
		ztr.GetComponent<Collider>().enabled = false;
		ztr.GetComponent<Animation>().CrossFade("death_01");
	}
}

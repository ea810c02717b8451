/*
 * Walks an enemy along terrain by raycasting down each frame, sticking it to the hit point and
 * turning it toward the smoothed surface normal. Objects whose name contains dog become dogs that
 * play a random jump or attack after becoming visible; DeathDog stops them and removes them after
 * four seconds.
 */
using UnityEngine;
using System.Collections;

public class Zombie : MonoBehaviour {
	
	RaycastHit rayInf1;
	public float speed = 0.3f;
	private LayerMask raycastLayers =1024;
	private Vector3 intNormal;
	public float height = 0.05f;	
	public Transform ztr = null;
	public Vector3 vect2 = new Vector3 (0F,0F,-1F);
	public int isForward = 1;
	private bool  isDog;
	private bool isDead ;
	private bool isJump;
	private float timer;
	
	
	private void OnBecameVisible()
	{
		ztr.GetComponent<Animation>().Play();
		base.enabled = true;
		ztr.GetComponent<Collider>().enabled = true;
		if (isDog)
		{
			StartCoroutine("JumpDog");
		}
	}
	// Use this for initialization
	void Awake  () {
		if (!name.Contains("dog"))
		{
			// Reversed walkers (isForward -1) start enabled with faster animation and five times
			// the speed, 0.3 becoming 1.5.
			ztr.GetComponent<Animation>()["Take 001"].speed = 0.6f;
			if (isForward == -1)
			{
				base.enabled = true;
				ztr.GetComponent<Animation>()["Take 001"].speed = 2.3f;
				speed *= 5f;
			}
		}
		else
		{
			isDog = true;
		}
	}
	// Update is called once per frame
	void Update () {
	
		// Runs only at a time scale of exactly 1, so pause or slow motion freezes movement.
		if (Time.timeScale == 1)
		{
			if (Physics.Raycast(ztr.position, -ztr.up, out rayInf1, 60, raycastLayers))
			{
				intNormal = Vector3.Lerp(intNormal, -rayInf1.normal , Time.deltaTime);
				ztr.position =  rayInf1.point + ztr.up * height;
				ztr.Translate(0F, 0f, speed * Time.deltaTime);
				ztr.up = -intNormal;
				ztr.forward =  Vector3.Cross(-ztr.forward * isForward, intNormal);
			}
			else
		if (isForward == -1)
			{
				// With no ground below, only reversed walkers keep moving, dropping five times
				// faster than they advance.
				ztr.Translate(0f, -5f * speed * Time.deltaTime, speed * Time.deltaTime);
			}
		}
	}
	public void DeathDog()
	{
		isDead = true;
		ztr.GetComponent<Collider>().enabled = false;
		speed = 0f;
		ztr.GetComponent<Animation>().CrossFade("death_01");
		Invoke("DestoyDog", 4f);
	}
	void DestoyDog()
	{
		Destroy(ztr.gameObject);
	}
	IEnumerator JumpDog()
	{
		yield return new WaitForSeconds(Random.Range(0.7f, 1.2f));
		// Values 501 to 999 pick jump, so 499 of 1000 draws jump.
		if (Random.Range(0, 1000) > 500)
			ztr.GetComponent<Animation>().CrossFade("jump");
		else
			ztr.GetComponent<Animation>().CrossFade("attack_02");

		yield return new WaitForSeconds(0.7f);
		if (!isDead)
		ztr.GetComponent<Animation>().CrossFade("walk"); 
		
	}
}

/*
 * Short-lived effect that removes itself after timeToDestruct seconds. Layer 18 objects fade out,
 * and layer 21 objects follow the tagged Player along x and then rise.
 */
using UnityEngine;

public class objDestructor : MonoBehaviour {

	public float timeToDestruct=0.1f;       		// Время жизни объекта 
	
	private float curTime;
	private Transform trans;
	private Transform car_trans;
	public GameObject car;
	private float start_height;
	
	private Renderer rend;    						// Renderer объекта 
	private Color FadeColor = Color.yellow;               // Цвет ('нулевая альфа' означает 
															// 'полная прозрачность')        

	
	private ParticleEmitter part_emitter;

	void Start () {
		trans = transform;
		rend = GetComponent<Renderer>();  				// получить Renderer на объекте
		part_emitter = GetComponent<ParticleEmitter>();
		if (part_emitter != null) 
			part_emitter.Emit(10);
		// Only layer 21 needs the car and the starting height.
		if (gameObject.layer == 21) {
			car = GameObject.FindWithTag("Player");
			car_trans = car.transform;
			start_height = trans.position.y;
		} 
	}

	void LateUpdate () {
	
		if (gameObject.layer == 18)
		{
			// The alpha starts at yellow's 1 and reaches 0 after timeToDestruct; at 0.1 it drops
			// by 10 per second.
			FadeColor.a -= Time.deltaTime / timeToDestruct; // изменить альфа-компоненты в FadeColor
			rend.material.color = FadeColor;   			// установить "цвет" для объекта
		}
		else if (gameObject.layer == 21) {
			float outVal = 0.0f;
			// The rise runs from 7 to 9 seconds: at 8 seconds t is 0.5, so the height is 7.5. Lerp
			// clamps t, so the height stays at 15 after 9 seconds.
			if (curTime > 7.0f) {
				outVal=Mathf.Lerp(0.0f, 15.0f, (curTime-7.0f)/2.0f);
			}
			trans.position = new Vector3 ( car_trans.position.x, start_height + outVal, 0.0f);
		}
		
		// Time advances after the position step, so that step uses the previous frame's total.
		curTime = curTime + Time.deltaTime;
		
		if (curTime > timeToDestruct) { // проверка
			
			// An object with an emitter only stops emitting here and is not destroyed.
			if (part_emitter != null) 
				part_emitter.emit = false;
			else
				Destroy(gameObject);               // если прошло = объект уничтожить
		}
	}
}

using UnityEngine;

public class main_animation : MonoBehaviour {

	private Renderer rend; //рендер
    public float time_delitel; // Делитель вчремени
    Color NewColor = new Color32(255, 255, 255, 255); // Новый цвет, который подбирается 
    // Use this for initialization
    void Start () {
		rend = GetComponent<Renderer>(); // получаем компонент рендер

    }
	// Update is called once per frame
	void Update () {
        // Alpha runs from -1 to 1; one cycle lasts 2π × time_delitel seconds, about 6.3 s for 1.
        NewColor.a = Mathf.Sin(Time.time / time_delitel);// Изменяем параметр a в цвете, в зависимости от времни (sin)
        rend.material.color = NewColor;// записываем в рендер
	}
}

using UnityEngine;

/// <summary>
/// The race car: holds the player's coins, upgrade levels and pause state that Menu reads and
/// writes, and the race's points and kills.
/// </summary>
public class JCar : MonoBehaviour
{
	public static int credits;
	public static bool is_pause;
	public static bool isShowAchive;
	public static int current_tutorial_step;
	public static int engine_lvl;
	public static int wheels_lvl;
	public static int fuel_lvl;
	public static int saw_lvl;
	public static int nitro_lvl;
	public static int gun_lvl;
	public static GameObject tutorial_text;
	public static Menu menu;

	public int scores;
	public int kills;

	void Awake()
	{
		menu = Menu.instance;
	}

	/// <summary>
	/// Shows a floating hint at the car. The hint prefab's objDestructor (layer 21) follows the car
	/// and rises after 7 seconds before it goes.
	/// </summary>
	public void DisplayHints(int kind, string text)
	{
		GameObject hint = (GameObject)Instantiate(menu.prefab_hints[kind], transform.position, Quaternion.identity);
		hint.GetComponent<TextMesh>().text = text;
	}

	public void ZombieKill()
	{
		kills++;
	}
}

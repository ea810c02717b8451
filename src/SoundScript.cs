/*
 * Builds the game's sound bank at Start: one AudioSource per Inspector clip is added to this
 * object, configured and published through static fields so any code can play a sound without a
 * reference. The object survives scene loads. Effects play once, music loops, and only menu music
 * is started here, when Menu.isMusic is set. The static fields stay null until Start has run, and
 * each Start of another instance replaces them with that instance's sources.
 */
using UnityEngine;


/// <summary>
/// Guarantees one AudioSource exists; Start adds its own sources beside it rather than using that
/// one.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SoundScript : MonoBehaviour {
	
	/// <summary>
	/// Shared handles filled by Start and read by other scripts to play sounds.
	/// </summary>
	public static AudioSource udar = null;
	/// <summary>
	/// Fixed at five slots, filled in order from ZombieRoar1Clip to ZombieRoar5Clip.
	/// </summary>
	public static AudioSource[] ZombieRoar = new AudioSource[5];
	public static AudioSource BuyClick = null;
	public static AudioSource Expl = null;
	public static AudioSource Box = null;
	public static AudioSource Beep = null;
	public static AudioSource Door = null;
	public static AudioSource Gun = null;
	public static AudioSource Wheels = null;
	public static AudioSource Sign = null;
	public static AudioSource Crow = null;
	public static AudioSource CrushBus = null;
	public static AudioSource Finish = null;
	public static AudioSource Water = null;
	public static AudioSource WoodBridge = null;
	public static AudioSource WoodDoor = null;

	public static AudioSource MenuMusic = null;
	public static AudioSource RaceMusic = null;
	/// <summary>
	/// Clips assigned in the Inspector; each is copied into its matching source in Start.
	/// </summary>
	public AudioClip udarClip;
	public AudioClip ZombieRoar1Clip;
	public AudioClip ZombieRoar2Clip;
	public AudioClip ZombieRoar3Clip;
	public AudioClip ZombieRoar4Clip;
	public AudioClip ZombieRoar5Clip;
	public AudioClip BuyClickClip;
	public AudioClip ExplClip;
	public AudioClip BoxClip;
	public AudioClip BeepClip;
	public AudioClip DoorClip;
	public AudioClip GunClip;
	public AudioClip WheelsClip;
	public AudioClip SignClip;
	public AudioClip CrowClip;
	public AudioClip CrushBusClip;
	public AudioClip FinishClip;
	public AudioClip WaterClip;
	public AudioClip WoodBridgeClip;
	public AudioClip WoodDoorClip;
	public AudioClip MenuMusicClip;
	public AudioClip RaceMusicClip;
	
	// Use this for initialization
	void Start () {
		// Keeps the object, and with it every added source, alive across scene loads so the static
		// handles stay valid.
		DontDestroyOnLoad(gameObject);
		#region FX
		// Every effect is non-looping with playOnAwake off; only this one and Gun use volume 0.7,
		// the rest use 1.
		udar = gameObject.AddComponent<AudioSource>();
		udar.loop = false;
		udar.playOnAwake = false;
		udar.volume = 0.7f;
		udar.clip = udarClip;
		#endregion
		#region FX
		// Each roar slot gets its own source, so several roars can overlap.
		ZombieRoar[0] = gameObject.AddComponent<AudioSource>();
		ZombieRoar[0].loop = false;
		ZombieRoar[0].volume = 1f;
		ZombieRoar[0].playOnAwake = false;
		ZombieRoar[0].clip = ZombieRoar1Clip;
		ZombieRoar[1] = gameObject.AddComponent<AudioSource>();
		ZombieRoar[1].loop = false;
		ZombieRoar[1].volume = 1f;
		ZombieRoar[1].playOnAwake = false;
		ZombieRoar[1].clip = ZombieRoar2Clip;
		ZombieRoar[2] = gameObject.AddComponent<AudioSource>();
		ZombieRoar[2].loop = false;
		ZombieRoar[2].volume = 1f;
		ZombieRoar[2].playOnAwake = false;
		ZombieRoar[2].clip = ZombieRoar3Clip;
		ZombieRoar[3] = gameObject.AddComponent<AudioSource>();
		ZombieRoar[3].loop = false;
		ZombieRoar[3].volume = 1f;
		ZombieRoar[3].playOnAwake = false;
		ZombieRoar[3].clip = ZombieRoar4Clip;
		ZombieRoar[4] = gameObject.AddComponent<AudioSource>();
		ZombieRoar[4].loop = false;
		ZombieRoar[4].volume = 1f;
		ZombieRoar[4].playOnAwake = false;
		ZombieRoar[4].clip = ZombieRoar5Clip;
		BuyClick = gameObject.AddComponent<AudioSource>();
		BuyClick.loop = false;
		BuyClick.volume = 1f;
		BuyClick.playOnAwake = false;
		BuyClick.clip = BuyClickClip;
		Expl = gameObject.AddComponent<AudioSource>();
		Expl.loop = false;
		Expl.volume = 1f;
		Expl.playOnAwake = false;
		Expl.clip = ExplClip;
		Box = gameObject.AddComponent<AudioSource>();
		Box.loop = false;
		Box.volume = 1f;
		Box.playOnAwake = false;
		Box.clip = BoxClip;
		Beep = gameObject.AddComponent<AudioSource>();
		Beep.loop = false;
		Beep.volume = 1f;
		Beep.playOnAwake = false;
		Beep.clip = BeepClip;
		Door = gameObject.AddComponent<AudioSource>();
		Door.loop = false;
		Door.volume = 1f;
		Door.playOnAwake = false;
		Door.clip = DoorClip;
		Gun = gameObject.AddComponent<AudioSource>();
		Gun.loop = false;
		Gun.volume = 0.7f;
		Gun.playOnAwake = false;
		Gun.clip = GunClip;
		Wheels = gameObject.AddComponent<AudioSource>();
		Wheels.loop = false;
		Wheels.volume = 1f;
		Wheels.playOnAwake = false;
		Wheels.clip = WheelsClip;
		Sign = gameObject.AddComponent<AudioSource>();
		Sign.loop = false;
		Sign.volume = 1f;
		Sign.playOnAwake = false;
		Sign.clip = SignClip;
		Crow = gameObject.AddComponent<AudioSource>();
		Crow.loop = false;
		Crow.volume = 1f;
		Crow.playOnAwake = false;
		Crow.clip = CrowClip;
		CrushBus = gameObject.AddComponent<AudioSource>();
		CrushBus.loop = false;
		CrushBus.volume = 1f;
		CrushBus.playOnAwake = false;
		CrushBus.clip = CrushBusClip;
		Finish = gameObject.AddComponent<AudioSource>();
		Finish.loop = false;
		Finish.volume = 1f;
		Finish.playOnAwake = false;
		Finish.clip = FinishClip;
		Water = gameObject.AddComponent<AudioSource>();
		Water.loop = false;
		Water.volume = 1f;
		Water.playOnAwake = false;
		Water.clip = WaterClip;
		WoodBridge = gameObject.AddComponent<AudioSource>();
		WoodBridge.loop = false;
		WoodBridge.volume = 1f;
		WoodBridge.playOnAwake = false;
		WoodBridge.clip = WoodBridgeClip;
		WoodDoor = gameObject.AddComponent<AudioSource>();
		WoodDoor.loop = false;
		WoodDoor.volume = 1f;
		WoodDoor.playOnAwake = false;
		WoodDoor.clip = WoodDoorClip;
		#endregion 
		#region Music
		// Both music sources loop at volume 0.7.
		MenuMusic = gameObject.AddComponent<AudioSource>();
		MenuMusic.loop = true;
		MenuMusic.volume = 0.7f;
		MenuMusic.playOnAwake = false;
		MenuMusic.clip = MenuMusicClip;
		// RaceMusic is only configured here; starting it is left to other code.
		RaceMusic = gameObject.AddComponent<AudioSource>();
		RaceMusic.loop = true;
		RaceMusic.volume = 0.7f;
		RaceMusic.playOnAwake = false;
		RaceMusic.clip = RaceMusicClip;
		#endregion

		// Menu.isMusic must already hold its value when Start runs, since it is read only once
		// here.
		if (Menu.isMusic)
		{
			MenuMusic.Play();
		}
	}
}

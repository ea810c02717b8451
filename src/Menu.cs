/*
 * Drives the game's menus, garage shop, track selection, pause screen and audio switches as one
 * persistent MonoBehaviour, and keeps progress, credits and settings in PlayerPrefs. Update turns
 * a touch or mouse press-and-release on the same collider into PreClick. PreClick highlights the
 * renderer and starts the ClickButton coroutine, which blocks further clicks for 0.1 s of real
 * time and then dispatches on the clicked object's name. Panels are swapped through ToNextMenu,
 * which tracks the open panel in last_window, and UpgradeShop rebuilds the whole garage view from
 * per-car PlayerPrefs keys after every purchase or car change. Scene index 2 holds the garage and
 * menus and higher indices are races; OnLevelWasLoaded, StartRace, DayGarage and shared static
 * flags carry state across those loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Menu : MonoBehaviour
{
    /// <summary>
    /// Collider hit when the current touch began; a click fires only if the touch ends over this
    /// same collider, and it is cleared when the finger drags more than 25 pixels.
    /// </summary>
    private Collider last_collider;
    /// <summary>
    /// Mouse counterpart of last_collider: set on button-down and compared on button-up, so a click
    /// needs press and release over the same collider.
    /// </summary>
    private Collider last_collider_mouse;
    /// <summary>
    /// Renderer currently dimmed by mouse hover, with its colour before dimming kept in
    /// button_hover_color so CheckDisableButtonHovers can put it back.
    /// </summary>
    private Renderer button_hover_ren;
    private Color button_hover_color;
    /// <summary>
    /// Screen position where the current touch began; Vector2.zero doubles as "no tracked press",
    /// so the drag-cancel test ignores it after a reset.
    /// </summary>
    private Vector2 began_tap_pos;

    public string game_version;
    /// <summary>
    /// Panel most recently opened by ToNextMenu; the next ToNextMenu call deactivates it before
    /// showing the new one.
    /// </summary>
    public GameObject last_window;
    /// <summary>
    /// Credit cap copied from MaxCoins on each UpgradeShop call; JCar.credits is clamped to it
    /// there.
    /// </summary>
    public static int max_coins = 0;

    public enum Fade
    {
        In, Out
    }

    /// <summary>
    /// Time scale in force when Pause froze the game; PauseContinue reads it to decide whether to
    /// resume at 0 or 1.
    /// </summary>
    float last_timescale = 1.0f;
    /// <summary>
    /// Singleton reference set in Awake; a second Menu that finds it already set destroys itself.
    /// </summary>
    public static Menu instance = null;
    public static bool isTouch;
    public static bool is_iOS = true;
    public static bool isCheat = true;
    /// <summary>
    /// Sound and music flags are stored inverted in PlayerPrefs: 0 means on and 1 means off, so a
    /// missing key (GetInt returns 0) leaves both enabled on a new install.
    /// </summary>
    public static bool isSound = true;
    public static bool isMusic = true;
    public static bool isAdv = true;
    public static bool isLogs = false;
    public static bool is_site_lock = false;
    public static bool is_global_ban = false;




    public static bool isFreeRide = false;
    public static bool isOpenNewTrack = false;
    public static bool isThisTutorial = false;
    /// <summary>
    /// While true, Update ignores menu touches and clicks; it is set when a race scene loads and
    /// when play resumes, and cleared by Pause and OnLoadGarage.
    /// </summary>
    public static bool isBlockMenuTouch = false;
    public static int rating_scroll = 1; // max = 90 lines
    public static int current_car_id = 0;
    /// <summary>
    /// Build index of the scene StartRace loads; the track buttons set it to 3 to 7.
    /// </summary>
    public static int current_level_id = 3;


    public static bool isAlreadyLoaded = false;
    public static bool ifShowOptions = false;
    public static bool ifShowInfo = false;
    public static string cur_state = "menu";
    /// <summary>
    /// Suppresses the Escape handling in Update and makes Pause do nothing; the pause exit button
    /// clears it.
    /// </summary>
    public static bool blockEscape = false;
    public static int counter_rate_me = 0; 
    public static bool is_already_show_rate_me = false;

    public static float timer_adv = -360.0f;
    public static float timer_adv_interval = 8.0f;

    private RaycastHit hit;
    public LayerMask raycastLayers = 4096;
    public Camera cam_menu;

    /// <summary>
    /// 0 while the first main-menu screen is shown and 1 for any other panel; Escape uses it to
    /// choose between opening the exit dialog and stepping back.
    /// </summary>
    private int menu_level = 0;
    /// <summary>
    /// False while ClickButton is running its 0.1 s delay, so input in Update and Escape are
    /// ignored until the current click has been handled.
    /// </summary>
    public bool isNullClick = true;
    /// <summary>
    /// When set by DayGarage or the pause exit button, the next OnLoadGarage opens track selection
    /// instead of the upgrade shop, and then clears the flag.
    /// </summary>
    private bool isLoadSelectLevel = false;

    // achieves

    public Color ach_normal = new Color32(133, 133, 133, 255);
    public Color ach_complete = new Color32(133, 60, 60, 255);

    #region elements


    public GameObject achievements;
    public Transform achievements_left_center;
    public TextMesh[] achievements_text;
    public TextMesh[] stats_text;
    public TextMesh stats_rank;
    public int[] stats_rank_points;
    public Renderer[] achievements_mat;
    public int[] achievements_max_points;
    public bool[] achievements_status;


    public TextMesh rating_title;
    public GameObject rating_left;
    public GameObject rating_right;
    public int rating_max = 3; // from 0!!!!

    public int rating_current;
    public TextMesh rating_positon;
    public TextMesh rating_nickname;
    public TextMesh rating_scores;
    

    public GameObject complete;

    public GameObject rate_me;
    public GameObject adv_window;
    public GameObject adv_webgl_window;
    public GameObject pause;
    public GameObject upgrades;
    public GameObject gameplay_butons;
    private float dt;
    public GameObject main_menu;
    public GameObject main_menu_bg;
    public GameObject main_menu_loading;
    public GameObject credits_window;
    public GameObject rating_window;
    public GameObject reset_window;
    public GameObject exit_window;

    public GameObject tutorial_bg;

    public GameObject tutorial_garage;
    public Renderer tutorial_garage_item;
    /// <summary>
    /// Local position of the tutorial-highlighted button saved before it is moved 2 units along z;
    /// PreConfirm puts it back.
    /// </summary>
    private Vector3 tutorial_garage_item_pos;

    public GameObject confirm_window;
    public GameObject final_window;
    public GameObject donate_window;
    public GameObject donate_lines_android;
    public GameObject donate_lines_iOS;
    public int[] donate_table;
    public GameObject pre_donate_window;
    public Renderer donate_button;

    public GameObject select_car_skin;
    public GameObject select_track;
    public GameObject unblock_level;
    public GameObject select_languages;
    public GameObject buy_car_button;
    public GameObject buy_skin_button;
    public GameObject up_go;
    public GameObject up_paint_butt;


    public TextMesh level_complete_group;
    public TextMesh complete_points;
    public GameObject finish_zombies;
    public Transform complete_group_top;
    public Transform complete_group_bottom;
    public Transform pause_group_top;
    public Transform pause_group_bottom;
    public GameObject left_arrow;
    public GameObject right_arrow;

    public TextMesh distance;
    public TextMesh kills;
    public TextMesh total;

    // garage
    public GameObject button_to_garage;
    public TextMesh your_credits;
    public int[] engine_upgrade;
    public int[] wheels_upgrade;
    public int[] fuel_upgrade;
    public int[] saw_upgrade;
    public int[] nitro_upgrade;
    public int[] gun_upgrade;
    public TextMesh buy_engine;
    public TextMesh buy_wheels;
    public TextMesh buy_fuel;
    public TextMesh buy_saw;
    public TextMesh buy_nitro;
    public TextMesh buy_gun;
    public TextMesh up_car_name;
    public TextMesh up_car_cost;

    public Renderer mat_icon_nitro;
    public Renderer mat_icon_wheels;
    public Renderer mat_icon_gun;
    public Renderer mat_icon_otval;


    public Renderer renderer_nitro_button;
    public Renderer renderer_accel_button;
    public Renderer renderer_fire_button;
    public Renderer renderer_fuel_gauge;
    public Color renderer_color_white;
    public Color renderer_color_red;
    public Color renderer_color_grey;

    public Texture[] icons_nitro;
    public Texture[] icons_wheels;
    public Texture[] icons_gun;
    public Texture[] icons_otval;

    public GameObject[] skin_arrows = new GameObject[2];
    /// <summary>
    /// Fixed price of the alternate skin, shown on the buy-skin button and deducted in Confirm.
    /// </summary>
    private int skin_cost = 1200;

    public TextMesh shop_item_title;
    public TextMesh shop_item_cost;
    /// <summary>
    /// Button name of the item awaiting confirmation; set in PreConfirm and passed to Confirm when
    /// the confirm button is pressed.
    /// </summary>
    private string shop_last_item_title;

    public TextMesh[] select_tracks_money;

    public TextMesh select_mode;
    public TextMesh select_grand_total;

    public GameObject[] select_tracks_locks;
    public Texture[] select_tracks_stars;
    public Renderer[] select_tracks_stars_go;
    public Renderer complete_stars;
    public Renderer complete_stars_tutorial;

    /// <summary>
    /// Score thresholds per track (row = scene index, columns = low, middle, high), filled in
    /// AddStarsPoints and read by SetStars and DonateOpenAll.
    /// </summary>
    public int[,] tracks_points = new int[8, 3];
    public GameObject[] prefab_hints = new GameObject[3];

    public int[] cars_price;
    /// <summary>
    /// Per-car price multiplier applied to every upgrade cost, with the result truncated to int.
    /// </summary>
    public float[] mnozh_shop;
    public Renderer[] bar_nitro;
    public Renderer[] bar_fuel;
    public Renderer[] bar_gun;
    public Renderer[] bar_engine;
    public Renderer[] bar_wheels;
    public Renderer bar_saw;
    public Material bar_a;
    public Material bar_na;

    public string[] car_names;
    public GameObject[] prefab_cars;

    public GameObject projector;

    public static GameObject instance_car;
    public static GameObject instance_track;

    public GameObject prefab_garage;
    public static GameObject instance_garage;

    public int[] gun_ammos;
    public GameObject prefab_blood;
    public GameObject prefab_hints_tutorial;

    public GameObject prefabs_zombie_parts1;
    public GameObject prefabs_zombie_parts2;
    public GameObject prefabs_zombie_parts3;
    public GameObject prefabs_expl;

    public GameObject prefabs_box;

    public Transform dist_car;
    public Transform dist_progress;
    public Transform arrow_1;
    public Transform arrow_2;

    public TextMesh speed_text;

    public Collider butt_accel;
    public Collider butt_fire;
    public Collider butt_pause;
    public Collider butt_nitro;


    public Renderer lamp;



    public GameObject instance_projector;

    public Color color_normal;
    public Color color_light;
    private Color color_last;
    /// <summary>
    /// Renderer lit by PreClick and its earlier colour in color_last; ClickButton restores it after
    /// the 0.1 s delay.
    /// </summary>
    private Renderer last_gui;

    public GameObject fire_armor_image;
    public TextMesh gui_ammo;

    public GameObject info_group;
    public GameObject options_group;
    public GameObject disable_sound;
    public GameObject disable_music;
    public TextMesh p_text_sound;
    public TextMesh p_text_music;


    /// <summary>
    /// True while a FadeAudio coroutine runs; Pause then leaves race music alone and PauseContinue
    /// does not start a second fade.
    /// </summary>
    public bool isFade = false;

    /// <summary>
    /// Length in seconds passed to FadeAudio when race music fades in.
    /// </summary>
    float fadeTime = 5.0f;
    float fackTime = 5.0f;

    public GameObject birds_prefab;
    public GameObject sounds;


    public TextMesh tr_final_text;
    public TextMesh tr_unblock_level;
    public TextMesh tr_pre_donate;
    public TextMesh tr_tutorial_garage;
    public TextMesh tr_tutorial_garage_2;
    /// <summary>
    /// While true, Escape during a race does not toggle the pause menu; StartRace and GoToText
    /// clear it.
    /// </summary>
    bool isLockScreen = false;
    public GameObject go_to_next; // для текста go_to
    public GameObject bg_to_next;
    public TextMesh timer_loading;
    public TextMesh timer_loading1;


    public TextMesh menu_loading;

    public GameObject lock_button;
    public GameObject window_lock_car;
    public GameObject ok_lock_car;
    public TextMesh title_lock_car;
    public GameObject harv_hint_module;
    public Translate translate_script;
    /// <summary>
    /// Set once the credits panel is opened; together with click_count_music it enables the
    /// fifth-press bonus in the main_music case.
    /// </summary>
    private bool is_open_about;
    private int click_count_music;
    public Transform go_to_google_play;
    public Transform go_to_appstore;
    public TextMesh zd2_promo_mobile_text;
    public GameObject zd2_promo_close_button;
    public GameObject adv_block_standart;
    public GameObject adv_block_partner;
    public GameObject[] addicting_games_gameobjects;

    #endregion

    /// <summary>
    /// Last screen size seen by Update; a mismatch triggers camera rescaling and ScreenPoser
    /// repositioning. The starting values only matter for the very first comparison.
    /// </summary>
    private int last_screen_height = 480;
    private int last_screen_width = 800;

    /// <summary>
    /// Shared registry of ScreenPoser components, repositioned by ChangePosers after every
    /// resolution change.
    /// </summary>
    public static List<ScreenPoser> screen_posers_list = new List<ScreenPoser>();

    #region singletone

    /// <summary>
    /// Singleton setup: the first Menu survives scene loads through DontDestroyOnLoad, and any
    /// later copy created by reloading a scene destroys itself before it touches shared state.
    /// </summary>
    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        cur_state = "menu";
        // Each object listed in addicting_games_gameobjects is destroyed at startup.
        for (int i = 0; i < addicting_games_gameobjects.Length; i++)
        {
            if (addicting_games_gameobjects != null)
            {
                Destroy(addicting_games_gameobjects[i].gameObject);
            }
        }
    }
    #endregion

    #region RaceController

    /// <summary>
    /// Hides the results and gameplay buttons, then reloads the current race scene through the
    /// StartRace coroutine.
    /// </summary>
    void RestartRace()
    {
        // make delay on restart
        complete.SetActive(false);
        gameplay_butons.SetActive(false);
        StartCoroutine("StartRace");
    }

    #endregion

    #region standart callbacks

    /// <summary>
    /// Start applies the camera scale, reads saved settings and credits, seeds default car
    /// ownership, and builds the main menu, free-ride mode text and star thresholds.
    /// </summary>
    void Start()
    {
        cam_menu = GetComponent<Camera>();
        menu_loading.text = DoTranslate("LOADING");
        useGUILayout = false;
        // Keeps the device screen awake, which matters during races that are driven by touch.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Input.multiTouchEnabled = true;


            // Run once here because Update only rescales after the size differs from the cached
            // 800x480.
            ChangeScreenScale();

        last_window = main_menu;

        counter_rate_me = PlayerPrefs.GetInt("rate_me", 0);

        // Inverted storage: a saved 0 turns sound on and any other value turns it off.
        if (PlayerPrefs.GetInt("isSound") == 0)
        {
            isSound = true;
        }
        else
        {
            isSound = false;
        }
        if (PlayerPrefs.GetInt("isMusic") == 0)
        {
            isMusic = true;
        }
        else
        {
            isMusic = false;
        }
        Instantiate(sounds);

        // The name matches no case in ClickButton, so this call only runs the 0.1 s click lock and
        // restores the highlighted button state.
        StartCoroutine(ClickButton("shit lags!"));
        JCar.credits = PlayerPrefs.GetInt("Coins");
        print("credits: " + JCar.credits);
        
        // ADD TO BUY CAR_0
        if (!PlayerPrefs.HasKey("Car0.Bought"))
        {
            // Car 0 is owned from the start, so the first car can be driven without buying it.
            PlayerPrefs.SetInt("Car0.Bought", 1);
        }
        // ADD SAW FOR CAR_5
        PlayerPrefs.SetInt("Car" + 4 + ".Saw", 1);

        
        
        
        
        UpdateMainButtons();
        CheckFreeRide();

        // Must run before any star display, since SetStars and DonateOpenAll read tracks_points.
        AddStarsPoints();
       
    }
    #endregion

    /// <summary>
    /// Pressing F in Update calls this; it flips the fullscreen flag and, when the flag reads false
    /// afterwards, requests the desktop's current resolution in full screen.
    /// </summary>
    void FullScreen()
    {
        Screen.fullScreen = !Screen.fullScreen;
        if (Screen.fullScreen == false)
        {
            Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
        }
    }

    /// <summary>
    /// Calls updatePosition on every registered ScreenPoser, skipping entries whose objects were
    /// destroyed, then records the screen size so Update sees no change on the next frame.
    /// </summary>
    void ChangePosers()
    {
        foreach (ScreenPoser item in screen_posers_list)
        {
            if (item != null && item.gameObject != null)
                item.updatePosition();
        }
        last_screen_height = Screen.height;
        last_screen_width = Screen.width;
    }

    /// <summary>
    /// Picks the orthographic size from the aspect ratio: 800x600 gives 1.33, below 1.4, so the
    /// camera shows more at size 6; 1920x1080 gives 1.78 and uses 5.
    /// </summary>
    void ChangeScreenScale()
    {
        if (((float)Screen.width / Screen.height) < 1.4f)
        {
            cam_menu.orthographicSize = 6.0f;
        }
        else
        {
            cam_menu.orthographicSize = 5.0f;
        }
    }
    
    /// <summary>
    /// Unity calls this after each scene load. Index 2 is the garage and menu scene, so the shop is
    /// rebuilt and menu music is swapped in; any higher index is a race, so menu input is locked,
    /// gameplay buttons appear and the selected car prefab is spawned.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        if (level == 2)
        {
            OnLoadGarage();
            if (isMusic && !SoundScript.MenuMusic.isPlaying)
            {
                SoundScript.MenuMusic.Play();
            }
            if (SoundScript.RaceMusic.isPlaying)
            {
                SoundScript.RaceMusic.Pause();
            }
            
        }
        else if (level > 2)
        {
            isBlockMenuTouch = true;
            main_menu_bg.SetActive(false);
            main_menu_loading.SetActive(false);
            gameplay_butons.SetActive(true);
            // The race car comes from prefab_cars indexed by current_car_id, which the track
            // buttons or the garage car arrows set beforehand.
            instance_car = (GameObject)Instantiate(prefab_cars[current_car_id]);

            if (isMusic)
            {
                SoundScript.MenuMusic.Stop();
                // Race music starts at zero volume and rises to 0.7 over fadeTime seconds.
                StartCoroutine(FadeAudio(SoundScript.RaceMusic, fadeTime, Menu.Fade.In));
            }
        }
    }

    #region sound and music

    /// <summary>
    /// Plays a clip only when sound is enabled; a null source is skipped.
    /// </summary>
    public static void PlaySound(AudioSource _audio)
    {
        if (isSound && _audio != null)
        {
            _audio.Play();
        }
    }

    /// <summary>
    /// Shows the main menu at level 0 and syncs the options and info groups and the mute markers
    /// with the static flags.
    /// </summary>
    void UpdateMainButtons()
    {
        main_menu.SetActive(true);

        menu_level = 0;
        if (ifShowOptions)
        {
            options_group.SetActive(true);
        }
        else
        {
            options_group.SetActive(false);
        }
        
        if (ifShowInfo)
        {
            info_group.SetActive(true);
        }
        else
        {
            info_group.SetActive(false);
        }

        if (isSound == false)
        {
            disable_sound.SetActive(true);
        }
        else
        {
            disable_sound.SetActive(false);
        }

        if (isMusic == false)
        {
            disable_music.SetActive(true);
        }
        else
        {
            disable_music.SetActive(false);
        }

        
        // Repeats the hiding done above, so the two groups end inactive whenever their flags are
        // false.
        if (!ifShowOptions) options_group.SetActive(false);
        if (!ifShowInfo) info_group.SetActive(false);


    }

    /// <summary>
    /// Flips the sound flag and saves it inverted (0 = on). Callers refresh the visible buttons
    /// themselves.
    /// </summary>
    void ChangeSound()
    {
        isSound = !isSound;
        if (isSound == true )
        {
            PlayerPrefs.SetInt("isSound", 0);
        }
        else
        {
            PlayerPrefs.SetInt("isSound", 1);
        }

    }

    /// <summary>
    /// Same inverted save as ChangeSound, for music.
    /// </summary>
    void ChangeMusic()
    {
        isMusic = !isMusic;
        if (isMusic)
        {
            PlayerPrefs.SetInt("isMusic", 0);
        }
        else
        {
            PlayerPrefs.SetInt("isMusic", 1);
        }
    }
    #endregion



    /// <summary>
    /// Sets the three ascending score thresholds per track used for star ratings; rows 0 and 1 stay
    /// zero and row 2 uses a token 10 for every star.
    /// </summary>
    void AddStarsPoints()
    {
        tracks_points[2, 0] = 10;
        tracks_points[2, 1] = 10;
        tracks_points[2, 2] = 10;

        tracks_points[3, 0] = 1600;
        tracks_points[3, 1] = 1800;
        tracks_points[3, 2] = 2000;

        tracks_points[4, 0] = 3400;
        tracks_points[4, 1] = 3600;
        tracks_points[4, 2] = 3800;

        tracks_points[5, 0] = 2700;
        tracks_points[5, 1] = 2900;
        tracks_points[5, 2] = 3100;

        tracks_points[6, 0] = 2300;
        tracks_points[6, 1] = 2500;
        tracks_points[6, 2] = 2700;

        tracks_points[7, 0] = 3500;
        tracks_points[7, 1] = 4500;
        tracks_points[7, 2] = 5500;
    }

    #region  select track

    /// <summary>
    /// Free ride is on only when all of Level3 to Level7 hold a nonzero score, and the mode label
    /// on the track screen follows that.
    /// </summary>
    public void CheckFreeRide()
    {
        if (PlayerPrefs.GetInt("Level3") != 0 &&
            PlayerPrefs.GetInt("Level4") != 0 &&
            PlayerPrefs.GetInt("Level5") != 0 &&
            PlayerPrefs.GetInt("Level6") != 0 &&
            PlayerPrefs.GetInt("Level7") != 0)
        {
            isFreeRide = true;
            select_mode.text = DoTranslate("MODE_FREERIDE");
        }
        else
        {
            isFreeRide = false;
            select_mode.text = DoTranslate("MODE_STORY");
        }
    }

    #endregion

    #region text wrapper
    /// <summary>
    /// Word-wraps text into a TextMesh by appending one word at a time and measuring the rendered
    /// width. When a word pushes bounds.size.x past max_size, the text before it is trimmed and
    /// that word starts a new line, so a single word wider than the limit still gets a line of its
    /// own. isTut also shows the tutorial backdrop.
    /// </summary>
    public void SetText(TextMesh textMesh, string text, int max_size, bool isTut)
    {
        string last_text = string.Empty;
        textMesh.text = string.Empty;

        Renderer rend = textMesh.GetComponent<Renderer>();

        string[] words = text.Split(new char[] { ' ' });
        for (int i = 0; i < words.Length; i++)
        {
            textMesh.text += (words[i] + ' ');
            if (rend.bounds.size.x > max_size)
            {
                textMesh.text = last_text.TrimEnd() + System.Environment.NewLine + words[i] + ' ';
            }
            last_text = textMesh.text;
        }
        if (isTut)
        {
            tutorial_bg.SetActive(true);
        }
    }
    #endregion

    /// <summary>
    /// Looks the key up in the loaded Translate table; a missing key yields the literal "error"
    /// instead of throwing.
    /// </summary>
    public string DoTranslate(string _key)
    {
        if (Translate.words.ContainsKey(_key))
        {
            return Translate.words[_key];
        }
        else
        {
            return "error";
        }
    }

    /// <summary>
    /// Same lookup, turning every ^ in the translation into a newline so one entry can hold several
    /// lines.
    /// </summary>
    public string DoTranslateWrap(string _key)
    {
        if (Translate.words.ContainsKey(_key))
        {
            return Translate.words[_key].Replace("^", "\n");
        }
        else
        {
            return "error";
        }
    }

    /// <summary>
    /// Fills the [x] placeholder with the achievement's target count; for example "Kill [x]" with a
    /// target of 100 gives "Kill 100".
    /// </summary>
    public string DoTranslateAchievs(string _key, int ach_id)
    {
        if (Translate.words.ContainsKey(_key))
        {
            return Translate.words[_key].Replace("[x]", achievements_max_points[ach_id].ToString());
        }
        else
        {
            return "error";
        }
    }

    /// <summary>
    /// Fills [x] with the credit amount of the given donate_table entry.
    /// </summary>
    public string DoTranslateDonate(string _key, int don_id)
    {
        if (Translate.words.ContainsKey(_key))
        {
            return Translate.words[_key].Replace("[x]", donate_table[don_id].ToString());
        }
        else
        {
            return "error";
        }
    }

    #region stars

    /// <summary>
    /// Chooses the star texture from the score against that track's thresholds: 0 points gives
    /// texture 0 and any nonzero score gives at least 1. For track 3 (1600/1800/2000), 1900 beats
    /// the middle value but not the top, so it gets texture 2, while 2100 gets 3. The lowest
    /// threshold is never compared.
    /// </summary>
    public void SetStars(int _points, int lvl_id, Renderer ren)
    {
        if (_points == 0)
        {
            ren.material.mainTexture = select_tracks_stars[0];
        }
        else if (_points > tracks_points[lvl_id, 2])
        {
            ren.material.mainTexture = select_tracks_stars[3];
        }
        else if (_points > tracks_points[lvl_id, 1])
        {
            ren.material.mainTexture = select_tracks_stars[2];
        }
        else
        {
            ren.material.mainTexture = select_tracks_stars[1];
        }
    }
    #endregion

    /// <summary>
    /// Rebuilds the track-select screen from saved scores. Track 2 gets stars but is left out of
    /// the money labels and the grand total, and each track with a zero score locks the one after
    /// it, up to track 7.
    /// </summary>
    void RefreshSelectTrack()
    {
        int grand_total = 0;
        for (int i = 2; i < select_tracks_money.Length; i++)
        {
            int temp_points = PlayerPrefs.GetInt("Level" + i);
            if (i != 2)
            {
                select_tracks_money[i].text = string.Empty + temp_points;
                grand_total += temp_points;
            }
            SetStars(temp_points, i, select_tracks_stars_go[i]);

            //HARVESTER LOCK!!!!!!!!!!!!!!
            select_tracks_locks[3].SetActive(false);

            if (i < 7) // Field - last
            {
                if (temp_points == 0)
                {
                    select_tracks_locks[i + 1].SetActive(true);
                }
                else
                {
                    select_tracks_locks[i + 1].SetActive(false);
                }
            }
        }
        select_grand_total.text = DoTranslate("GRAND_TOTAL") + ": " +  grand_total;

        // In free ride the locks on tracks 3 to 5 are removed regardless of scores.
        if (isFreeRide)
        {
            select_tracks_locks[3].SetActive(false);
            select_tracks_locks[4].SetActive(false);
            select_tracks_locks[5].SetActive(false);
        }
    }

    /// <summary>
    /// Sets the pause menu's sound and music labels from the current flags.
    /// </summary>
    public void UpdateAudioButtons()
    {
        if (isSound)
        {
            p_text_sound.text = DoTranslate("SOUND_ON");
        }
        else
        {
            p_text_sound.text = DoTranslate("SOUND_OFF");
        }

        if (isMusic)
        {
            p_text_music.text = DoTranslate("MUSIC_ON");
        }
        else
        {
            p_text_music.text = DoTranslate("MUSIC_OFF");
        }

    }

    /// <summary>
    /// Returns the rank for the first entry in stats_rank_points that the ach_1 counter reaches;
    /// index 0 maps to RANK_5, index 1 to RANK_4, and so on, so the order of the array decides
    /// which rank wins. If no threshold is reached the rank text is empty.
    /// </summary>
    public string GetRank()
    {
        for (int i = 0; i < stats_rank_points.Length; i++)
        {
            if (PlayerPrefs.GetInt("ach_1") >= stats_rank_points[i])
            {
                return DoTranslate("RANK_" + (5 - i));
            }
        }

        return string.Empty;
    }

    #region achievements

    /// <summary>
    /// Walks achievements from index 1, so slot 0 of each parallel array is never touched. A
    /// counter at or above its target is shown as target/target with the complete colour, and lower
    /// counts show progress, so 130 against a target of 100 reads 100/100.
    /// </summary>
    public void UpdateAchievements()
    {
        for (int i = 1; i < achievements_max_points.Length; i++)
        {
            int temp_points = PlayerPrefs.GetInt("ach_" + i);
            if (i == 1) stats_rank.text = GetRank();
            stats_text[i].text = temp_points.ToString();

            if (temp_points >= achievements_max_points[i])
            {
                achievements_text[i].text = achievements_max_points[i] + "/" + achievements_max_points[i];
                achievements_mat[i].material.color = ach_complete;
                achievements_status[i] = true;
            }
            else
            {
                achievements_text[i].text = temp_points + "/" + achievements_max_points[i];
                achievements_mat[i].material.color = ach_normal;
                achievements_status[i] = false;
            }
        }
    }
    #endregion

    #region rating

    /// <summary>
    /// Updates the rating title for the current page and hides the left arrow on page 0 and the
    /// right arrow on rating_max.
    /// </summary>
    public void UpdateRating()
    {
        rating_scroll = Mathf.Clamp(rating_scroll, 1, 90);
        rating_title.text = DoTranslate("RATING_" + rating_current);
        if (rating_current == 0)
        {
            rating_left.SetActive(false);
        }
        else
        {
            rating_left.SetActive(true);
        }

        if (rating_current == rating_max)
        {
            rating_right.SetActive(false);
        }
        else
        {
            rating_right.SetActive(true);
        }
    }
    #endregion

    #region TOUCH_ZONE
    /// <summary>
    /// Each frame: menu input (touch or mouse), the F fullscreen key, resize detection, the
    /// store-badge pulse and Escape navigation.
    /// </summary>
    void Update()
    {

        #region TOUCH_BRANCH
        if (!isBlockMenuTouch)
        {
            if (isTouch)
            {
                if (isNullClick && Input.touchCount > 0)
                {
                    // Only the first touch is considered; extra fingers cannot trigger buttons.
                    Touch touch = Input.GetTouch(0);
                    if (touch.phase == TouchPhase.Moved)
                    {
                        // Dragging more than 25 pixels from the press point cancels the pending
                        // tap, so scrolling over a button does not click it.
                        if (last_collider != null && began_tap_pos != Vector2.zero && Vector2.Distance(began_tap_pos, touch.position) > 25f)
                        {
                            last_collider = null;
                            began_tap_pos = Vector2.zero;
                        }
                        // A moving touch ends Update for this frame, so the resize check and
                        // Escape handling below also wait for a later frame.
                        return;
                    }
                    if (isNullClick &&  Physics.Raycast(cam_menu.ScreenPointToRay(touch.position), out hit, 40.0f, raycastLayers))
                    {
                        if (touch.phase == TouchPhase.Began)
                        {
                            last_collider = hit.collider;
                            began_tap_pos = touch.position;
                        }
                        else if (touch.phase == TouchPhase.Ended && last_collider == hit.collider)
                        {
                            last_collider = null;
                            PreClick(hit.collider.gameObject);
                        }
                    }
                }
            }



            else if (isNullClick)
            {
                // TEST_PC
                if (last_collider == null && Physics.Raycast(cam_menu.ScreenPointToRay(Input.mousePosition), out hit, 40.0f, raycastLayers))
                {
                    // Objects on layer 24 are excluded from hover and click, and hovering one
                    // clears any current hover dimming.
                    if (hit.collider.gameObject.layer != 24)
                    {
                        Renderer ren = hit.collider.gameObject.GetComponent<Renderer>();

                        if (ren != null)
                        {
                            // On entering a new button, the previous one is restored first, then
                            // the new one's colour is saved and drawn at 0.75 alpha.
                            if (button_hover_ren != ren)
                            {
                                CheckDisableButtonHovers();
                                Color temp_color = ren.material.color;
                                button_hover_color = temp_color;
                                ren.material.color = new Color(temp_color.r, temp_color.g, temp_color.b, 0.75f);
                                button_hover_ren = ren;
                            }
                        }


                        if (Input.GetMouseButtonDown(0))
                        {
                            last_collider_mouse = hit.collider;
                        }
                        else if (Input.GetMouseButtonUp(0) && last_collider_mouse == hit.collider)
                        {
                            last_collider_mouse = null;
                            PreClick(hit.collider.gameObject);
                        }
                    }
                    else
                    {
                        CheckDisableButtonHovers();
                    }
                }
                else
                {
                    CheckDisableButtonHovers();
                }
            }
        }
        #endregion


        if (Input.GetKeyDown(KeyCode.F))
        {
            FullScreen();
        }

        if (last_screen_width != Screen.width || last_screen_height != Screen.height)
        {
            last_screen_height = Screen.height;
            last_screen_width = Screen.width;
            ChangeScreenScale();
            ChangePosers();
        }

        // Pulses the two store badges between their base scale and 3% larger; PingPong over real
        // time moves from 0 to 1 and back every 2 s, so at t = 0.5 s the x scale is 7.105. Real
        // time keeps the pulse going while the game is paused.
        Vector3 start_scale = new Vector3(7.0f, 3.5f, 1.0f);
        Vector3 end_scale = start_scale * 1.03f;
        Vector3 temp_scale = Vector3.Lerp(start_scale, end_scale, Mathf.PingPong(Time.realtimeSinceStartup, 1.0f));
        go_to_google_play.localScale = go_to_appstore.localScale = temp_scale;


        //=================IF==ESCAPE=====================
        if (Input.GetKeyDown(KeyCode.Escape) && isNullClick && !JCar.isShowAchive && !blockEscape)
        {
            // In a race scene, Escape toggles the pause menu, or goes back to the garage once the
            // results screen and its garage button are visible.
            if (Application.loadedLevel > 2) // GAME
            {
                if (!isLockScreen && !complete.activeSelf)
                {
                    if (!JCar.is_pause)
                    {
                        Pause();
                    }
                    else
                    {
                        PauseContinue();
                    }
                }
                else if (complete.activeSelf && button_to_garage.activeSelf)
                {
                    DayGarage();
                }
            }
            else
            {
                // On the first menu screen Escape asks to exit; on deeper panels it steps back.
                if (main_menu.activeSelf && menu_level == 0)  // FIRST MENU                  
                {
                    // EXIT GAME
                    ToNextMenu(exit_window);
                }
                else
                {
                    // 2ND MENU              

                    if (menu_level != 0 && Application.loadedLevel < 3 && !tutorial_garage.activeSelf)
                    {
                        // With no shop, unlock or ad panel open, the player goes back to the main
                        // menu.
                        if (!upgrades.activeSelf && !unblock_level.activeSelf && !adv_window.activeSelf && !adv_webgl_window.activeSelf)
                        {
                            ToNextMenu(main_menu);
                        }
                        else if (donate_window.activeSelf || confirm_window.activeSelf || select_car_skin.activeSelf || pre_donate_window.activeSelf || rate_me.activeSelf)
                        {
                            upgrades.SetActive(true);
                            donate_window.SetActive(false);
                            pre_donate_window.SetActive(false);
                            confirm_window.SetActive(false);
                            select_car_skin.SetActive(false);

                            rate_me.SetActive(false);

                            UpgradeShop();

                        }
                        else if (adv_window.activeSelf)
                        {
                            adv_window.SetActive(false);
                        }
                        else if (adv_webgl_window.activeSelf)
                        {
                            // The promo window can only be dismissed once its close button has
                            // been shown.
                            if(zd2_promo_close_button.activeSelf)
                                adv_webgl_window.SetActive(false);
                        }
                        else
                        {
                            // Reached when the upgrade panel is open with no dialog on top, so
                            // Escape goes back to track selection.
                            ToNextMenu(select_track);
                        }


                    }

                }
            }
        }
    }

    /// <summary>
    /// Restores the hovered button's saved colour and forgets it. The tutorial button is skipped
    /// while the tutorial is open because LateUpdate sets its colour every frame.
    /// </summary>
    void CheckDisableButtonHovers()
    {
        if (button_hover_ren != null)
        {
            if (button_hover_ren == tutorial_garage_item && tutorial_garage.activeSelf)
            {
                // not do anything
            }
            else
            {
                button_hover_ren.material.color = button_hover_color;
            }
            button_hover_ren = null;
        }

    }

    /// <summary>
    /// Freezes a running race and opens the pause panel, unless the next-screen overlay, results,
    /// final window or an achievement popup is up. Time scale goes to 0 with the previous value
    /// saved, the global listener is muted, race music and car engine are paused, and menu input is
    /// unblocked so pause buttons work.
    /// </summary>
    public void Pause()
    {
        if (!blockEscape && !bg_to_next.activeInHierarchy)
        {
            if (!JCar.is_pause && !complete.activeSelf && !final_window.activeSelf)
            {
                if (Application.loadedLevel > 2) // GAME
                {
                    if (!JCar.isShowAchive)
                    {
                        JCar.is_pause = true;

                        if (pause != null)
                        {
                            if (JCar.is_pause)
                            {
                                isBlockMenuTouch = false;
                                last_timescale = Time.timeScale;
                                Time.fixedDeltaTime = 0.03f;
                                Time.timeScale = 0f;
                                AudioListener.volume = 0.0f;


                                if (SoundScript.RaceMusic.isPlaying && !isFade)
                                {
                                    // A running fade is left alone, since its volume is driven by
                                    // FadeAudio.
                                    SoundScript.RaceMusic.Pause();
                                }
                                if (isSound)
                                {
                                    if (instance_car != null && instance_car.GetComponent<AudioSource>().isPlaying)
                                    {
                                        instance_car.GetComponent<AudioSource>().Pause();
                                    }
                                }

                                UpdateAudioButtons();
                                
                                pause.SetActive(true);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Leaves the pause menu, restores volume and time, and resumes car and music audio. If the
    /// game was frozen before pausing (for example a time scale of 0.5 or 0 saved) it stays frozen
    /// at 0, unless tutorial step 5 is active, in which case it runs at 1.
    /// </summary>
    public void PauseContinue()
    {
        JCar.is_pause = false;
        isBlockMenuTouch = true;
        pause.SetActive(false);
        AudioListener.volume = 1.0f;


        if (last_timescale < 1f && JCar.current_tutorial_step != 5)
        {
            Time.timeScale = 0.0f;
        }
        else
        {
            Time.timeScale = 1f;
        }

        if (!isSound)
        {
            // instance_car must exist here; it is spawned when a race scene loads.
            instance_car.GetComponent<AudioSource>().Pause();
        }
        else if (!instance_car.GetComponent<AudioSource>().isPlaying)
        {
            instance_car.GetComponent<AudioSource>().Play();
        }

        if (isMusic)
        {
            // Music resumes by fading in from zero, unless a fade is already running.
            if (!SoundScript.RaceMusic.isPlaying && !isFade)
            {
                StartCoroutine(FadeAudio(SoundScript.RaceMusic, fadeTime, Menu.Fade.In));
            }
        }
        else
        {
            SoundScript.RaceMusic.Pause();
        }
    }

    #region RaceController

    /// <summary>
    /// Prepares and starts loading the race scene: shop panels close, the loading screen is shown
    /// and time runs again.
    /// </summary>
    IEnumerator StartRace()
    {
        upgrades.SetActive(false);
        confirm_window.SetActive(false);
        cur_state = "game";
        main_menu_bg.SetActive(true);
        main_menu_loading.SetActive(true);
        bg_to_next.SetActive(false);
        timer_loading.text = string.Empty;
        timer_loading1.text = string.Empty;

        Time.timeScale = 1.0f;
        isLockScreen = false;
        // The garage car is removed; OnLevelWasLoaded creates a fresh car for the race.
        Destroy(instance_car);
        
        // Yields so the scene load happens on a later frame, after the loading panels activated
        // above are in place.
        yield return new WaitForSeconds(0.0f);
        Application.LoadLevel(current_level_id);
    }

    #endregion
    #endregion


    //FIRST LOAD MENU, AND THEN LOAD GARAGE
    void OpenGarage()
    {
        // If the garage scene is already loaded, OnLevelWasLoaded will not fire again, so the shop
        // is opened directly.
        if (Application.loadedLevel != 2)
        {
            Application.LoadLevel(2);
        }
        else
        {
            OnLoadGarage();
        }        
    }

    #region garage

    /// <summary>
    /// Entry point after scene 2 is ready: clears the tutorial flag, restores normal time and
    /// volume, and then either shows the upgrade shop or, when isLoadSelectLevel is set, goes to
    /// track selection and clears that flag.
    /// </summary>
    void OnLoadGarage()
    {
        if (isThisTutorial)
        {
            isThisTutorial = false;
        }
        isBlockMenuTouch = false;
        Time.timeScale = 1.0f;
        AudioListener.volume = 1.0f;
        main_menu_loading.SetActive(false);
        if (!isLoadSelectLevel)
        {
            gameplay_butons.SetActive(false);
            main_menu.SetActive(false);
            main_menu_bg.SetActive(false);
            select_track.SetActive(false);
            upgrades.SetActive(true);
            UpgradeShop();
        }
        else
        {
            isLoadSelectLevel = false;
            ToNextMenu(select_track);
        }

    }

    /// <summary>
    /// Fixed credit ceiling used by UpgradeShop's clamp and StartDonate's overflow count.
    /// </summary>
    public int MaxCoins()
    {
        return 999999;
    }

    #region Shop
    /// <summary>
    /// Rebuilds the garage for current_car_id. It clamps and saves credits, sets car-browse arrows
    /// and buy, skin, lock and race buttons from ownership keys, loads upgrade levels into JCar,
    /// lights level bars, prices the next upgrades, swaps icons, and respawns the display car and
    /// projector. Every shop action ends here, so its PlayerPrefs.Save also persists purchases.
    /// </summary>
    void UpgradeShop()
    {
        max_coins = MaxCoins();


        if (JCar.credits > max_coins)
        {
            JCar.credits = max_coins;
        }

        PlayerPrefs.SetInt("Coins", JCar.credits);
        your_credits.text = string.Empty + JCar.credits;
        up_car_name.text = car_names[current_car_id];
        up_car_cost.text = string.Empty;

        if (current_car_id == 0)
        {
            left_arrow.SetActive(false);
        }
        else
        {
            left_arrow.SetActive(true);
        }

        if (current_car_id == prefab_cars.Length - 1)
        {
            right_arrow.SetActive(false);
        }
        else
        {
            right_arrow.SetActive(true);
        }

        if (current_car_id == 4) //HARVESTER
        {
            harv_hint_module.SetActive(true);
        }
        else
        {
            if (harv_hint_module.activeSelf) harv_hint_module.SetActive(false);
        }

        if (current_car_id > -1)
        {
            if (PlayerPrefs.GetInt("Car" + current_car_id + ".Bought") == 1)
            {
                buy_car_button.SetActive(false);

                // Racing is allowed with the default skin (Color 0) or when the selected skin
                // matches SkinBought; after the skin is bought both are 1, so up_go shows.
                // Otherwise the skin price replaces the race button.
                if (PlayerPrefs.GetInt("Car" + current_car_id + ".Color") == 0
                    || PlayerPrefs.GetInt("Car" + current_car_id + ".Color")
                    == PlayerPrefs.GetInt("Car" + current_car_id + ".SkinBought"))
                {
                    up_go.SetActive(true);
                    buy_skin_button.SetActive(false);
                    lock_button.SetActive(false);
                }
                else
                {
                    up_go.SetActive(false);
                    buy_skin_button.SetActive(true);
                    up_car_cost.text = string.Empty + skin_cost;
                }

                up_paint_butt.SetActive(true);
            }
            else
            {
                up_go.SetActive(false);
                up_paint_butt.SetActive(false);
                buy_skin_button.SetActive(false);
                // An unowned car can be bought once the track two indices above its id has a
                // score; car 2 needs Level4, and car 0 is always buyable.
                if (PlayerPrefs.GetInt("Level" + (current_car_id + 2)) != 0 || current_car_id == 0)
                {
                    buy_car_button.SetActive(true);
                    lock_button.SetActive(false);
                    up_car_cost.text = string.Empty + cars_price[current_car_id];
                }
                else
                {
                    buy_car_button.SetActive(false);
                    lock_button.SetActive(true);
                    up_car_cost.text = string.Empty;
                }
            }
        }

        // ========START FIRST SHOWING BARS=============//

        JCar.engine_lvl = PlayerPrefs.GetInt("Car" + current_car_id + ".Engine");
        JCar.wheels_lvl = PlayerPrefs.GetInt("Car" + current_car_id + ".Wheels");
        JCar.fuel_lvl = PlayerPrefs.GetInt("Car" + current_car_id + ".Fuel");
        JCar.saw_lvl = PlayerPrefs.GetInt("Car" + current_car_id + ".Saw");
        JCar.nitro_lvl = PlayerPrefs.GetInt("Car" + current_car_id + ".Nitro");
        JCar.gun_lvl = PlayerPrefs.GetInt("Car" + current_car_id + ".Gun");

        // These bars have one more slot than the price array, and slot 0 is always lit because
        // levels start at 0; engine level 1 lights slots 0 and 1.
        for (int i = 0; i < engine_upgrade.Length + 1; i++)
        {
            if (i <= JCar.engine_lvl)
            {
                bar_engine[i].material = bar_a;
            }
            else
            {
                bar_engine[i].material = bar_na;
            }
        }

        for (int i = 0; i < wheels_upgrade.Length + 1; i++)
        {
            if (i <= JCar.wheels_lvl)
            {
                bar_wheels[i].material = bar_a;
            }
            else
            {
                bar_wheels[i].material = bar_na;
            }
        }

        for (int i = 0; i < fuel_upgrade.Length + 1; i++)
        {
            if (i <= JCar.fuel_lvl)
            {
                bar_fuel[i].material = bar_a;
            }
            else
            {
                bar_fuel[i].material = bar_na;
            }
        }

        // 1 always for saw
        if (JCar.saw_lvl == 1)
        {
            bar_saw.material = bar_a;
        }
        else
        {
            bar_saw.material = bar_na;
        }

        // Nitro and gun bars have one slot per price entry and light only bought levels: nitro
        // level 2 lights slots 0 and 1, and level 0 lights none.
        for (int i = 0; i < nitro_upgrade.Length; i++)
        {
            if (i <= JCar.nitro_lvl - 1)
            {
                bar_nitro[i].material = bar_a;
            }
            else
            {
                bar_nitro[i].material = bar_na;
            }
        }

        for (int i = 0; i < gun_upgrade.Length; i++)
        {
            if (i <= JCar.gun_lvl - 1)
            {
                bar_gun[i].material = bar_a;
            }
            else
            {
                bar_gun[i].material = bar_na;
            }
        }
        // =========END FIRST SHOWING BARS=============//


        // =========START UPDATE NEW UPGRADE PRICE TEXTS=============//
        if (JCar.engine_lvl != engine_upgrade.Length)
        {
            buy_engine.text = string.Empty + (int)(engine_upgrade[JCar.engine_lvl] * mnozh_shop[current_car_id]);
            buy_engine.gameObject.SetActive(true);
        }
        else
        {
            buy_engine.gameObject.SetActive(false);
        }

        if (JCar.wheels_lvl != wheels_upgrade.Length)
        {
            buy_wheels.text = string.Empty + (int)(wheels_upgrade[JCar.wheels_lvl]  * mnozh_shop[current_car_id]);
            buy_wheels.gameObject.SetActive(true);
        }
        else
        {
            buy_wheels.gameObject.SetActive(false);
        }

        if (JCar.fuel_lvl != fuel_upgrade.Length)
        {
            buy_fuel.text = string.Empty + (int)(fuel_upgrade[JCar.fuel_lvl]  * mnozh_shop[current_car_id]);
            buy_fuel.gameObject.SetActive(true);
        }
        else
        {
            buy_fuel.gameObject.SetActive(false);
        }

        // The saw has a single purchase, so the label is hidden once saw_lvl is 1.
        if (JCar.saw_lvl != 1)
        {
            buy_saw.text = string.Empty + (int)(saw_upgrade[JCar.saw_lvl]  * mnozh_shop[current_car_id]);
            buy_saw.gameObject.SetActive(true);
        }
        else
        {
            buy_saw.gameObject.SetActive(false);
        }

        if (JCar.nitro_lvl != nitro_upgrade.Length)
        {
            buy_nitro.text = string.Empty + (int)(nitro_upgrade[JCar.nitro_lvl] * mnozh_shop[current_car_id]);
            buy_nitro.gameObject.SetActive(true);
        }
        else
        {
            buy_nitro.gameObject.SetActive(false);
        }

 
        if (JCar.gun_lvl != gun_upgrade.Length)
        {
            buy_gun.text = string.Empty + (int)(gun_upgrade[JCar.gun_lvl] * mnozh_shop[current_car_id]);
            buy_gun.gameObject.SetActive(true);
        }
        else
        {
            buy_gun.gameObject.SetActive(false);
        }
        
        mat_icon_nitro.material.mainTexture = icons_nitro[current_car_id];
        mat_icon_gun.material.mainTexture = icons_gun[current_car_id];

        mat_icon_otval.material.mainTexture = icons_otval[current_car_id];
        // Wheel icons are grouped per car: cars 2 and 4 start at offset 3 and car 5 at offset 6,
        // so car 5 with wheels level 1 uses icons_wheels[7].
        if (current_car_id == 2 || current_car_id == 4)
        {
            mat_icon_wheels.material.mainTexture = icons_wheels[JCar.wheels_lvl + 3];
        }
        else if (current_car_id == 5)
        {
            mat_icon_wheels.material.mainTexture = icons_wheels[JCar.wheels_lvl + 6];
        }
        else
        {
            mat_icon_wheels.material.mainTexture = icons_wheels[JCar.wheels_lvl];
        }



        // =========END UPDATE NEW UPGRADE PRICE TEXTS=============//


        Destroy(instance_projector);
        // The previous display car and projector are destroyed and new ones spawned for the
        // current car on every rebuild.
        Destroy(instance_car);
        instance_car = (GameObject)Instantiate(prefab_cars[current_car_id]);
        instance_projector = (GameObject)Instantiate(projector);


        // The garage tutorial appears on car 0 while its wheels are still at level 0 and the first
        // wheel upgrade is affordable. It closes other dialogs, moves the highlighted button 2
        // units closer on z and shows the hint text; PreConfirm later restores the position.
        if (current_car_id == 0 && PlayerPrefs.GetInt("Car0.Wheels") == 0
                && JCar.credits >= wheels_upgrade[0] * mnozh_shop[current_car_id])
        {
            donate_window.SetActive(false);
            pre_donate_window.SetActive(false);
            confirm_window.SetActive(false);
            select_car_skin.SetActive(false);
            tutorial_garage.SetActive(true);

            tutorial_garage_item_pos = tutorial_garage_item.transform.localPosition;
            tutorial_garage_item.transform.localPosition = new Vector3(tutorial_garage_item.transform.localPosition.x, tutorial_garage_item.transform.localPosition.y, tutorial_garage_item.transform.localPosition.z - 2.0f);

            SetText(tr_tutorial_garage, DoTranslate("TUTORIAL_GARAGE_1"), 7, false);
            tr_tutorial_garage_2.text = DoTranslate("TUTORIAL_GARAGE_2");
        }

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Adds a donate package's credits. Any amount above MaxCoins is added to the saved Limit
    /// counter before UpgradeShop clamps credits: 999000 plus 5000 is 1004000, so Limit grows by
    /// 4001 and credits end at 999999.
    /// </summary>
    public void StartDonate(int don_id)
    {
        JCar.credits += donate_table[don_id];
        if (JCar.credits > MaxCoins())
        {
            int limit = PlayerPrefs.GetInt("Limit");
            PlayerPrefs.SetInt("Limit", limit + JCar.credits - MaxCoins());
        }
        UpgradeShop();
    }


    /// <summary>
    /// Works only while isCheat is set. Marks every car owned with the alternate skin and writes
    /// fixed top upgrade levels, then gives each track from index 2 its middle star threshold as a
    /// score so every track unlocks.
    /// </summary>
    public void DonateOpenAll()
    {
        if (isCheat)
        {

            for (int i = 0; i < prefab_cars.Length; i++)
            {
                // SET ALL CARS BOUGHT
                PlayerPrefs.SetInt("Car" + i + ".Bought", 1);
                PlayerPrefs.SetInt("Car" + i + ".Color", 1);
                PlayerPrefs.SetInt("Car" + i + ".SkinBought", 1);
                // SET ALL UPGRADES TO MAX
                PlayerPrefs.SetInt("Car" + i + ".Engine", 2);
                PlayerPrefs.SetInt("Car" + i + ".Wheels", 2);
                PlayerPrefs.SetInt("Car" + i + ".Fuel", 3);
                PlayerPrefs.SetInt("Car" + i + ".Saw", 1);
                PlayerPrefs.SetInt("Car" + i + ".Nitro", 4);
                PlayerPrefs.SetInt("Car" + i + ".Gun", 3);
            }

            for (int i = 2; i < select_tracks_stars_go.Length; i++)
            {
                PlayerPrefs.SetInt("Level" + i, tracks_points[i, 1]);
            }
            UpgradeShop();
        }
    }

    #endregion

    #region main menu

    /// <summary>
    /// Swaps the visible panel. Any panel other than the main menu sets menu_level to 1, and
    /// opening track selection also closes a leftover unlock or upgrade panel and refreshes
    /// free-ride mode, locks, stars and achievements. Returning to the main menu goes through
    /// UpdateMainButtons, which resets menu_level to 0.
    /// </summary>
    void ToNextMenu(GameObject next_go)
    {
        last_window.SetActive(false);

        last_window = next_go;
        if (next_go != main_menu) // if not main_menu
        {
            this.gameObject.SetActive(true);
            main_menu_bg.SetActive(true);

            next_go.SetActive(true);
            menu_level = 1;
            if (next_go == select_track)
            {
                if (unblock_level.activeSelf)
                {
                    unblock_level.SetActive(false);
                }
                else if (upgrades.activeSelf)
                {
                    upgrades.SetActive(false);
                }

                CheckFreeRide();
                RefreshSelectTrack();
                UpdateAchievements();
            }
        }
        else // if main_menu
        {
            this.gameObject.SetActive(true);
            UpdateMainButtons();
            main_menu_bg.SetActive(true);
        }
    }

    #endregion

    #region Upgrades_tutorial

    /// <summary>
    /// Blends the renderer's colour between white and red on a real-time ping-pong, so the pulse
    /// keeps running while time scale is 0.
    /// </summary>
    public void Lighting(Renderer ren)
    {
        ren.material.color = Color.Lerp(renderer_color_white, renderer_color_red, Mathf.PingPong(Time.realtimeSinceStartup, 1.0f));
    }

    #endregion

    /// <summary>
    /// Runs after Update, so while the garage tutorial is open its button pulse overrides any hover
    /// colour set this frame.
    /// </summary>
    void LateUpdate()
    {
        #region tutorial_lighting
        if (tutorial_garage.activeSelf)
        {
            Lighting(tutorial_garage_item);
        }
        #endregion

    }

    /// <summary>
    /// Starts handling a click: layer 24 objects and objects without a renderer are ignored. The
    /// renderer's colour is saved and replaced by the light colour, a click sound plays, and
    /// ClickButton receives the renderer's object name, which must match one of its cases.
    /// </summary>
    void PreClick(GameObject click_go)
    {
        if (click_go.layer != 24 && click_go.GetComponent<Renderer>())
        {
            last_gui = click_go.GetComponent<Renderer>();
            color_last = last_gui.material.color;
            last_gui.material.color = color_light;
            PlaySound(SoundScript.BuyClick);
            StartCoroutine(ClickButton(last_gui.name));
        }
    }

    #region DONATE


    /// <summary>
    /// Shows the purchase lines for the current platform flag, then the donate window.
    /// </summary>
    void ShowDonateWindow()
    {
        if (is_iOS)
        {
            donate_lines_android.SetActive(false);
            donate_lines_iOS.SetActive(true);
        }
        else
        {
            donate_lines_android.SetActive(true);
            donate_lines_iOS.SetActive(false);

        }
        donate_window.SetActive(true);
    }
    #endregion

    /// <summary>
    /// Clears the next-screen overlay and loading texts, then loads the garage scene;
    /// OnLevelWasLoaded then opens the shop.
    /// </summary>
    void GoToText()
    {
        go_to_next.SetActive(false);
        bg_to_next.SetActive(false);
        timer_loading.text = string.Empty;
        timer_loading1.text = string.Empty;

        isLockScreen = false;
        Application.LoadLevel(2);
    }

    /// <summary>
    /// Leaves a race for the garage scene behind the loading screen. After a new track unlock or
    /// the tutorial, isLoadSelectLevel makes OnLoadGarage show track selection instead of the shop.
    /// </summary>
    void DayGarage()
    {
        Debug.Log("open_ga");
        if (SoundScript.RaceMusic.isPlaying)
        {
            SoundScript.RaceMusic.Pause();
        }
        complete.SetActive(false);
        gameplay_butons.SetActive(false);
        main_menu_bg.SetActive(true);
        main_menu_loading.SetActive(true);


        if (isOpenNewTrack || isThisTutorial)
        {
            isOpenNewTrack = false;
            isLoadSelectLevel = true;
        }
        
        go_to_next.SetActive(false);
        bg_to_next.SetActive(false);
        timer_loading.text = string.Empty;
        timer_loading1.text = string.Empty;
        Application.LoadLevel(2);
    }

    /// <summary>
    /// Shows the unlock prompt, word-wrapped, except when is_iOS is set.
    /// </summary>
    void UnblockLevel()
    {
        if (!is_iOS)
        {
            unblock_level.SetActive(true);
            SetText(tr_unblock_level, DoTranslate("UNBLOCK_LEVEL"), 7, false);
        }
    }

    #region click

    /// <summary>
    /// Central click dispatcher. It holds isNullClick false for 0.1 s of real time (so it works
    /// while paused), restores the highlighted button's colour, then runs the action named by
    /// butt_name; names with no case do nothing. isNullClick is set back at the end, so only one
    /// click is handled at a time.
    /// </summary>
    IEnumerator ClickButton(string butt_name)
    {
        isNullClick = false;
        float pauseEndTime = Time.realtimeSinceStartup + 0.1f;
        while (Time.realtimeSinceStartup < pauseEndTime)
        {
            yield return 0;
        }
        #region last_gui
        if (last_gui)
        {
            last_gui.material.color = color_last;
        }
        last_gui = null;
        #endregion

        #region switch
        switch (butt_name)
        {
            // === LOCK WINDOW === //
            case "lock":
                window_lock_car.SetActive(true);
                // The message puts the raw car index between two translated fragments.
                title_lock_car.text = DoTranslate("LOCK_CAR_TEXT_1") + " " + current_car_id + " " + DoTranslate("LOCK_CAR_TEXT_2");
                break;
            case "close_car_ok":
                window_lock_car.SetActive(false);
                break;
            // === LOCK WINDOW === //
            case "go_to_next":
                GoToText();
                break;



            case "p_continue":
                PauseContinue();
                break;
            // Abandons the race from the pause menu. Time stays frozen until the garage scene
            // loads, where OnLoadGarage sets it back to 1; from the tutorial it also removes the
            // tutorial text and routes to track selection.
            case "p_exit":
                if (SoundScript.RaceMusic.isPlaying)
                {
                    SoundScript.RaceMusic.Pause();
                }

                // FAIL COMPLETE
                JCar.is_pause = false;
                gameplay_butons.SetActive(false);
                pause.SetActive(false);
                if (isThisTutorial)
                {
                    tutorial_bg.SetActive(false);
                    Destroy(JCar.tutorial_text);
                    isLoadSelectLevel = true;
                }
                main_menu_bg.SetActive(true);
                main_menu_loading.SetActive(true);
                go_to_next.SetActive(false);
                bg_to_next.SetActive(false);
                timer_loading.text = string.Empty;
                timer_loading1.text = string.Empty;


                Time.timeScale = 0.0f;
                blockEscape = false;
                Application.LoadLevel(2);
                break;
            case "game_exit":

                ToNextMenu(exit_window);

                break;

            case "exit_ok":
                PlayerPrefs.Save();
                Application.Quit();
                break;

            case "exit_cancel":
                ToNextMenu(main_menu);
                break;

            case "p_sound":
                ChangeSound();
                UpdateAudioButtons();
                break;

            case "p_music":
                ChangeMusic();
                UpdateAudioButtons();
                break;

            case "day_garage":
                DayGarage();
                break;

            case "rate_me_now":
                Application.OpenURL("tizenstore://ProductDetail/com.talrinix.game.zombiederby");
                // -1 is saved under rate_me; Start reads it back into counter_rate_me on the next
                // launch.
                counter_rate_me = -1;
                PlayerPrefs.SetInt("rate_me", counter_rate_me);
                rate_me.SetActive(false);
                break;
            case "rate_me_later":

                rate_me.SetActive(false);
                break;
            case "rate_me_never":
                counter_rate_me = -1;
                PlayerPrefs.SetInt("rate_me", counter_rate_me);
                rate_me.SetActive(false);
                break;

            // ZD2 POPUP:
            case "zd2_adv_play":
                Application.OpenURL("tizenstore://ProductDetail/com.talrinix.game.zombiederby2");
                adv_window.SetActive(false);
                break;
            case "zd2_adv_close":
                adv_window.SetActive(false);
                break;

            case "zd2_adv_webgl_close":
                if(zd2_promo_close_button.activeSelf)
                {
                    adv_webgl_window.SetActive(false);
                }
                break;
            case "restart":
                RestartRace();
                break;

            case "donate":
                confirm_window.SetActive(false);
                select_car_skin.SetActive(false);
                ShowDonateWindow();
                break;

            case "donate_cancel":
                upgrades.SetActive(true);
                donate_window.SetActive(false);
                UpgradeShop();
                break;


            // These purchase buttons share one case that takes no action here.
            case "don_ok_0_android":
            case "don_ok_1_android":
            case "don_ok_2_android":
            case "don_ok_all_android":
                break;
            case "don_ok_adv":
                if (!is_iOS)
                {
                }
                break;
            case "don_ok_0_ios":
            case "don_ok_1_ios":
            case "don_ok_2_ios":
            case "don_ok_3_ios":
                break;

            case "pre_donate_ok":
                pre_donate_window.SetActive(false);
                ShowDonateWindow();
                break;

            case "pre_donate_cancel":
                pre_donate_window.SetActive(false);
                donate_window.SetActive(false);
                UpgradeShop();
                break;

            // ======================Start_MAIN_WINDOW======================
            case "main_start":
                ToNextMenu(select_track);
                break;

            case "main_options":
                ifShowOptions = !ifShowOptions;
                UpdateMainButtons();
                break;

            case "main_info":
                ifShowInfo = !ifShowInfo;
                UpdateMainButtons();
                break;

            case "main_sound":
                ChangeSound();
                UpdateMainButtons();
                break;

            // Toggles music and restarts menu music at volume 0.7 when turned on. After the
            // credits panel has been opened, the fifth press of this button adds 5000 credits,
            // saves them and turns logs on, then the count starts again.
            case "main_music":
                ChangeMusic();
                if (!isMusic)
                {
                    disable_music.SetActive(true);
                    SoundScript.MenuMusic.Stop();
                }
                else
                {
                    disable_music.SetActive(false);
                    StopCoroutine("FadeAudio");
                    SoundScript.MenuMusic.Stop();
                    SoundScript.RaceMusic.volume = 0.7f;
                    SoundScript.MenuMusic.volume = 0.7f;
                    SoundScript.MenuMusic.Play();
                }


                click_count_music++;
                if (is_open_about && click_count_music == 5)
                {
                    JCar.credits += 5000;
                    PlayerPrefs.SetInt("Coins", JCar.credits);
                    PlayerPrefs.SetInt("isLogs", 1);
                    isLogs = true;
                    click_count_music = 0;
                }

                break;

            case "main_reset":
                if (PlayerPrefs.GetInt("other_key") == 3290)
                {
                    ToNextMenu(reset_window);
                    PlayerPrefs.SetInt("other_key", 3290);
                }
                else
                {
                    ToNextMenu(reset_window);
                }
                break;

            case "res_ok":
                // Wipes all saved data, then restores the default owned car and keeps the
                // in-memory rate_me counter so the rating prompt state survives a reset.
                PlayerPrefs.DeleteAll();
                JCar.credits = 0;
                PlayerPrefs.SetInt("Car0.Bought", 1);
                PlayerPrefs.SetInt("rate_me", counter_rate_me);
                ToNextMenu(main_menu);
                break;
            case "res_cancel":
                ToNextMenu(main_menu);
                break;
            case "main_language":
                ToNextMenu(select_languages);
                break;

            case "language_close":
                ToNextMenu(main_menu);
                break;

            // The button name is the language name: it is saved as the chosen language and the
            // loaded text is re-translated at once.
            case "Russian":
            case "English":
            case "Ukrainian":
            case "German":
            case "French":
            case "Italian":
            case "Spanish":
            case "Portuguese":
            case "Polish":
                PlayerPrefs.SetString("lang", butt_name);
                PlayerPrefs.Save();
                translate_script.GlobalTranslate(butt_name);
                ToNextMenu(main_menu);
                break;

            #region achieves
            case "main_achieves":
                ToNextMenu(achievements);
                UpdateAchievements();
                break;
            case "ach_cancel":
                ToNextMenu(main_menu);
                break;
            #endregion
            #region rating
            case "main_rating":
                // The rating screen always opens on page 1; the arrows then move between 0 and
                // rating_max.
                rating_current = 1;
                ToNextMenu(rating_window);
                int score = PlayerPrefs.GetInt("Level3") +
                 PlayerPrefs.GetInt("Level4") +
                 PlayerPrefs.GetInt("Level5") +
                 PlayerPrefs.GetInt("Level6") +
                 PlayerPrefs.GetInt("Level7");
                rating_positon.text = string.Empty;
                rating_nickname.text = string.Empty;
                rating_scores.text = string.Empty;
                UpdateRating();
                break;

            case "rating_left":
                if (rating_current > 0)
                {
                    rating_current--;
                    rating_scroll = 1;
                    UpdateRating();
                }
                break;

            case "rating_right":
                if (rating_current < rating_max)
                {
                    rating_current++;
                    rating_scroll = 1;
                    UpdateRating();
                }
                break;

            case "rating_exit":
                ToNextMenu(main_menu);
                break;
            #endregion

            case "main_vk":
                break;

            case "main_fb":
                Application.OpenURL("https://www.facebook.com/ZombieDerby");
                break;

            case "main_twitter":
                Application.OpenURL("https://twitter.com/ZombieDerby");
                break;

            case "main_zd2":
                Application.OpenURL("tizenstore://ProductDetail/com.talrinix.game.zombiederby2");
                break;

            case "main_credits":
                ToNextMenu(credits_window);
                is_open_about = true;
                break;

            case "c_exit":
                ToNextMenu(main_menu);
                break;

            case "f_exit":
                final_window.SetActive(false);
                complete.SetActive(true);
                break;

            // Starts the tutorial race on scene 3 with car 0 and fixed upgrade levels written
            // directly into JCar, bypassing the garage.
            case "select_tutorial":
                main_menu.SetActive(false);
                select_track.SetActive(false);
                current_level_id = 3;
                isThisTutorial = true;
                JCar.current_tutorial_step = 0;
                JCar.engine_lvl = 2;
                JCar.wheels_lvl = 2;
                JCar.fuel_lvl = 1;
                JCar.saw_lvl = 0;
                JCar.nitro_lvl = 2;
                JCar.gun_lvl = 2;
                current_car_id = 0;

                Time.timeScale = 1;
                StartCoroutine("StartRace");
                print("start");

                break;


            // SELECT TRACK
            // ======================Select_Track======================
            case "select_desert":
                main_menu.SetActive(false);
                current_level_id = 3;
                current_car_id = 0;
                OpenGarage();
                break;

            case "select_forest":
                // A track opens only when the previous track has a score; with is_site_lock set,
                // the ShowAdvWebGL path is taken instead of the garage.
                if (PlayerPrefs.GetInt("Level3") != 0)
                {
                    if (is_site_lock)
                    {
                        ShowAdvWebGL();
                    }
                    else
                    {
                        main_menu.SetActive(false);
                        current_level_id = 4;
                        current_car_id = 1;
                        OpenGarage();
                    }
                }
                else
                {
                    UnblockLevel();
                }
                break;

            case "select_bagdad":
                if (PlayerPrefs.GetInt("Level4") != 0)
                {
                    if (is_site_lock)
                    {
                        ShowAdvWebGL();
                    }
                    else
                    {
                        main_menu.SetActive(false);
                        current_level_id = 5;
                        current_car_id = 2;
                        OpenGarage();
                    }
                }
                else
                {
                    // The unlock prompt appears only when the track two steps back has a score, so
                    // tracks further ahead give no feedback.
                    if (PlayerPrefs.GetInt("Level3") != 0)
                    {
                        UnblockLevel();
                    }
                }
                break;
            case "select_final":
                if (PlayerPrefs.GetInt("Level5") != 0)
                {
                    if (is_site_lock)
                    {
                        ShowAdvWebGL();
                    }
                    else
                    {
                        main_menu.SetActive(false);
                        current_level_id = 6;
                        current_car_id = 3;
                        OpenGarage();
                    }
                }
                else
                {
                    if (PlayerPrefs.GetInt("Level4") != 0)
                    {
                        UnblockLevel();
                    }
                }
                break;

            case "select_field":
                if (PlayerPrefs.GetInt("Level6") != 0)
                {
                    if (is_site_lock)
                    {
                        ShowAdvWebGL();
                    }
                    else
                    {
                        main_menu.SetActive(false);
                        current_level_id = 7;
                        current_car_id = 4;
                        OpenGarage();
                    }
                }
                else
                {
                    if (PlayerPrefs.GetInt("Level5") != 0)
                    {
                        UnblockLevel();
                    }
                }
                break;
            case "select_back":
                ToNextMenu(main_menu);
                break;
            case "unblock_ok":
                break;
            case "unblock_cancel":
                unblock_level.SetActive(false);
                break;

            // ======================Upgrades Menus(city)======================
            // ======================Up_Car======================
            case "up_prev_car":
                confirm_window.SetActive(false);
                if (current_car_id > 0)
                {
                    current_car_id--;
                    UpgradeShop();
                }
                break;

            case "up_next_car":
                confirm_window.SetActive(false);
                if (current_car_id < prefab_cars.Length - 1)
                {
                    current_car_id++;
                    UpgradeShop();
                }
                break;

            // The buy button is hidden at once; UpgradeShop shows it again if the purchase is
            // cancelled or cannot be afforded.
            case "buy_car":
                up_car_cost.text = string.Empty;
                buy_car_button.SetActive(false);
                if (PlayerPrefs.GetInt("Car" + current_car_id + ".Bought") == 0)
                {
                    PreConfirm(car_names[current_car_id], butt_name, 0, cars_price[current_car_id]);
                }
                break;
            case "buy_skin":
                up_car_cost.text = string.Empty;
                buy_skin_button.SetActive(false);
                if (PlayerPrefs.GetInt("Car" + current_car_id + ".Bought") == 1) // condition in PreConfirm
                {
                    PreConfirm(DoTranslate("SKIN_FOR") + ":\n" + car_names[current_car_id], butt_name, 0, skin_cost);
                }
                break;


            case "up_paint":
                confirm_window.SetActive(false);
                donate_window.SetActive(false);
                select_car_skin.SetActive(true);

                // The arrow marks the currently selected skin: slot 0 for the default and slot 1
                // for the alternate.
                int current_skin_id = PlayerPrefs.GetInt("Car" + current_car_id + ".Color");
                if(current_skin_id == 0)
                {
                    skin_arrows[0].SetActive(true);
                    skin_arrows[1].SetActive(false);
                }
                else if (current_skin_id == 1)
                {
                    skin_arrows[1].SetActive(true);
                    skin_arrows[0].SetActive(false);
                }

                break;

            // Choosing a skin only saves the selection; UpgradeShop then shows either the race
            // button or the skin price.
            case "skin_default":
                PlayerPrefs.SetInt("Car" + current_car_id + ".Color", 0);
                select_car_skin.SetActive(false);
                UpgradeShop();
                break;
            case "skin_pro":
                PlayerPrefs.SetInt("Car" + current_car_id + ".Color", 1);
                select_car_skin.SetActive(false);
                UpgradeShop();
                break;



            // ======================UPGRADES======================
            case "shop_ok":
                confirm_window.SetActive(false);
                Confirm(shop_last_item_title);
                break;

            case "shop_cancel":
                confirm_window.SetActive(false);
                UpgradeShop();
                break;

            case "up_engine_buy":
                if (JCar.engine_lvl < engine_upgrade.Length)
                {
                    // The displayed level is the current level plus 2 for engine, wheels and fuel,
                    // matching the always-lit first bar, and plus 1 for nitro and gun, so engine
                    // level 0 is offered as level 2.
                    PreConfirm("ENGINE", butt_name, JCar.engine_lvl + 2, (int)(engine_upgrade[JCar.engine_lvl] * mnozh_shop[current_car_id]));
                }
                break;

            case "up_wheels_buy":
                // Clears the tutorial pulse colour when the highlighted wheels button is used.
                tutorial_garage_item.material.color = renderer_color_white;

                if (JCar.wheels_lvl < wheels_upgrade.Length)
                {
                    PreConfirm("WHEELS", butt_name, JCar.wheels_lvl + 2, (int)(wheels_upgrade[JCar.wheels_lvl] * mnozh_shop[current_car_id]));
                }
                break;

            case "up_fuel_buy":
                if (JCar.fuel_lvl < fuel_upgrade.Length)
                {
                    PreConfirm("FUEL", butt_name, JCar.fuel_lvl + 2, (int)(fuel_upgrade[JCar.fuel_lvl] * mnozh_shop[current_car_id]));
                }
                break;

            case "up_saw_buy":
                if (JCar.saw_lvl < saw_upgrade.Length)
                {
                    PreConfirm("SAW", butt_name, 1, (int)(saw_upgrade[JCar.saw_lvl] * mnozh_shop[current_car_id]));
                }
                break;

            case "up_nitro_buy":
                if (JCar.nitro_lvl < nitro_upgrade.Length)
                {
                    PreConfirm("NITRO", butt_name, JCar.nitro_lvl + 1, (int)(nitro_upgrade[JCar.nitro_lvl] * mnozh_shop[current_car_id]));
                }
                break;

            case "up_gun_buy":
                if (JCar.gun_lvl < gun_upgrade.Length)
                {
                    PreConfirm("GUN", butt_name, JCar.gun_lvl + 1, (int)(gun_upgrade[JCar.gun_lvl] * mnozh_shop[current_car_id]));
                }
                break;

            case "up_go":
                StartCoroutine("StartRace");
                break;

            case "up_back":

                ToNextMenu(select_track);
                break;
        }
        #endregion
        isNullClick = true;
    }

    /// <summary>
    /// Opens the confirm dialog for an affordable purchase. Upgrades need the current car to be
    /// owned, while car and skin purchases skip that check. Upgrades get a translated name with
    /// level and the price is shown; item_name is stored for Confirm. A visible garage tutorial is
    /// closed and its button moved back. If credits fall short, the pre-donate prompt appears
    /// instead.
    /// </summary>
    void PreConfirm(string friendly_name, string item_name, int lvl, int cost)
    {
        if ((PlayerPrefs.GetInt("Car" + current_car_id + ".Bought") == 1 && item_name != "buy_car" && item_name != "buy_skin")
            || item_name == "buy_car" || item_name == "buy_skin")
        {
            if (JCar.credits >= cost)
            {
                if (item_name != "buy_car" && item_name != "buy_skin")
                {
                    shop_item_title.text = DoTranslate(friendly_name) + ", " + lvl + " " + DoTranslate("LVL");
                }
                else
                {
                    shop_item_title.text = friendly_name;
                }
                shop_last_item_title = item_name;
                shop_item_cost.text = string.Empty + cost;
                // disable tutorial
                if (tutorial_garage.activeSelf)
                {
                    tutorial_garage_item.transform.localPosition = tutorial_garage_item_pos;
                }
                tutorial_garage.SetActive(false);
                confirm_window.SetActive(true);
            }
            else
            {
                confirm_window.SetActive(false);
                pre_donate_window.SetActive(true);
                SetText(tr_pre_donate, DoTranslate("DONATE"), 7, false);
            }
        }
    }

    /// <summary>
    /// Performs the stored purchase: re-checks ownership or level bounds, subtracts the same
    /// multiplied price PreConfirm showed, raises the level in JCar and saves it per car, then
    /// rebuilds the shop. Credits are checked only in PreConfirm.
    /// </summary>
    void Confirm(string butt_name)
    {
            switch (butt_name)
            {
                case "buy_car":
                    if (PlayerPrefs.GetInt("Car" + current_car_id + ".Bought") == 0)
                    {
                        PlayerPrefs.SetInt("Car" + current_car_id + ".Bought", 1);
                        JCar.credits -= cars_price[current_car_id];
                    }
                    UpgradeShop();
                    break;

                case "buy_skin":
                    if (PlayerPrefs.GetInt("Car" + current_car_id + ".Bought") == 1)
                    {
                        PlayerPrefs.SetInt("Car" + current_car_id + ".SkinBought", 1);
                        JCar.credits -= skin_cost;
                    }
                    UpgradeShop();
                    break;

                case "up_engine_buy":
                    if (JCar.engine_lvl < engine_upgrade.Length)
                    {
                        JCar.credits -= (int)(engine_upgrade[JCar.engine_lvl]  * mnozh_shop[current_car_id]);
                        JCar.engine_lvl++;
                        PlayerPrefs.SetInt("Car" + current_car_id + ".Engine", JCar.engine_lvl);

                        UpgradeShop();
                    }
                    break;

                case "up_wheels_buy":
                    if (JCar.wheels_lvl < wheels_upgrade.Length)
                    {
                        tutorial_garage_item.material.color = renderer_color_white;

                        JCar.credits -= (int)(wheels_upgrade[JCar.wheels_lvl] * mnozh_shop[current_car_id]);
                        JCar.wheels_lvl++;
                        PlayerPrefs.SetInt("Car" + current_car_id + ".Wheels", JCar.wheels_lvl);

                        UpgradeShop();
                    }
                    break;

                case "up_fuel_buy":
                    if (JCar.fuel_lvl < fuel_upgrade.Length)
                    {
                        JCar.credits -= (int)(fuel_upgrade[JCar.fuel_lvl] * mnozh_shop[current_car_id]);
                        JCar.fuel_lvl++;
                        PlayerPrefs.SetInt("Car" + current_car_id + ".Fuel", JCar.fuel_lvl);

                        UpgradeShop();
                    }
                    break;



                case "up_saw_buy":
                    if (JCar.saw_lvl < saw_upgrade.Length)
                    {
                        JCar.credits -= (int)(saw_upgrade[JCar.saw_lvl] * mnozh_shop[current_car_id]);
                        JCar.saw_lvl++;
                        PlayerPrefs.SetInt("Car" + current_car_id + ".Saw", JCar.saw_lvl);

                        UpgradeShop();
                    }
                    break;


                case "up_nitro_buy":
                    if (JCar.nitro_lvl < nitro_upgrade.Length)
                    {
                        JCar.credits -= (int)(nitro_upgrade[JCar.nitro_lvl] * mnozh_shop[current_car_id]);
                        JCar.nitro_lvl++;
                        PlayerPrefs.SetInt("Car" + current_car_id + ".Nitro", JCar.nitro_lvl);

                        UpgradeShop();
                    }
                    break;



                case "up_gun_buy":
                    if (JCar.gun_lvl < gun_upgrade.Length)
                    {
                        JCar.credits -= (int)(gun_upgrade[JCar.gun_lvl] * mnozh_shop[current_car_id]);
                        JCar.gun_lvl++;
                        PlayerPrefs.SetInt("Car" + current_car_id + ".Gun", JCar.gun_lvl);

                        UpgradeShop();
                    }
                    break;


            }
    }

    #endregion
    #endregion

    #region Fading

    /// <summary>
    /// Public wrapper that starts FadeAudio on this object.
    /// </summary>
    public void FadeVoid(AudioSource _audio, float timer, Menu.Fade fadeType)
    {
        
        StartCoroutine(FadeAudio(_audio, timer, fadeType));
    }

    /// <summary>
    /// Ramps an AudioSource's volume over about timer seconds of scaled time. A fade in starts
    /// playback from 0 and rises to 0.7; a fade out goes from the current volume to 0 and then
    /// pauses the source. i grows by deltaTime/timer each step, so timer 5 at 50 fps adds 0.004 per
    /// frame. With time scale 0, deltaTime is 0 and the fade does not advance. isFade stays true
    /// for the whole ramp.
    /// </summary>
    IEnumerator FadeAudio(AudioSource _audio, float timer, Menu.Fade fadeType)
    {
        isFade = true;
            float start = fadeType == Fade.In ? 0.0f : _audio.volume;
            float end = fadeType == Fade.In ? 0.7f : 0.0f;
            float i = 0.0f;
            float step = 1.0f / timer;

            if (fadeType == Fade.In)
            {
                _audio.Play();
            }

            while (i <= 1.0f)
            {
                i += step * Time.deltaTime;
                _audio.volume = Mathf.Lerp(start, end, i);
                yield return new WaitForSeconds(step * Time.deltaTime);
            }
            if (fadeType == Fade.Out)
            {
                _audio.Pause();
            }
            isFade = false;
    }

    void ShowAdvWebGL()
    {
    }
    #endregion



    
}

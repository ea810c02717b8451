/*
 * Builds each scene's objects in code, with Build choosing the scene by level number; Game.Start
 * installs it as Host.BuildScene. The menu comes from the Layout text: each line makes a window
 * and its children, and starred entries also get a layer, renderer, collider and grid cell. A
 * reflection pass then fills Menu's and Translate's object fields with the objects of the same
 * name, or of an Aliases name, creating any that are missing. The menu's data and the prefabs
 * follow, while the garage and race scenes are small fixed sets of objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// Builds the scenes in code, as the engine would load them from scene files: the objects, their
	/// scripts and the field values a scene sets. Art is a blank placeholder.
	/// </summary>
	public static class Scenes
	{
		/// <summary>
		/// The menu's windows and what stands under each. A '*' marks a button that ClickButton names;
		/// name[n] is an array field of n objects. Every window starts hidden except main_menu.
		/// </summary>
		public const string Layout = @"
main_menu: *main_start *main_options *main_info *game_exit current_language_flag options_group info_group main_menu_social_buttons
options_group: *main_sound *main_music *main_reset *main_language disable_sound disable_music
info_group: *main_achieves *main_rating *main_credits
main_menu_social_buttons: *main_vk *main_fb *main_twitter *main_zd2
main_menu_loading: menu_loading loading timer_loading timer_loading1
select_track: *select_tutorial *select_desert *select_forest *select_bagdad *select_final *select_field *select_back select_mode game_mode select_grand_total select_tracks_money[8] select_tracks_locks[8] select_tracks_stars_go[8]
unblock_level: *unblock_ok *unblock_cancel tr_unblock_level
upgrades: *up_prev_car *up_next_car *buy_car *buy_skin *up_paint *lock *donate *up_engine_buy *up_wheels_buy *up_fuel_buy *up_saw_buy *up_nitro_buy *up_gun_buy *up_go *up_back your_credits up_car_name up_car_cost buy_engine buy_wheels buy_fuel buy_saw buy_nitro buy_gun bar_engine[3] bar_wheels[3] bar_fuel[4] bar_saw bar_nitro[4] bar_gun[3] mat_icon_nitro mat_icon_wheels mat_icon_gun mat_icon_otval don_item_text harv_hint_module tutorial_garage confirm_window select_car_skin window_lock_car donate_window pre_donate_window
harv_hint_module: harv_module_text
tutorial_garage: tr_tutorial_garage tr_tutorial_garage_2
confirm_window: *shop_ok *shop_cancel shop_item_title shop_item_cost buy
select_car_skin: *skin_default *skin_pro skin_arrows[2] skin_title
window_lock_car: *close_car_ok title_lock_car
donate_window: donate_lines_android donate_lines_iOS *donate_cancel donate_x[4] donate_all
donate_lines_android: *don_ok_0_android *don_ok_1_android *don_ok_2_android *don_ok_all_android *don_ok_adv
donate_lines_iOS: *don_ok_0_ios *don_ok_1_ios *don_ok_2_ios *don_ok_3_ios
pre_donate_window: *pre_donate_ok *pre_donate_cancel tr_pre_donate
credits_window: *c_exit credits c_version c_programmer c_art c_producing c_music c_sounds c_porting c_testing c_thanks
rating_window: *rating_left *rating_right *rating_exit rating_title rating_positon rating_nickname rating_scores
reset_window: *res_ok *res_cancel reset_profile
exit_window: *exit_ok *exit_cancel exit_title
select_languages: *Russian *English *Ukrainian *German *French *Italian *Spanish *Portuguese *Polish *language_close
achievements: *ach_cancel achievements_text[6] achievements_mat[6] stats_text[6] stats_rank achieves[6] achieves_prize[6] stats_table[6] stats rank_text
rate_me: *rate_me_now *rate_me_later *rate_me_never
adv_window: *zd2_adv_play *zd2_adv_close
adv_webgl_window: *zd2_adv_webgl_close zd2_promo_mobile_text
pause: *p_continue *p_exit *p_sound *p_music p_text_sound p_text_music continue_ exit
complete: *day_garage *restart results level_complete_group complete_points distance kills total coins points final_window
final_window: *f_exit final_title
bg_to_next: *go_to_next
tutorial_bg: tutorial";

		/// <summary>Fields that point at an object standing under another name.</summary>
		static readonly Dictionary<string, string> Aliases = new Dictionary<string, string>
		{
			["left_arrow"] = "up_prev_car", ["right_arrow"] = "up_next_car", ["buy_car_button"] = "buy_car",
			["buy_skin_button"] = "buy_skin", ["up_paint_butt"] = "up_paint", ["lock_button"] = "lock",
			["button_to_garage"] = "day_garage", ["ok_lock_car"] = "close_car_ok", ["zd2_promo_close_button"] = "zd2_adv_webgl_close",
			["tutorial_garage_item"] = "up_wheels_buy", ["donate_button"] = "donate", ["main_options_button"] = "main_options",
			["main_info_button"] = "main_info", ["main_sound_butt"] = "main_sound", ["main_music_butt"] = "main_music",
			["main_reset_butt"] = "main_reset", ["main_language_butt"] = "main_language", ["main_achieves_butt"] = "main_achieves",
			["main_credits_butt"] = "main_credits",
		};

		/// <summary>
		/// Field types the reflection pass in BuildMenu fills; an array field counts by its element
		/// type.
		/// </summary>
		static readonly Type[] SceneTypes = { typeof(GameObject), typeof(Transform), typeof(TextMesh), typeof(Renderer), typeof(Collider) };
		public static readonly string[] Languages = { "Russian", "English", "Ukrainian", "German", "French", "Italian", "Spanish", "Portuguese", "Polish" };
		public const int MenuButtonLayer = 12, GroundLayer = 10, ZombieLayer = 13;

		/// <summary>
		/// Level 0 is the menu and level 2 the garage; every other number, 1 included, builds the
		/// race.
		/// </summary>
		public static void Build(int level)
		{
			if (level == 0) BuildMenu();
			else if (level == 2) BuildGarage();
			else BuildRace();
		}

		/// <summary>
		/// SetParent with worldPositionStays false makes the position local to the parent; a null
		/// parent gives a root object.
		/// </summary>
		static GameObject Obj(string name, Transform parent, Vector3 position, params Type[] components)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent, false);
			go.transform.localPosition = position;
			foreach (var t in components) go.AddComponent(t);
			return go;
		}

		/// <summary>
		/// The name is all that marks this blank texture; Game's show prints a material's texture
		/// by name.
		/// </summary>
		static Texture2D Blank(string name) => new Texture2D(64, 64) { name = name };

		static void BuildMenu()
		{
			var root = Obj("menu", null, new Vector3(0, 0, -10), typeof(Camera), typeof(Translate), typeof(Menu));
			root.GetComponent<Camera>().orthographic = true;
			var menu = root.GetComponent<Menu>();
			var translate = root.GetComponent<Translate>();
			var named = new Dictionary<string, GameObject>();
			var lengths = new Dictionary<string, int>();
			// Layout begins with a newline, which RemoveEmptyEntries drops; each line splits into
			// the window name and its entry list.
			var windows = Layout.Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.Split(':')).ToArray();
			// Counts buttons across all windows, so every button gets its own grid cell.
			int button = 0;
			// Returns the existing object for a name seen before, so the parent given on first
			// creation stays: options_group is made under main_menu, and its own line later reuses
			// it there.
			GameObject Named(string name, Transform parent)
			{
				if (!named.TryGetValue(name, out var go)) named[name] = go = Obj(name, parent, Vector3.zero);
				return go;
			}
			foreach (var w in windows)
			{
				var window = Named(w[0], root.transform);
				// A subwindow such as options_group is hidden when its own line comes, though
				// main_menu stays shown.
				window.SetActive(w[0] == "main_menu");
				foreach (var entry in w[1].Split(' ', StringSplitOptions.RemoveEmptyEntries))
				{
					// Strips the star and the [n] suffix: "select_tracks_money[8]" gives
					// select_tracks_money, count 8, objects select_tracks_money_0 to _7, and
					// lengths records 8 for the array field.
					string name = entry.TrimStart('*').Split('[')[0];
					int count = entry.Contains('[') ? lengths[name] = int.Parse(entry.Split('[', ']')[1]) : 0;
					// With no brackets, count is 0 and the loop makes a single object under the
					// plain name.
					for (int i = 0; i < Math.Max(count, 1); i++) Named(count > 0 ? name + "_" + i : name, window.transform);
					if (!entry.StartsWith("*")) continue;
					// Buttons get their own cell, ten to a row, in front of the menu camera.
					var b = named[name];
					b.layer = MenuButtonLayer;
					// Ten cells to a row with integer division: button 13 sits in column 3 at x
					// -2.4 and row 1 at y 3.55.
					b.transform.localPosition = new Vector3(-7.2f + button % 10 * 1.6f, 4.5f - button / 10 * 0.95f, 0);
					b.AddComponent<Renderer>();
					// Game's click looks for this collider and aims at its bounds centre.
					b.AddComponent<BoxCollider>().size = new Vector3(1.4f, 0.8f, 0.2f);
					button++;
				}
			}
			// Every object field of Menu and Translate points at the object named after it.
			foreach (var script in new MonoBehaviour[] { menu, translate })
				foreach (var f in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				{
					var type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
					// Prefab, projector and sounds fields are set in BuildPrefabs instead;
					// last_window is left as the script leaves it.
					if (f.Name.Contains("prefab") || f.Name.Contains("projector") || f.Name == "sounds" || f.Name == "last_window" ||
						!SceneTypes.Contains(type))
						continue;
					// Aliases maps a field name to the name the object has in Layout.
					string name = Aliases.TryGetValue(f.Name, out var alias) ? alias : f.Name;
					// A field named after nothing in Layout gets a new root object here, which the
					// loop below moves under the menu.
					if (!f.FieldType.IsArray) f.SetValue(script, Part(Named(name, null), type));
					else
					{
						// An array field with no bracketed Layout entry gets a zero-length array.
						int n = lengths.GetValueOrDefault(name);
						var arr = Array.CreateInstance(type, n);
						for (int i = 0; i < n; i++) arr.SetValue(Part(named[name + "_" + i], type), i);
						f.SetValue(script, arr);
					}
				}
			// Windows stand 10 units in front of the menu camera.
			foreach (var go in named.Values.Where(g => g.transform.parent == null || g.transform.parent == root.transform))
			{
				// Windows made directly under the root and objects made for fields with no parent
				// both end here at local z 10; subwindows keep their parent window.
				go.transform.SetParent(root.transform, false);
				go.transform.localPosition = new Vector3(0, 0, 10);
			}

			translate.menu = menu;
			menu.translate_script = translate;
			// Flags are built from Languages in the same order, so index i of both arrays names
			// one language.
			translate.languages = Languages;
			translate.languages_flags = Languages.Select(Blank).ToArray();
			menu.game_version = "1.0";
			menu.color_light = Color.yellow;
			menu.renderer_color_white = Color.white;
			menu.renderer_color_red = new Color(1, 0, 0);
			menu.bar_a = new Material("bar_a");
			menu.bar_na = new Material("bar_na");
			// Six cars; car_names also sets how many car prefabs BuildPrefabs makes.
			menu.car_names = new[] { "Pickup", "Jeep", "Bus", "Monster", "Harvester", "Tank" };
			menu.cars_price = new[] { 500, 4000, 9000, 16000, 25000, 40000 };
			menu.mnozh_shop = new[] { 1f, 1.5f, 2f, 2.5f, 3f, 4f };
			menu.engine_upgrade = new[] { 600, 1500 };
			menu.wheels_upgrade = new[] { 400, 1200 };
			menu.fuel_upgrade = new[] { 300, 800, 1600 };
			menu.saw_upgrade = new[] { 2000 };
			menu.nitro_upgrade = new[] { 500, 1000, 2000, 4000 };
			menu.gun_upgrade = new[] { 1000, 2500, 5000 };
			menu.donate_table = new[] { 5000, 15000, 40000, 100000 };
			menu.stats_rank_points = new[] { 5000, 1000, 300, 50, 1 };
			menu.achievements_max_points = new[] { 0, 100, 10000, 20, 10, 5 };
			// Six flags, the same count as achievements_max_points.
			menu.achievements_status = new bool[6];
			menu.select_tracks_stars = Enumerable.Range(0, 4).Select(i => Blank("stars_" + i)).ToArray();
			menu.icons_nitro = Enumerable.Range(0, 6).Select(i => Blank("icon_nitro_" + i)).ToArray();
			menu.icons_gun = Enumerable.Range(0, 6).Select(i => Blank("icon_gun_" + i)).ToArray();
			menu.icons_otval = Enumerable.Range(0, 6).Select(i => Blank("icon_otval_" + i)).ToArray();
			menu.icons_wheels = Enumerable.Range(0, 9).Select(i => Blank("icon_wheels_" + i)).ToArray();

			// The frame counter, placed at the top left by a ScreenPoser.
			var fps = Obj("fps_counter", root.transform, Vector3.zero, typeof(FPSCounter), typeof(ScreenPoser)).GetComponent<FPSCounter>();
			fps.gui_text = fps.GetComponent<GUIText>();
			var poser = fps.GetComponent<ScreenPoser>();
			poser.uiCamera = root.GetComponent<Camera>();
			poser.position = new Vector2(0.05f, 0.95f);

			// Must come after car_names is set, since BuildPrefabs makes one car per name.
			BuildPrefabs(menu, Obj("prefabs", root.transform, Vector3.zero).transform);
		}

		/// <summary>
		/// Hands a field the object itself, its transform, or the component of the field's type,
		/// adding the component when absent; Collider is abstract, so a BoxCollider is added in its
		/// place.
		/// </summary>
		static object Part(GameObject go, Type type)
		{
			if (type == typeof(GameObject)) return go;
			if (type == typeof(Transform)) return go.transform;
			return go.GetComponent(type) ?? go.AddComponent(type == typeof(Collider) ? typeof(BoxCollider) : type);
		}

		/// <summary>What the scenes instantiate; kept under a hidden object, as assets are out of the scene.</summary>
		static void BuildPrefabs(Menu menu, Transform holder)
		{
			// The holder is inactive, so nothing under it is active in the hierarchy, and Game's
			// Find prefers an active object of the same name.
			holder.gameObject.SetActive(false);
			var sounds = Obj("sounds", holder, Vector3.zero, typeof(SoundScript));
			foreach (var f in typeof(SoundScript).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
				f.SetValue(sounds.GetComponent<SoundScript>(), AudioClip.Create(f.Name, 44100 * (f.Name.Contains("Music") ? 120 : 1), 1, 44100, false));
			menu.sounds = sounds;

			menu.prefab_cars = menu.car_names.Select((n, i) =>
			{
				var car = Obj("car_" + i, holder, new Vector3(0, 0.5f, 0), typeof(Renderer), typeof(BoxCollider), typeof(Rigidbody), typeof(AudioSource), typeof(JCar));
				car.tag = "Player";
				var engine = car.GetComponent<AudioSource>();
				// A one-second silent clip, looped.
				engine.clip = AudioClip.Create("engine", 44100, 1, 44100, false);
				engine.loop = true;
				return car;
			}).ToArray();

			var blood = Obj("blood", holder, Vector3.zero, typeof(Renderer), typeof(objDestructor));
			blood.layer = 18;
			// At the fixed 1/60 s step, 1.5 seconds is 90 frames.
			blood.GetComponent<objDestructor>().timeToDestruct = 1.5f;
			menu.prefab_blood = blood;

			menu.projector = Obj("projector", holder, Vector3.zero, typeof(ProjectorFollow));

			menu.prefab_hints = Enumerable.Range(0, 3).Select(i =>
			{
				var hint = Obj("hint_" + i, holder, Vector3.zero, typeof(TextMesh), typeof(objDestructor));
				hint.layer = 21;
				// Nine seconds, 540 frames.
				hint.GetComponent<objDestructor>().timeToDestruct = 9f;
				return hint;
			}).ToArray();

			var expl = Obj("explosion", holder, Vector3.zero, typeof(Renderer), typeof(MeshFilter), typeof(SpriteSheetAnimation));
			// Four UV entries for the quad's corners, all zero until something writes them.
			expl.GetComponent<MeshFilter>().sharedMesh = new Mesh { name = "quad", uv = new Vector2[4] };
			var anim = expl.GetComponent<SpriteSheetAnimation>();
			anim.sequence = Blank("explosion_sheet");
			// Four by two tiles make eight cells on the sheet.
			anim.xTiles = 4;
			anim.yTiles = 2;
			anim.loopAnimation = false;
			anim.autodestruct = true;
			menu.prefabs_expl = expl;

			menu.prefabs_zombie_parts1 = Obj("zombie_parts1", holder, Vector3.zero, typeof(Renderer));
			menu.prefabs_zombie_parts2 = Obj("zombie_parts2", holder, Vector3.zero, typeof(Renderer));
			menu.prefabs_zombie_parts3 = Obj("zombie_parts3", holder, Vector3.zero, typeof(Renderer));
		}

		static void BuildGarage()
		{
			// An empty object whose transform the garage camera gets as car_object.
			var place = Obj("car_place", null, Vector3.zero);
			var cam = Obj("garage_camera", null, new Vector3(0, 1, -4), typeof(Camera), typeof(CameraGarage1));
			// Tagged MainCamera, as in the race scene.
			cam.tag = "MainCamera";
			cam.GetComponent<CameraGarage1>().car_object = place.transform;
		}

		/// <summary>
		/// Objects stand along the x axis; the ground's centre at y -0.5 with height 1 puts its top
		/// at y 0, and scale 400 spans x from -200 to 200, covering everything placed from -30 to
		/// 120.
		/// </summary>
		static void BuildRace()
		{
			var cam = Obj("race_camera", null, new Vector3(10, 3, -20), typeof(Camera));
			cam.tag = "MainCamera";
			var ground = Obj("ground", null, new Vector3(0, -0.5f, 0), typeof(Renderer), typeof(BoxCollider));
			ground.transform.localScale = new Vector3(400, 1, 10);
			ground.layer = GroundLayer;

			// The box is 1.8 high with its centre at 0.9, so it rises from the walker's feet; the
			// collider and the Zombie script start disabled.
			Zombie Walker(string name, float x, int isForward)
			{
				var go = Obj(name, null, new Vector3(x, 0.05f, 0), typeof(Renderer), typeof(BoxCollider), typeof(Animation), typeof(Zombie));
				go.layer = ZombieLayer;
				var box = go.GetComponent<BoxCollider>();
				box.center = new Vector3(0, 0.9f, 0);
				box.size = new Vector3(0.6f, 1.8f, 0.6f);
				box.enabled = false;
				var z = go.GetComponent<Zombie>();
				z.ztr = go.transform;
				z.isForward = isForward;
				z.enabled = false;
				return z;
			}
			Walker("zombie1_low_b", 12, 1);
			Walker("zombie3", 20, 1);
			// The only walker with isForward -1, and the only one behind the start.
			Walker("zombie_runner", -30, -1);
			Walker("dog", 40, 1);

			var eggs = Obj("dog_eggs", null, new Vector3(60, 0.5f, 0), typeof(Renderer), typeof(BoxCollider), typeof(Animation), typeof(ZombieDogEggs));
			eggs.layer = ZombieLayer;
			eggs.GetComponent<ZombieDogEggs>().ztr = eggs.transform;
			eggs.GetComponent<ZombieDogEggs>().enabled = false;

			GameObject Barrel(string name, float x, bool isBarrel)
			{
				var go = Obj(name, null, new Vector3(x, 0.6f, 0), typeof(Renderer), typeof(BoxCollider), typeof(Rigidbody), typeof(barrel));
				// A trigger reports overlaps instead of colliding solidly.
				go.GetComponent<BoxCollider>().isTrigger = true;
				go.GetComponent<barrel>().isBarrel = isBarrel;
				return go;
			}
			Barrel("barrel", 8, true);
			Barrel("obstacle", 24, false);

			var bus = Obj("bus", null, new Vector3(80, 1.5f, 0), typeof(Renderer), typeof(BoxCollider), typeof(Rigidbody), typeof(bus));
			// The roof is a child, so it moves with the bus.
			bus.GetComponent<bus>().bus_go = Obj("bus_roof", bus.transform, new Vector3(0, 1, 0), typeof(Renderer));
			Obj("doors", null, new Vector3(90, 1, 0), typeof(Renderer), typeof(BoxCollider), typeof(Rigidbody), typeof(DoorsForest));
			var jump = Obj("jump", null, new Vector3(100, 0, 0), typeof(jump)).GetComponent<jump>();
			// Two rigidbodies one unit either side of the jump's centre.
			jump.part_1 = Obj("jump_part_1", jump.transform, new Vector3(-1, 0.5f, 0), typeof(Renderer), typeof(Rigidbody)).GetComponent<Rigidbody>();
			jump.part_2 = Obj("jump_part_2", jump.transform, new Vector3(1, 0.5f, 0), typeof(Renderer), typeof(Rigidbody)).GetComponent<Rigidbody>();
			Obj("barn", null, new Vector3(110, 5, 5), typeof(Renderer), typeof(RotateBarn));
			Obj("ship", null, new Vector3(120, 0, 5), typeof(Renderer), typeof(Ship));
			Obj("water", null, new Vector3(120, -0.2f, 5), typeof(Renderer), typeof(water));
			Obj("background", null, new Vector3(0, 10, 30), typeof(Renderer), typeof(bgscroll));
			Obj("title_glow", null, new Vector3(0, 6, 5), typeof(Renderer), typeof(main_animation)).GetComponent<main_animation>().time_delitel = 1f;
			// A second projector in the race scene itself; since the prefab one is inactive, Find
			// returns this one.
			Obj("projector", null, Vector3.zero, typeof(ProjectorFollow));
		}
	}
}

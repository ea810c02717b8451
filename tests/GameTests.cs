/*
 * Plays the example game end to end: each test resets the saved state through Start, drives the
 * game with text commands passed to Game.Run, and then reads the scene back through Host.Objects
 * by object name, checking TextMesh labels, renderer textures and materials, and PlayerPrefs.
 * Calling Game.Start again without the Start helper keeps the prefs the previous run wrote, which
 * is how the tests check that coins, sound, language and skins persist. Several tests also read
 * static game state directly, such as JCar.credits, Menu.instance_car and the SoundScript sources.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

// The engine stand-in is static: one game at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>Each test starts the game as the example does and plays it through the example's commands.</summary>
	public class GameTests
	{
		/// <summary>
		/// The culture is fixed because the language test shows the starting language follows it.
		/// DeleteAll and Save wipe whatever an earlier test left, and only then are the given ints
		/// seeded, so a test sees exactly its own prefs.
		/// </summary>
		internal static void Start(bool touch = false, params (string key, int value)[] prefs)
		{
			CultureInfo.CurrentCulture = new CultureInfo("en-US");
			PlayerPrefs.DeleteAll();
			foreach (var (key, value) in prefs) PlayerPrefs.SetInt(key, value);
			PlayerPrefs.Save();
			Game.Start(touch);
		}

		/// <summary>
		/// Each command's reply becomes one line of a single transcript, so a test can search the
		/// whole output or split it and take the last reply.
		/// </summary>
		static string Run(params string[] lines) => string.Join("\n", lines.Select(Game.Run));
		/// <summary>
		/// Gives the first object with that name, or null when none exists, which is how the tests
		/// check that an object was destroyed.
		/// </summary>
		internal static GameObject Obj(string name) => Host.Objects.FirstOrDefault(g => g.name == name);
		static string Text(string name) => Obj(name).GetComponent<TextMesh>().text;
		/// <summary>
		/// A missing object counts as hidden rather than throwing. activeInHierarchy also reads
		/// false when a parent is inactive.
		/// </summary>
		static bool Shown(string name) => Obj(name)?.activeInHierarchy == true;
		internal static string Texture(string name) => Obj(name).GetComponent<Renderer>().sharedMaterial.mainTexture.name;
		/// <summary>
		/// Collects the text of every TextMesh in the scene. DoesNotContain on this array matches a
		/// label whose whole text is "error".
		/// </summary>
		static string[] Labels => Host.Objects.Select(g => g.GetComponent<TextMesh>()).Where(t => t != null).Select(t => t.text).ToArray();

		[Fact]
		public void Start_ShowsTheMainMenuInEnglishWithTheSavedCoins()
		{
			Start(prefs: ("Coins", 1234));
			// On start the first window listed is main_menu, at an 800x480 screen in scene 0.
			Assert.StartsWith("scene 0\nscreen 800x480\nwindows: main_menu", Run("show"));
			Assert.Equal(1234, JCar.credits);
			Assert.Equal("Loading...", Text("menu_loading"));
			Assert.Equal("Version 1.0", Text("c_version"));
			Assert.DoesNotContain("error", Labels);
			// The saved 1234 coins appear on the garage label only after the desert track is
			// picked.
			Run("click main_start", "click select_desert");
			Assert.Equal("1234", Text("your_credits"));
		}

		[Fact]
		public void Options_ToggleSoundAndMusic_AndTheFifthMusicToggleAfterCreditsPaysABonus()
		{
			Start();
			// Credits are opened and closed before the options, as the test name ties the music
			// bonus to them.
			Run("click main_info", "click main_credits", "click c_exit", "click main_options", "click main_sound");
			// A pref of 1 means sound off: disable_sound is shown and, after a restart,
			// Menu.isSound reads false.
			Assert.Equal(1, PlayerPrefs.GetInt("isSound"));
			Assert.True(Shown("disable_sound"));
			Run("click main_music");
			Assert.Equal(1, PlayerPrefs.GetInt("isMusic"));
			Assert.False(SoundScript.MenuMusic.isPlaying);
			Run("click main_music");
			Assert.Equal(0, PlayerPrefs.GetInt("isMusic"));
			Assert.True(SoundScript.MenuMusic.isPlaying);
			// These are the third and fourth music clicks; no bonus yet, credits still 0. The
			// fifth then pays 5000, saves it as Coins and sets isLogs to 1.
			Run("click main_music", "click main_music");
			Assert.Equal(0, JCar.credits);
			Run("click main_music");
			Assert.Equal(5000, JCar.credits);
			Assert.Equal(5000, PlayerPrefs.GetInt("Coins"));
			Assert.Equal(1, PlayerPrefs.GetInt("isLogs"));
		}

		[Fact]
		public void InfoAndCredits_OpenAndClose()
		{
			Start();
			Run("click main_info");
			Assert.True(Shown("info_group"));
			Run("click main_credits");
			Assert.True(Shown("credits_window"));
			Assert.False(Shown("main_menu"));
			Assert.Equal("-Programming-", Text("c_programmer"));
			Run("click c_exit");
			Assert.True(Shown("main_menu"));
			Assert.False(Shown("credits_window"));
			// A second click on main_info hides the group the first click opened.
			Run("click main_info");
			Assert.False(Shown("info_group"));
		}

		[Fact]
		public void Language_APickRelabelsAndIsKept_AndAnUnknownSystemLanguageFallsBackToEnglish()
		{
			Start();
			Run("click main_options", "click main_language", "click German");
			Assert.True(Shown("main_menu"));
			Assert.Equal("German", Texture("current_language_flag"));
			Assert.DoesNotContain("error", Labels);
			Assert.Equal("Gesamten Fortschritt löschen?", Text("reset_profile"));
			// Restarted without the helper, so the saved German pick survives and the loading
			// label comes up translated.
			Game.Start(false);
			Assert.Equal("Lädt...", Text("menu_loading"));

			// The prefs are cleared first so no saved language is left, and the zh-CN culture
			// alone decides: it falls back to English.
			PlayerPrefs.DeleteAll();
			PlayerPrefs.Save();
			CultureInfo.CurrentCulture = new CultureInfo("zh-CN");
			Game.Start(false);
			Assert.Equal("Loading...", Text("menu_loading"));
			Assert.Equal("English", Texture("current_language_flag"));
		}

		[Fact]
		public void Achievements_ShowProgressStatsAndRankFromThePrefs()
		{
			Start(prefs: new[] { ("ach_1", 1200), ("ach_3", 7) });
			Run("click main_info", "click main_achieves");
			Assert.True(Shown("achievements"));
			// The 1200 kills show as 100/100, so progress is capped at the goal, while
			// stats_text_1 still shows the raw 1200.
			Assert.Equal("100/100", Text("achievements_text_1"));
			Assert.Equal(Menu.instance.ach_complete, Obj("achievements_mat_1").GetComponent<Renderer>().sharedMaterial.color);
			Assert.Equal("7/20", Text("achievements_text_3"));
			Assert.Equal("1200", Text("stats_text_1"));
			Assert.Equal("Slayer", Text("stats_rank"));
			Assert.Equal("Kill 100 zombies", Text("achieves_1"));
			Run("click ach_cancel");
			Assert.True(Shown("main_menu"));
		}

		[Fact]
		public void Rating_TheArrowsSwitchTheTableAndHideAtEitherEnd()
		{
			Start();
			Run("click main_info", "click main_rating");
			Assert.Equal("World", Text("rating_title"));
			// The tables run Friends, World, This week, Today, starting on World. An arrow hides
			// at its end: left on Friends, right on Today.
			Run("click rating_left");
			Assert.Equal("Friends", Text("rating_title"));
			Assert.False(Shown("rating_left"));
			Run("click rating_right");
			Assert.Equal("World", Text("rating_title"));
			Assert.True(Shown("rating_left"));
			Run("click rating_right", "click rating_right");
			Assert.Equal("Today", Text("rating_title"));
			Assert.False(Shown("rating_right"));
			Run("click rating_left");
			Assert.Equal("This week", Text("rating_title"));
			Run("click rating_exit");
			Assert.True(Shown("main_menu"));
			Assert.False(Shown("rating_window"));
		}

		[Fact]
		public void ResetProfile_CancelKeeps_ConfirmWipesAllButCarZeroAndTheRateMeCounter()
		{
			Start(prefs: new[] { ("Coins", 900), ("Car1.Bought", 1), ("Level3", 100), ("rate_me", 3) });
			Run("click main_options", "click main_reset");
			Assert.True(Shown("reset_window"));
			Run("click res_cancel");
			Assert.Equal(900, PlayerPrefs.GetInt("Coins"));
			// Confirming deletes the Coins key and zeroes the other progress (GetInt gives 0 for a
			// missing key). It writes Car0.Bought = 1 so the first car stays owned, and keeps
			// rate_me at 3.
			Run("click main_reset", "click res_ok");
			Assert.True(Shown("main_menu"));
			Assert.Equal(0, JCar.credits);
			Assert.False(PlayerPrefs.HasKey("Coins"));
			Assert.Equal(0, PlayerPrefs.GetInt("Car1.Bought"));
			Assert.Equal(0, PlayerPrefs.GetInt("Level3"));
			Assert.Equal(1, PlayerPrefs.GetInt("Car0.Bought"));
			Assert.Equal(3, PlayerPrefs.GetInt("rate_me"));
		}

		[Fact]
		public void Exit_EscapeAsksAndConfirmQuitsWithThePrefsSaved()
		{
			Start();
			Run("click main_options", "click main_sound", "key Escape");
			Assert.True(Shown("exit_window"));
			Run("click exit_cancel");
			Assert.False(Host.QuitRequested);
			Run("key Escape", "click exit_ok");
			Assert.True(Host.QuitRequested);
			// A fresh start reads the isSound = 1 written before quitting.
			Game.Start(false);
			Assert.False(Menu.isSound);
			Assert.Equal(1, PlayerPrefs.GetInt("isSound"));
		}

		[Fact]
		public void TrackSelect_LocksStarsAndTotal_FreeRide_AndTheUnblockPrompt()
		{
			Start(prefs: new[] { ("Level3", 1900), ("Level4", 0) });
			Run("click main_start");
			Assert.Equal("Story", Text("select_mode"));
			// With Level3 at 1900 and Level4 at 0, track 4 is unlocked and track 5 is still
			// locked.
			Assert.False(Shown("select_tracks_locks_4"));
			Assert.True(Shown("select_tracks_locks_5"));
			Assert.Equal("stars_2", Texture("select_tracks_stars_go_3"));
			Assert.Equal("Grand total: 1900", Text("select_grand_total"));

			Run("click select_bagdad");
			Assert.False(Shown("unblock_level"));
			// The unblock prompt shows only off iOS: the same click did nothing while is_iOS was
			// true.
			Menu.is_iOS = false;
			Run("click select_bagdad");
			Assert.True(Shown("unblock_level"));
			Assert.Contains("\n", Text("tr_unblock_level"));
			Run("click unblock_cancel", "click select_field");
			Assert.False(Shown("unblock_level"));

			// All five tracks have a score, so the menu switches to Free ride; the total is 5 × 5
			// = 25.
			Start(prefs: new[] { ("Level3", 5), ("Level4", 5), ("Level5", 5), ("Level6", 5), ("Level7", 5) });
			Run("click main_start");
			Assert.Equal("Free ride", Text("select_mode"));
			Assert.True(Menu.isFreeRide);
			Assert.Equal("Grand total: 25", Text("select_grand_total"));
		}

		[Fact]
		public void Garage_SwitchesCarsAndSellsACarASkinAndEachUpgrade_AndKeepsTheCoins()
		{
			Start(prefs: new[] { ("Coins", 20000), ("Level3", 100) });
			Run("click main_start", "click select_desert");
			Assert.Equal(2, Application.loadedLevel);
			foreach (var upgrade in new[] { "engine", "wheels", "fuel", "saw", "nitro", "gun" })
			{
				Run($"click up_{upgrade}_buy");
				Assert.True(Shown("confirm_window"));
				Run("click shop_ok");
			}
			// The upgrade prices are 600, 400, 300, 2000, 500 and 1000, which leaves 20000 − 4800
			// = 15200.
			Assert.Equal(20000 - 600 - 400 - 300 - 2000 - 500 - 1000, JCar.credits);
			Assert.Equal(1, PlayerPrefs.GetInt("Car0.Saw"));
			Assert.Equal("bar_a", Obj("bar_gun_0").GetComponent<Renderer>().sharedMaterial.name);

			Run("click up_next_car");
			// Switching cars must leave exactly one shadow projector. It follows the new car and
			// sits 2 units above it.
			var shadows = Host.Objects.Where(g => g.name == "projector(Clone)").ToArray();
			Assert.Single(shadows);
			Assert.Same(Menu.instance_car, shadows[0].GetComponent<ProjectorFollow>().car);
			Assert.Equal(Menu.instance_car.transform.position + Vector3.up * 2, shadows[0].transform.position);
			Assert.Equal("Jeep", Text("up_car_name"));
			Assert.Equal("4000", Text("up_car_cost"));
			Run("click buy_car");
			Assert.Equal("Jeep", Text("shop_item_title"));
			Run("click shop_ok", "click up_paint", "click skin_pro");
			Assert.True(Shown("buy_skin"));
			Assert.False(Shown("up_go"));
			Run("click buy_skin", "click shop_ok");
			Assert.True(Shown("up_go"));
			// 15200 − 4000 for the Jeep − 1200 for the skin = 10000, and a restart reads the same
			// 10000 back from prefs.
			Assert.Equal(15200 - 4000 - 1200, JCar.credits);

			Game.Start(false);
			Assert.Equal(10000, JCar.credits);
			// The skin is saved under the Jeep's index, 1.
			Assert.Equal(1, PlayerPrefs.GetInt("Car1.SkinBought"));
		}

		[Fact]
		public void Garage_TooFewCoinsOpensTheDonatePrompt_WhosePaymentButtonsPayNothing()
		{
			Start(prefs: ("Coins", 100));
			// 100 coins is below the 600 engine price, so the donate prompt opens instead of the
			// confirm window.
			Run("click main_start", "click select_desert", "click up_engine_buy");
			Assert.True(Shown("pre_donate_window"));
			Assert.False(Shown("confirm_window"));
			Run("click pre_donate_ok");
			Assert.True(Shown("donate_lines_iOS"));
			Assert.Equal("5000 coins", Text("donate_x_0"));
			// Pressing the payment buttons changes neither the credits nor the saved Coins.
			Run("click don_ok_0_ios", "click don_ok_3_ios");
			Assert.Equal(100, JCar.credits);
			Run("click donate_cancel");
			Assert.False(Shown("donate_window"));
			Assert.Equal(100, PlayerPrefs.GetInt("Coins"));
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void GarageCamera_ARightDragRaisesTheYawAndADownwardDragThePitch_AndAClickTurnsNothing(bool touch)
		{
			Start(touch);
			// The 5 s wait lets the camera settle before its angles are sampled.
			Run("click main_start", "click select_desert", "wait 5");
			var camera = Obj("garage_camera").transform;
			var before = camera.eulerAngles;
			Run("click up_fuel_buy");
			// A button click counts as a tap, not a drag, so the yaw must not move.
			Assert.Equal(before.y, camera.eulerAngles.y, 3);
			Run("drag 150 0");
			// DeltaAngle keeps the check right if the yaw wraps past 360.
			Assert.True(Mathf.DeltaAngle(before.y, camera.eulerAngles.y) > 10);
			Run("wait 5");
			before = camera.eulerAngles;
			Run("drag 0 -150");
			Assert.True(camera.eulerAngles.x - before.x > 5);
		}

		static void StartRace()
		{
			Start();
			Run("click main_start", "click select_desert", "click up_go");
		}

		[Fact]
		public void Race_StartsPausesContinuesAndExitsToTheGarage()
		{
			StartRace();
			Assert.Equal(3, Application.loadedLevel);
			Assert.True(Shown("car_0(Clone)"));
			Assert.Null(Obj("bus").GetComponent<Rigidbody>());
			Assert.True(SoundScript.RaceMusic.isPlaying);
			Run("key Escape");
			Assert.True(JCar.is_pause);
			Assert.True(Shown("pause"));
			// Pausing freezes time; continuing and exiting both restore a timeScale of 1.
			Assert.Equal(0, Time.timeScale);
			Run("click p_continue");
			Assert.False(JCar.is_pause);
			Assert.Equal(1, Time.timeScale);
			// A second Escape closes the pause, as p_continue does.
			Run("key Escape", "key Escape");
			Assert.False(Shown("pause"));
			Run("key Escape", "click p_exit");
			Assert.False(JCar.is_pause);
			Assert.Equal(2, Application.loadedLevel);
			Assert.True(Shown("upgrades"));
			Assert.Equal(1, Time.timeScale);
		}

		[Fact]
		public void Race_ABarrelPushedIntoAZombieKillsIt()
		{
			StartRace();
			// A barrel pushed at 10 units/s reaches the zombie within 0.5 s. Both are destroyed
			// and the kill scores 20, shown on a hint placed at the car's x.
			Run("push barrel 10 0 0", "wait 0.5");
			var car = Menu.instance_car.GetComponent<JCar>();
			Assert.Null(Obj("zombie1_low_b"));
			Assert.Null(Obj("barrel"));
			Assert.Equal(20, car.scores);
			Assert.Equal(1, car.kills);
			Assert.Equal("KILLED 20 POINTS", Text("hint_0(Clone)"));
			Assert.Equal(car.transform.position.x, Obj("hint_0(Clone)").transform.position.x);
			Assert.True(Shown("blood(Clone)"));
			Assert.True(Obj("blood(Clone)").GetComponent<Renderer>().material.color.a < 1);
			Assert.True(Shown("explosion(Clone)"));
			Assert.True(Shown("zombie_parts1(Clone)"));
			Assert.True(SoundScript.Expl.isPlaying);
			// Blood and explosion effects are gone 2 s later.
			Run("wait 2");
			Assert.Null(Obj("blood(Clone)"));
			Assert.Null(Obj("explosion(Clone)"));
		}

		[Fact]
		public void Race_ASlowObstacleKillsNothing_AndZombiesWalkOnTheGround()
		{
			StartRace();
			var walker = Obj("zombie3").transform.position;
			var runner = Obj("zombie_runner").transform.position;
			Run("push obstacle -2 0 0", "wait 3");
			Assert.True(Shown("zombie3"));
			Assert.Equal(0, Menu.instance_car.GetComponent<JCar>().scores);
			Assert.Equal(0.05f, Obj("zombie3").transform.position.y, 3);
			// The walker moves toward −x by 0.8 to 1 unit over the 3 s wait, about 0.3 units/s.
			// The runner moves toward +x by about 4.5, about 1.5 units/s.
			float walked = walker.x - Obj("zombie3").transform.position.x;
			float ran = Obj("zombie_runner").transform.position.x - runner.x;
			Assert.InRange(walked, 0.8f, 1f);
			Assert.InRange(ran, 4.4f, 4.6f);
		}

		[Fact]
		public void Race_TheDogDiesAndThePropsMove()
		{
			StartRace();
			Run("send dog DeathDog");
			Assert.Equal("death_01", Obj("dog").GetComponent<Animation>().current);
			Assert.False(Obj("dog").GetComponent<Collider>().enabled);
			float ship = Obj("ship").transform.position.z, barn = Obj("barn").transform.eulerAngles.z;
			Run("wait 1");
			float firstSecond = ship - Obj("ship").transform.position.z;
			Run("wait 3.2");
			Assert.Null(Obj("dog"));
			// The ship speeds up: in the 3.2 s after the first second it covers more than four
			// times the distance of that first second.
			Assert.True(ship - Obj("ship").transform.position.z - firstSecond > firstSecond * 4);
			// The barn turns at −13 degrees per second, so −54.6 degrees over the 4.2 s.
			Assert.Equal(-13 * 4.2f, Mathf.DeltaAngle(barn, Obj("barn").transform.eulerAngles.z), 1);
			// The water's texture offset is game time divided by 13, wrapped into 0 to 1.
			Assert.Equal(Mathf.Repeat(Time.time / 13, 1), Obj("water").GetComponent<Renderer>().material.mainTextureOffset.y, 3);
			Assert.Equal(3 * 0.002f, Obj("background").GetComponent<Renderer>().material.mainTextureOffset.y, 4);
			Assert.True(Obj("dog_eggs").transform.position.z > 1);
		}

		[Fact]
		public void Screen_AResizeReplacesThePosersAndRescalesTheMenuCamera_AndFTogglesFullScreen()
		{
			Start();
			var before = Obj("fps_counter").transform.position;
			Run("resize 640 480");
			// With a 640 screen width the menu camera's orthographic size goes from 5 to 6. Going
			// back to 800x480 restores both the size and the fps counter's place.
			Assert.Equal(6f, Menu.instance.cam_menu.orthographicSize);
			Assert.NotEqual(before, Obj("fps_counter").transform.position);
			Run("resize 800 480");
			Assert.Equal(5f, Menu.instance.cam_menu.orthographicSize);
			Assert.Equal(before, Obj("fps_counter").transform.position);
			// F switches to a 1920-wide full screen, and F again switches back.
			Run("key F");
			Assert.True(Screen.fullScreen);
			Assert.Equal(1920, Screen.width);
			Run("key F");
			Assert.False(Screen.fullScreen);
		}

		[Fact]
		public void Touch_ATapPressesAMenuButton()
		{
			Start(touch: true);
			Run("click main_options");
			Assert.True(Shown("options_group"));
		}

		[Fact]
		public void FpsCounter_Shows60()
		{
			Start();
			Run("wait 0.6");
			Assert.Equal("60", Obj("fps_counter").GetComponent<GUIText>().text);
		}

		[Theory]
		[InlineData("float 0 10", "10")]
		[InlineData("vec3 0,0,0 1,2,3", "(1, 2, 3)")]
		[InlineData("ang 350,0,0 10,0,0", "(370, 0, 0)")]
		[InlineData("dir 1,0,0 0,1,0", "(0, 1, 0)")]
		public void Springs_SettleOnTheirTarget(string spring, string settled)
		{
			Start();
			// The last transcript line is the spring's value after the 600 given to the command,
			// printed in en-US format.
			Assert.Equal(settled, Run($"spring {spring} 600").Split('\n').Last());
		}
	}
}

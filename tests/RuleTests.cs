/*
 * Checks single game rules through the same reset-then-command flow as GameTests, always with
 * mouse input, and two classes used on their own without a running game. Star textures on the
 * track select, the coin cap, and the garage tutorial are read from the scene after menu clicks.
 * IniParser and SpringFloat are built directly.
 */
using System.Linq;
using Example;
using ReadySprings;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The rules the jobs rest on: star bounds, the coin cap, the garage tutorial, the language file's parsing and the springs' damping.</summary>
	public class RuleTests
	{
		static void Start(params (string key, int value)[] prefs) => GameTests.Start(false, prefs);
		static GameObject Obj(string name) => GameTests.Obj(name);

		[Fact]
		public void Stars_AreAwardedOnlyAboveEachThreshold()
		{
			// The thresholds differ per track: 3801 earns three stars on track 4, while 4501 earns
			// only two on track 7. Any score above 0 on track 5 earns one star.
			Start(("Level3", 2000), ("Level4", 3801), ("Level5", 1), ("Level6", 0), ("Level7", 4501));
			Game.Run("click main_start");
			string Stars(int track) => GameTests.Texture("select_tracks_stars_go_" + track);
			Assert.Equal("stars_2", Stars(3));
			Assert.Equal("stars_3", Stars(4));
			Assert.Equal("stars_1", Stars(5));
			Assert.Equal("stars_0", Stars(6));
			Assert.Equal("stars_2", Stars(7));
		}

		[Fact]
		public void Coins_AreCappedAndTheExcessIsKeptUnderLimit()
		{
			Start(("Coins", 999000), ("Limit", 100));
			Game.Run("click main_start");
			Game.Run("click select_desert");
			// StartDonate(0) adds 5000: 999000 + 5000 = 1004000 is capped to 999999, and the
			// excess of 4001 is added to Limit, giving 4101.
			Menu.instance.StartDonate(0);
			Assert.Equal(999999, JCar.credits);
			Assert.Equal(999999, PlayerPrefs.GetInt("Coins"));
			Assert.Equal(100 + 4001, PlayerPrefs.GetInt("Limit"));
			Assert.Equal("999999", Obj("your_credits").GetComponent<TextMesh>().text);
		}

		[Fact]
		public void GarageTutorial_HighlightsTheFirstWheelsOnlyWhenAffordable()
		{
			// 399 is one coin short of the 400 wheels price, so the tutorial stays off; at 400 it
			// appears.
			Start(("Coins", 399));
			Game.Run("click main_start");
			Game.Run("click select_desert");
			Assert.False(Obj("tutorial_garage").activeSelf);

			Start(("Coins", 400));
			Game.Run("click main_start");
			Game.Run("click select_desert");
			Assert.True(Obj("tutorial_garage").activeSelf);
			// The tutorial pulls the wheels button forward to z −2. Clicking it puts the button
			// back at 0 and opens the purchase confirm.
			Assert.Equal(-2f, Obj("up_wheels_buy").transform.localPosition.z);
			Assert.Contains("\n", Obj("tr_tutorial_garage").GetComponent<TextMesh>().text);
			Game.Run("click up_wheels_buy");
			Assert.False(Obj("tutorial_garage").activeSelf);
			Assert.Equal(0f, Obj("up_wheels_buy").transform.localPosition.z);
			Assert.True(Obj("confirm_window").activeSelf);

			// The tutorial is skipped once the first car already has wheels.
			Start(("Coins", 400), ("Car0.Wheels", 1));
			Game.Run("click main_start");
			Game.Run("click select_desert");
			Assert.False(Obj("tutorial_garage").activeSelf);
		}

		[Fact]
		public void IniParser_ReadsASectionInFileOrderAndGivesNothingForWhatIsMissing()
		{
			// Built with no path, so it reads the game's own language file. Keys come back in file
			// order: 78 of them for English, starting with VERSION.
			var ini = new IniParser();
			var keys = ini.EnumSection("English");
			Assert.Equal("VERSION", keys[0]);
			Assert.Equal(78, keys.Length);
			Assert.Equal("Special thanks", ini.GetSetting("English", "SPECIAL_THANKS"));
			Assert.Equal("Programmierung", ini.GetSetting("German", "PROGRAMMING"));
			// A missing key gives null and a missing section gives an empty array; neither throws.
			Assert.Null(ini.GetSetting("English", "MISSING"));
			Assert.Empty(ini.EnumSection("Missing"));
		}

		[Fact]
		public void SpringParams_DampingFollowsANewForceUnderTheSameRatio()
		{
			var spring = new SpringFloat();
			// SetParams recomputes the damping. Both cases fit 2 × ratio × √force: 2 × 1 × 10 =
			// 20, and 2 × 1 × 20 = 40.
			spring.SetParams(new SpringParams(100, 1));
			Assert.Equal(20, spring.damping);
			spring.SetParams(new SpringParams(400, 1));
			Assert.Equal(40, spring.damping);
		}
	}
}

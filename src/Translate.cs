/*
 * Localizes the menu: at Start it picks the saved language or the system language, loads that
 * language's key/value section through IniParser into a static dictionary, and writes translated
 * strings into every assigned TextMesh via Menu's translate methods. GlobalTranslate can be called
 * again to switch language and also sets the flag shown on current_language_flag. Start also sets
 * which main-menu buttons are visible and hides both store links.
 */
using UnityEngine;
using System.Collections.Generic;

public class Translate : MonoBehaviour {
	public Menu menu = null;
	/// <summary>
	/// Parallel to languages_flags: flag i belongs to language name i, and GlobalTranslate refuses
	/// to run if the lengths differ.
	/// </summary>
	public string[] languages;
	public Texture[] languages_flags;
	/// <summary>
	/// Static, so the current translations are shared by all instances and persist across scene
	/// loads until the next Localize.
	/// </summary>
	public static Dictionary<string, string> words =  new Dictionary<string, string>();
	public TextMesh tutorial = null;
	public TextMesh results = null;
	public TextMesh credits = null;
	public TextMesh c_version = null;
	public TextMesh c_programmer = null;
	public TextMesh c_art = null;
	public TextMesh c_producing = null;
	public TextMesh c_music = null;
	public TextMesh c_sounds = null;
	public TextMesh c_testing = null;
	public TextMesh c_thanks = null;
	public TextMesh c_porting = null;
	public TextMesh pause = null;
	public TextMesh reset_profile = null;
	public TextMesh game_mode = null;
	public TextMesh loading = null;
	/// <summary>
	/// Index 0 is never written; entries from 1 get keys ACH_1, ACH_2 and so on, and achieves_prize
	/// must be at least as long.
	/// </summary>
	public TextMesh[] achieves = null;
	public TextMesh[] achieves_prize = null;
	public TextMesh buy = null;
	public TextMesh exit = null;
	public TextMesh continue_ = null;
	public TextMesh final_title = null;
	public TextMesh distance = null;
	public TextMesh kills = null;
	public TextMesh coins = null;
	public TextMesh points = null;
	public TextMesh exit_title = null;
	public TextMesh stats = null;
	/// <summary>
	/// Index 0 is never written; entry i gets key STATS_i.
	/// </summary>
	public TextMesh[] stats_table = null;
	public TextMesh stats_1 = null;
	public TextMesh stats_2 = null;
	public TextMesh stats_3 = null;
	public TextMesh stats_4 = null;
	public TextMesh stats_5 = null;
	public TextMesh rank_text = null;
	public TextMesh skin_title;
	public TextMesh don_item_text;
	public TextMesh harv_module_text;
	public TextMesh[] donate_x = null;
	public TextMesh donate_all = null;
	public GameObject main_menu_social_buttons = null;
	public Renderer current_language_flag = null;
	public GameObject main_options_button = null;
	public Transform main_sound_butt = null;
	public Transform main_music_butt = null;
	public Transform main_reset_butt = null;
	public GameObject main_info_button = null;
	public Transform main_language_butt = null;
	public Transform main_achieves_butt = null;
	public Transform main_credits_butt = null;
	// Use this for initialization
	void Start () {
		// An empty saved value counts as unset and falls back to the system language enum name,
		// such as English.
		if (PlayerPrefs.HasKey("lang") && PlayerPrefs.GetString("lang") != string.Empty)
		{
			GlobalTranslate (PlayerPrefs.GetString("lang"));
		}
		else
		{
			GlobalTranslate (Application.systemLanguage.ToString());
		}
		main_menu_social_buttons.SetActive(false);
		main_info_button.SetActive(true);
		main_options_button.SetActive(true);

		menu.go_to_google_play.gameObject.SetActive(false);
		menu.go_to_appstore.gameObject.SetActive(false);
	}
	
	public void GlobalTranslate(string lang)
	{
		if (languages.Length != languages_flags.Length )
		{
			Debug.LogError("lang failed");
			return;
		}
		
		string tmpLang = string.Empty;
		// The loop has no break, so with duplicate names the last match sets the flag.
		for (int i = 0; i < languages.Length; i++)
		{
			if (languages[i] == lang)
			{
				tmpLang = lang;
				current_language_flag.material.mainTexture = languages_flags[i];
			}
		}
		if (tmpLang != string.Empty)
		{
			Localize(tmpLang);
		}
		else
		{
			// Unknown names fall back to English and to the flag at index 1, so at least two flags
			// are needed.
			Localize("English");
			current_language_flag.material.mainTexture = languages_flags[1];
		}
	}
	
	public void Localize(string language)
	{
		// Cleared first so keys from the previous language do not linger; Dictionary.Add throws if
		// a section lists a key twice.
		words.Clear();
		IniParser iniParser = new IniParser();
		string[] stringEnum = iniParser.EnumSection(language);
		foreach(string w in stringEnum)
			words.Add(w, iniParser.GetSetting(language, w));
		SetWords();
	}
	private void SetWords()
	{
		don_item_text.text	= menu.DoTranslate("BTN_DONATE");
		tutorial.text		= menu.DoTranslate("TUTORIAL");
		credits.text		= menu.DoTranslate("CREDITS");
		reset_profile.text	= menu.DoTranslate("RESET_PROFILE");
		// The same loading string also goes to Menu's own loading label.
		loading.text		= menu.menu_loading.text = menu.DoTranslate("LOADING");
		results.text		= menu.DoTranslate("RESULTS");

		pause.text			= menu.DoTranslate("PAUSE");
		buy.text			= menu.DoTranslate("BUY");
		exit.text			= menu.DoTranslate("EXIT");
		continue_.text		= menu.DoTranslate("CONTINUE");
		final_title.text	= menu.DoTranslate("FINAL_TITLE");
		distance.text		= menu.DoTranslate("DISTANCE");
		kills.text			= menu.DoTranslate("KILLS");
		coins.text			= menu.DoTranslate("COINS");
		points.text			= menu.DoTranslate("POINTS1");
		exit_title.text		= menu.DoTranslate("REALLY_EXIT");
		stats.text			= menu.DoTranslate("STATS");
		rank_text.text		= menu.DoTranslate("RANK_TEXT");
		skin_title.text		= menu.DoTranslate("SELECT_SKIN");

		// The version line is the translated label, a space and menu.game_version; the credit
		// headings below are wrapped in hyphens.
		c_version.text		= menu.DoTranslate("VERSION")		+ " " + menu.game_version;
		c_programmer.text	= "-" + menu.DoTranslate("PROGRAMMING")			+ "-";
		c_art.text			= "-" + menu.DoTranslate("ART")					+ "-";
		c_producing.text	= "-" + menu.DoTranslate("PRODUCING")			+ "-";
		c_music.text		= "-" + menu.DoTranslate("MUSIC")				+ "-";
		c_sounds.text		= "-" + menu.DoTranslate("SOUNDS")				+ "-";
		c_porting.text		= "-" + menu.DoTranslate("PORTING")				+ "-";
		c_testing.text		= "-" + menu.DoTranslate("TESTING")				+ "-";
		c_thanks.text		= "-" + menu.DoTranslate("SPECIAL_THANKS")		+ "-";

		harv_module_text.text = menu.DoTranslate("HARV_MODULE");

		TranslateDonate();
		TranslateAchieves();
		TranslateStats();
	}
	private void TranslateDonate()
	{

		// Donate labels start at index 0 and pass that index to DoTranslateDonate with key
		// DONATE_X.
		for (int i = 0; i < donate_x.Length; i++) {
						
				donate_x[i].text = 
						menu.DoTranslateDonate("DONATE_X", i );
		}
		donate_all.text = menu.DoTranslate ("DONATE_ALL");
	}
	private void TranslateAchieves()
	{
		for (int i = 1; i < achieves.Length; i++) {
			
			achieves[i].text = 
				menu.DoTranslateAchievs ("ACH_" + i, i);
			achieves_prize[i].text =
				menu.DoTranslate ("ACH_" + i + "_PRIZE");
		}
	}
	private void TranslateStats()
	{
	for (int i = 1; i < stats_table.Length; i++)stats_table[i].text = menu.DoTranslate("STATS_"+i);
	}
}

/*
 * Pins down the rules the game's jobs rest on, each by setting statics, saved PlayerPrefs or scene
 * objects directly and then calling the rule or stepping frames. It covers how checkFinal ends a
 * level, star records and points, granting bought products, world unlocking, level order, help
 * prompts, advert list parsing and picking, stations, derailing, the solution replay and world
 * chains. Private fields are read through reflection, and tests restart the level between cases so
 * earlier changes do not carry over.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using com.melrotia.AndroidPluginInApp;
using static Play;

/// <summary>The rules, branches and error paths the jobs rest on.</summary>
public class RuleTests
{
	/// <summary>
	/// Reads the private static error_cause that checkFinal sets to name why a level was lost.
	/// </summary>
	static string Cause() { return (string)GetStatic(typeof(WorldUpdater), "error_cause"); }

	[Fact]
	public void CheckFinalJudgesWinsAndEachLoss()
	{
		// The train's flags are set by hand so each outcome of checkFinal is checked without
		// playing the level; 0 means not yet decided.
		WorldUpdater level = StartLevel();
		TrainMovement train = Find<TrainMovement>("train");
		Assert.Equal(0, level.checkFinal());
		train.finalizado = train.finalizado_ok = true;
		// With both end flags set, three passengers in slot 0 gives 2 and two gives 1 with cause
		// MISSING_PASSENGERS, so this level needs three.
		WorldUpdater.passengers_earned[0] = 3;
		Assert.Equal(2, level.checkFinal());
		WorldUpdater.passengers_earned[0] = 2;
		Assert.Equal(1, level.checkFinal());
		Assert.Equal("MISSING_PASSENGERS", Cause());
		WorldUpdater.passengers_earned[0] = 3;
		train.finalizado_ok = false;
		Assert.Equal(1, level.checkFinal());
		train.finalizado = false;
		train.descarrilado = 1;
		// A train with descarrilado set is a loss only once tiempo_descarrilado reaches 3: at 2.9
		// checkFinal still returns 0, at 3 it returns 1.
		train.tiempo_descarrilado = 2.9f;
		Assert.Equal(0, level.checkFinal());
		train.tiempo_descarrilado = 3;
		Assert.Equal(1, level.checkFinal());
		train.descarrilado = 0;
		train.finalizado = train.finalizado_ok = true;
		// gold_earned 9 against targetMoney 10 loses with NOT_ENOUGH_MONEY, the same shortfall
		// reads NOT_ENOUGH_BEER once currentWorld is 3, and 10 of 10 wins, so the target is met at
		// equality.
		level.targetMoney = 10;
		WorldUpdater.gold_earned = 9;
		Assert.Equal(1, level.checkFinal());
		Assert.Equal("NOT_ENOUGH_MONEY", Cause());
		MainMenu.currentWorld = 3;
		Assert.Equal(1, level.checkFinal());
		Assert.Equal("NOT_ENOUGH_BEER", Cause());
		WorldUpdater.gold_earned = 10;
		Assert.Equal(2, level.checkFinal());
	}

	[Fact]
	public void ResultsGiveStarsByTapsKeepTheBestRecordAndTopUpPoints()
	{
		// With minClicks 0 the solve stores 3 under LevelComplete_0_1, draws two star objects and
		// tops up 25 points.
		StartLevel().minClicks = 0;
		SolveLevel();
		Assert.Equal(3, PlayerPrefs.GetInt("LevelComplete_0_1"));
		Assert.Equal(2, Count("star"));
		Assert.Equal(25, TapjoyPlugin.QueryTapPoints());

		StartLevel();
		// A stored 4 beats the new result, so the record is kept and no points are added.
		PlayerPrefs.SetInt("LevelComplete_0_1", 4);
		Find<WorldUpdater>("Main Camera").minClicks = 0;
		SolveLevel();
		Assert.Equal(4, PlayerPrefs.GetInt("LevelComplete_0_1"));
		Assert.Equal(0, TapjoyPlugin.QueryTapPoints());

		StartLevel();
		// Here minClicks keeps the level's own value and the solve records 4, which replaces the
		// stored 2 and tops up 40 points, shown as a message.
		PlayerPrefs.SetInt("LevelComplete_0_1", 2);
		SolveLevel();
		Assert.Equal(4, PlayerPrefs.GetInt("LevelComplete_0_1"));
		Assert.Equal(40, TapjoyPlugin.QueryTapPoints());
		Seen("You earned 40 coins!");
	}

	[Fact]
	public void CheckInAppsGrantsOnePurchaseAtATimeInOrder()
	{
		Start();
		// A purchase started but not bought leaves purchased(4) false, and CheckInApps returns -1
		// when there is nothing to grant.
		inApp.purchase(4);
		Assert.False(inApp.purchased(4));
		Assert.Equal(-1, WorldUpdater.CheckInApps());
		AndroidPluginInApp.MarkBoughtForTest("tt_iap_solution_unlimited");
		AndroidPluginInApp.MarkBoughtForTest("tt_iap_solution");
		int before = PlayerPrefs.GetInt("solutionsLeft");
		// Two products are bought, yet each call grants only one and not in the order they were
		// marked: first 4, adding 5 solutionsLeft, then 10, setting 99999 and the unlimited flag,
		// then -1.
		Assert.Equal(4, WorldUpdater.CheckInApps());
		Assert.Equal(before + 5, PlayerPrefs.GetInt("solutionsLeft"));
		Assert.Equal(10, WorldUpdater.CheckInApps());
		Assert.Equal(99999, PlayerPrefs.GetInt("solutionsLeft"));
		Assert.Equal(1, PlayerPrefs.GetInt("solutionsUnlimited"));
		Assert.Equal(-1, WorldUpdater.CheckInApps());
		AndroidPluginInApp.MarkBoughtForTest("tt_iap_ultimate_value_pack_m");
		// The ultimate value pack returns 24 and sets Everything_Unlocked, which allWorldsUnlocked
		// then honours.
		Assert.Equal(24, WorldUpdater.CheckInApps());
		Assert.Equal(1, PlayerPrefs.GetInt("Everything_Unlocked"));
		Assert.True(MainMenu.allWorldsUnlocked());
	}

	[Fact]
	public void CompletedTransactionsGrantTheirProduct()
	{
		Start();
		MainMenu menu = Find<MainMenu>("MainMenu");
		int skips = PlayerPrefs.GetInt("skipsLeft");
		// Each completed product gets its own reward: 45 more skips, 9999 slow motions with the
		// unlimited flag, and for the germany pack only World_3_Unlocked, leaving world 2 locked,
		// plus a logged shop event.
		menu.didCompleteTransaction("tt_iap_skip_level_45");
		Assert.Equal(skips + 45, PlayerPrefs.GetInt("skipsLeft"));
		menu.didCompleteTransaction("tt_iap_slowmotion_unlimited");
		Assert.Equal(9999, PlayerPrefs.GetInt("slowMotionsLeft"));
		Assert.Equal(1, PlayerPrefs.GetInt("slowMotionsUnlimited"));
		menu.didCompleteTransaction("tt_iap_germany_level_pack_i");
		Assert.Equal(1, PlayerPrefs.GetInt("World_3_Unlocked"));
		Assert.Equal(0, PlayerPrefs.GetInt("World_2_Unlocked"));
		Assert.True(Logged("Shop-ItemBought {Params=tt_iap_germany_level_pack_i}"));
	}

	[Fact]
	public void WorldsUnlockForWorldZeroPaidBuildsTheirChainOrEverything()
	{
		Start();
		string device = SystemInfo.deviceUniqueIdentifier;
		// World 0 is open from the start; world 1 needs a TJWorld1 chain built for world 1 with
		// this device's identifier, so chains from another device or for world 2 are refused.
		Assert.True(MainMenu.isWorldUnlocked(0));
		Assert.False(MainMenu.isWorldUnlocked(1));
		PlayerPrefs.SetString("TJWorld1", EncDec.getWorldChain(1, "WORLD_CHAIN_SALT", "another-device"));
		Assert.False(MainMenu.isWorldUnlocked(1));
		PlayerPrefs.SetString("TJWorld1", EncDec.getWorldChain(2, "WORLD_CHAIN_SALT", device));
		Assert.False(MainMenu.isWorldUnlocked(1));
		PlayerPrefs.SetString("TJWorld1", EncDec.getWorldChain(1, "WORLD_CHAIN_SALT", device));
		// A valid chain also stores World_1_Unlocked and sets worldRecentlyUnlocked, while
		// allWorldsUnlocked stays false.
		Assert.True(MainMenu.isWorldUnlocked(1));
		Assert.Equal("World_1_Unlocked", MainMenu.worldRecentlyUnlocked);
		Assert.Equal(1, PlayerPrefs.GetInt("World_1_Unlocked"));
		Assert.False(MainMenu.allWorldsUnlocked());
		// unlockAllLevels 1 opens every world; back at 0, a non-lite build still opens world 3,
		// and in the lite build buying the all-levels product does.
		GlobalData.unlockAllLevels = 1;
		Assert.True(MainMenu.isWorldUnlocked(2) && MainMenu.allWorldsUnlocked());
		GlobalData.unlockAllLevels = 0;
		GlobalData.isLite = false;
		Assert.True(MainMenu.isWorldUnlocked(3));
		GlobalData.isLite = true;
		AndroidPluginInApp.MarkBoughtForTest("tt_iap_unlock_levels_all_m");
		Assert.True(MainMenu.allWorldsUnlocked());
	}

	/// <summary>
	/// Sets the current world and level, asks for the next level, then runs one frame before the
	/// caller reads the loaded scene.
	/// </summary>
	static void NextFrom(int world, int level)
	{
		MainMenu.currentWorld = world;
		MainMenu.currentLevel = level;
		MainMenu.loadNextLevel();
		Engine.Frame();
	}

	[Fact]
	public void LoadNextLevelTakesEachBranch()
	{
		StartLevel();
		// With world_unlocked true the branches are: 1 goes to industrial_02, 4 moves to 5 through
		// intro_level, 20 first stops at state 11 and a second call goes on to industrial_21, 24
		// stops at state 11 and then moves to world 1's intro, and world 3 level 20 reaches state
		// 9.
		MainMenu.world_unlocked = true;
		NextFrom(0, 1);
		Assert.Equal("industrial_02", Application.loadedLevelName);
		NextFrom(0, 4);
		Assert.Equal(5, MainMenu.currentLevel);
		Assert.Equal("intro_level", Application.loadedLevelName);
		NextFrom(0, 20);
		Assert.Equal(11, MainMenu.state);
		Assert.Equal(20, MainMenu.currentLevel);
		NextFrom(0, 20);
		Assert.Equal("industrial_21", Application.loadedLevelName);
		NextFrom(0, 24);
		Assert.Equal(11, MainMenu.state);
		Assert.Equal(0, MainMenu.currentWorld);
		NextFrom(0, 24);
		Assert.Equal(1, MainMenu.currentWorld);
		Assert.Equal("intro_level", Application.loadedLevelName);
		NextFrom(3, 20);
		Assert.Equal(9, MainMenu.state); // the credits roll
	}

	[Fact]
	public void TheHelpBubbleComesOnTriesFourSevenAndTen()
	{
		Start();
		// Each try count 1 to 10 is stored for level 0_1 with get_info_tutorial_help reset to
		// false before asking, so each count is judged alone; only 4, 7 and 10 show the bubble.
		bool[] shown = Enumerable.Range(1, 10).Select(t =>
		{
			PlayerPrefs.SetInt("TriesLevel_0_1", t);
			SetStatic(typeof(WorldUpdater), "get_info_tutorial_help", false);
			return WorldUpdater.showTutorialHelp();
		}).ToArray();
		Assert.Equal(new[] { 4, 7, 10 }, Enumerable.Range(1, 10).Where(t => shown[t - 1]));
	}

	/// <summary>
	/// Holds the plug-in from the latest AdvertsFrom scene; AdvertList reads its private list from
	/// here, so it is only meaningful after AdvertsFrom.
	/// </summary>
	static AdvertPlugin adverts;

	/// <summary>An advert plug-in whose list comes from a file, with two defaults sharing 0 and 1.</summary>
	static AdvertPlugin AdvertsFrom(string list)
	{
		// The list is written to a temp file named with the process id and served through a file
		// URL, so each test process reads its own list.
		string file = Path.Combine(Path.GetTempPath(), "advert-list-" + System.Environment.ProcessId + ".txt");
		File.WriteAllText(file, list);
		Engine.RegisterScene("advert_test", () =>
		{
			GameObject go = new GameObject("adverts");
			GameObject display = new GameObject("display");
			display.AddComponent<Renderer>();
			adverts = go.AddComponent<AdvertPlugin>();
			adverts.m_advertDisplay = display;
			adverts.m_fetchAdvertDataURL = "file://" + file;
			adverts.guiStyle = new GUIStyle();
			// Two defaults get shares 0 and 1 and textures advert_1 and advert_2 in that order.
			adverts.m_advertDefaults = new[] { 0f, 1f }.Select((share, i) =>
			{
				AdvertBase a = go.AddComponent<AdvertBase>();
				a.m_percentage = share;
				a.m_texture = (Texture)Resources.Load("Textures/advert_" + (i + 1));
				return a;
			}).ToArray();
		});
		Engine.LoadScene("advert_test");
		// m_doneFetchingAdverts is private, so the wait reads it by reflection until the fetch has
		// finished.
		Until(() => (bool)typeof(AdvertPlugin).GetField("m_doneFetchingAdverts", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(adverts), Download);
		return adverts;
	}

	static System.Collections.ArrayList AdvertList() { return (System.Collections.ArrayList)typeof(AdvertPlugin).GetField("m_adverts", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(adverts); }

	[Fact]
	public void AdvertListsParseAndTheWeightedPickShowsAfterTheTaps()
	{
		Start();
		string png = "file://" + Path.Combine(System.AppContext.BaseDirectory, "Resources", "Textures", "advert_1.png");
		// Without override the one parsed entry sits beside the two defaults, giving 3, and the
		// tap count stays 15.
		AdvertsFrom("location^" + png + "^percentage^0^link^L1");
		Assert.Equal(3, AdvertList().Count);
		Assert.Equal(15, adverts.m_totalTapsToShowAdvert);
		// With override the defaults are dropped, leaving the two parsed entries; totaltaps 2
		// means the first ShowAdvert shows nothing and the second opens the menu, whose tap opens
		// L1, the entry with share 1.
		AdvertsFrom("override^true^totaltaps^2^location^" + png + "^percentage^1^link^L1^location^" + png + "^percentage^0^link^L2");
		Assert.Equal(2, AdvertList().Count);
		UntilAdvertImages(adverts);
		adverts.ShowAdvert();
		Assert.False(adverts.getMenuIsShowing());
		adverts.ShowAdvert();
		Assert.True(adverts.getMenuIsShowing());
		Do("tap 640 600");
		Assert.True(Logged("[OpenURL] L1"));
		// An empty list keeps only the defaults, and after 15 taps the display shows advert_2, the
		// default with share 1; markup in place of a list falls back the same way.
		AdvertsFrom("");
		Assert.Equal(2, AdvertList().Count);
		for (int i = 0; i < 15; i++) adverts.ShowAdvert();
		Assert.Equal("advert_2", GameObject.Find("display").renderer.material.mainTexture.name);
		AdvertsFrom("<html>");
		UntilAdvertImages(adverts);
		for (int i = 0; i < 15; i++) adverts.ShowAdvert();
		Assert.True(adverts.getMenuIsShowing());
		// Shares that leave part of the roll uncovered still show an advert.
		AdvertsFrom("override^true^totaltaps^1^location^" + png + "^percentage^0^link^L1");
		UntilAdvertImages(adverts);
		adverts.ShowAdvert();
		Assert.True(adverts.getMenuIsShowing());
		// A comma-decimal device reads shares as the server writes them; a bad tap count is passed over.
		CultureInfo culture = CultureInfo.CurrentCulture;
		// The culture is restored in finally so later tests do not run with comma decimals; 0.5
		// still parses as a half and the non-numeric tap count leaves 15.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try { AdvertsFrom("override^true^location^" + png + "^percentage^0.5^link^L1^totaltaps^many"); }
		finally { CultureInfo.CurrentCulture = culture; }
		Assert.Equal(0.5f, ((AdvertBase)AdvertList()[0]).m_percentage);
		Assert.Equal(15, adverts.m_totalTapsToShowAdvert);
	}

	[Fact]
	public void StationsLeaveUncolouredTrainsAndWagonsAlone()
	{
		StartLevel();
		TrainMovement train = Find<TrainMovement>("train");
		// A colour 0 train whose line ends inside the station stops finalizado but not
		// finalizado_ok, earns no passengers and logs no exception.
		train.color = 0;
		// Its line ends inside the station, where it stands still.
		GameObject.Find("line_end").transform.position = GameObject.Find("station").transform.position;
		Do("tap 640 400");
		Until(() => train.finalizado);
		Do("wait 1");
		Assert.False(train.finalizado_ok);
		Assert.Equal(0, WorldUpdater.passengers_earned.Sum());
		Assert.False(Logged("Exception"));
		StartLevel();
		train = Find<TrainMovement>("train");
		// A wagon ends outside the station and earns no passengers.
		train.is_wagon = true;
		Do("tap 640 400");
		Until(() => train.finalizado);
		Assert.False(train.is_in_station);
		Assert.Equal(0, WorldUpdater.passengers_earned.Sum());
	}

	[Fact]
	public void TrainsThatMeetDerailAndTheLevelIsLostThreeSecondsLater()
	{
		StartLevel();
		// A second TrainMovement tagged Player is placed at z -5, turned 180 degrees, with a box
		// collider 2 long, so the train runs into it.
		GameObject other = new GameObject("other train");
		other.tag = "Player";
		other.transform.position = new Vector3(0, 0, -5);
		other.transform.rotation = Quaternion.Euler(0, 180, 0);
		other.AddComponent<BoxCollider>().size = new Vector3(1, 1, 2);
		other.AddComponent<TrainMovement>();
		TrainMovement train = Find<TrainMovement>("train");
		Do("tap 640 400");
		Until(() => train.descarrilado == 1);
		// Derailing stops the train at once, but the level only finishes about three seconds
		// later, with end set to 1.
		Assert.Equal(0f, train.vel_act);
		Assert.False(WorldUpdater.finished);
		Until(() => WorldUpdater.finished, 4);
		Assert.InRange(train.tiempo_descarrilado, 3, 3.1f);
		Assert.Equal(1, WorldUpdater.end);
	}

	[Fact]
	public void TheReplayTapsOnTimeAndIgnoresThePlayer()
	{
		StartLevel();
		Tap("pause");
		Tap("SOLUTION");
		// Shortly before the replay's tap a player click on the station is ignored: num_clicks
		// stays 0 and the highlight's green matches red; 0.3 s later the replay's own tap has
		// counted.
		Program.Run(Scenes.SolutionTapTime - 1.2f);
		Engine.Click("station");
		Assert.Equal(0, WorldUpdater.num_clicks);
		Assert.Equal(Color.red.g, GameObject.Find("hilight_plane").renderer.material.color.g);
		Program.Run(0.3f);
		Assert.Equal(1, WorldUpdater.num_clicks);
	}

	[Fact]
	public void WorldChainsProveOneWorldOnOneDeviceAndNamesStayTheSame()
	{
		// A chain holds only for the world, salt and device it was built from; an empty string or
		// a chain shifted by one character fails. CleanEncrypt gives the same name for the same
		// key, another for another key, and only lowercase hex.
		string chain = EncDec.getWorldChain(2, "salt", "device-a");
		Assert.True(EncDec.isWorldChainCorrect(chain, 2, "salt", "device-a"));
		Assert.False(EncDec.isWorldChainCorrect(chain, 1, "salt", "device-a"));
		Assert.False(EncDec.isWorldChainCorrect(chain, 2, "salt", "device-b"));
		Assert.False(EncDec.isWorldChainCorrect("", 2, "salt", "device-a"));
		Assert.False(EncDec.isWorldChainCorrect(chain.Substring(1) + "0", 2, "salt", "device-a"));
		string name = EncDec.CleanEncrypt("era_uk", "key");
		Assert.Equal(name, EncDec.CleanEncrypt("era_uk", "key"));
		Assert.NotEqual(name, EncDec.CleanEncrypt("era_uk", "other key"));
		Assert.Matches("^[0-9a-f]+$", name);
	}
}

/*
 * Plays whole levels through the Play helpers: it taps drawn labels, clicks scene objects and
 * waits, or waits until a condition holds, then checks WorldUpdater's static state, saved
 * PlayerPrefs and logged events. The scene names and keys checked show that StartLevel with no
 * arguments opens world 0's level 1 and StartLevel(0, 2) opens level 2. Each level has the
 * single-station layout that Scenes builds, with three passengers to board. Prefs keys carry the
 * world and then the level, as in LevelComplete_0_1.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>The level's jobs, run as a player would.</summary>
public class LevelTests
{
	[Fact]
	public void LevelOneOpensFromTheMenuOnItsStartPrompt()
	{
		Start();
		Tap("PLAY");
		Tap("industrial");
		Tap("1");
		Do("wait 1");
		Assert.Equal("industrial_intro", Application.loadedLevelName);
		// A level scene opens paused, with timeScale at 0 until the start prompt is tapped.
		Assert.Equal(0f, Time.timeScale);
		Until(() => Drawn("TAP TO START Level 1"), 2);
		// After the start tap, state is 1 and time runs at normal speed.
		Do("tap 640 400");
		Assert.Equal(1, WorldUpdater.state);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void TheStationStopsTheTrainUntilItsPassengersBoardAndATapSendsItOn()
	{
		StartLevel();
		TrainMovement train = Find<TrainMovement>("train");
		Do("tap 640 400");
		// Once the train has stopped, the highlight shows and passengers board over time. The
		// count is therefore checked as a range: 0 to 1 on arrival and 1 to 2 after two more
		// seconds.
		Until(() => train.is_in_station && train.vel_act == 0);
		Assert.True(GameObject.Find("hilight_plane").renderer.enabled);
		Assert.InRange(WorldUpdater.passengers_earned[0], 0, 1);
		Do("wait 2");
		Assert.InRange(WorldUpdater.passengers_earned[0], 1, 2);
		Until(() => WorldUpdater.passengers_earned[0] == 3);
		// Even with all three aboard and three more seconds gone, the train stays put until the
		// station is clicked.
		Do("wait 3");
		Assert.Equal(0f, train.vel_act);
		Do("click station");
		Assert.True(train.vel_act > 0);
		Until(() => train.finalizado);
		Assert.True(train.finalizado_ok);
	}

	[Fact]
	public void AWinShowsStarsKeepsTheRecordAndAwardsPoints()
	{
		StartLevel();
		SolveLevel();
		Seen("LEVEL COMPLETE", "You earned 50 coins!");
		Assert.Equal(3, Count("star"));
		// The saved value for this win is 4 while 3 star images are drawn, so the key does not
		// hold the star count itself.
		Assert.Equal(4, PlayerPrefs.GetInt("LevelComplete_0_1"));
		// The 50 points awarded match the "You earned 50 coins!" message.
		Assert.Equal(50, TapjoyPlugin.QueryTapPoints());
		Tap("backlevels");
		Do("wait 1");
		Assert.Equal("intro_level", Application.loadedLevelName);
		Seen("You have 3");
	}

	[Fact]
	public void ALossShowsItsCause()
	{
		StartLevel();
		Do("tap 640 400");
		// Sending the train on after only one passenger has boarded leaves two behind. That ends
		// the level as a loss, and no completion is saved.
		Until(() => WorldUpdater.passengers_earned[0] == 1);
		Do("click station");
		Until(() => WorldUpdater.finished);
		Do("wait 1");
		Seen("TRY AGAIN", "Some passengers were left behind.");
		Assert.Equal(0, PlayerPrefs.GetInt("LevelComplete_0_1"));
	}

	[Fact]
	public void ThePauseMenuResumesRestartsAndLeaves()
	{
		StartLevel(0, 2);
		Do("tap 640 400", "wait 1");
		Tap("pause");
		Assert.Equal(2, WorldUpdater.state);
		Seen("PAUSED", "Level 2");
		Tap("play");
		Assert.Equal(1, WorldUpdater.state);
		Tap("pause");
		Tap("reload");
		// A restart logs a Level-Fail event with LevelExit, sets state back to 0 and raises the
		// stored tries to 2.
		Assert.True(Logged("end Level-Fail {Params=Industrial-Level_2-LevelExit-NumTaps-"));
		Assert.Equal(0, WorldUpdater.state);
		Assert.Equal(2, PlayerPrefs.GetInt("TriesLevel_0_2"));
		Tap("pause");
		Tap("backlevels");
		Do("wait 1");
		Assert.Equal("intro_level", Application.loadedLevelName);
		Assert.Equal(4, MainMenu.state);
		// Tries do not carry over a return to the level list: they read 1 here, not 2.
		Assert.Equal(1, PlayerPrefs.GetInt("TriesLevel_0_2"));
		StartLevel(0, 2);
		Tap("pause");
		Tap("SHOP");
		Do("wait 1");
		Assert.Equal("intro_level", Application.loadedLevelName);
		// SHOP in the pause menu reaches the same menu state as the main menu's SHOP tap in
		// MenuTests.
		Assert.Equal(12, MainMenu.state);
	}

	[Fact]
	public void ABoughtSolutionReplaysByItself()
	{
		StartLevel();
		Tap("pause");
		Tap("SOLUTION");
		Do("wait 1");
		Assert.Equal(3, WorldUpdater.state);
		// Buying a solution uses up one stock, leaving 1, and starts the recorder's playback.
		Assert.Equal(1, PlayerPrefs.GetInt("solutionsLeft"));
		Assert.True(Find<SolutionRecorder>("Main Camera").IsPlayingSolution());
		TrainMovement train = Find<TrainMovement>("train");
		Until(() => train.finalizado);
		Assert.True(train.finalizado_ok && WorldUpdater.passengers_earned[0] == 3);
		// A replay ends back in state 0 with time stopped and saves no completion; the pause menu
		// then offers to review it.
		Until(() => WorldUpdater.state == 0 && Time.timeScale == 0);
		Assert.Equal(0, PlayerPrefs.GetInt("LevelComplete_0_1"));
		Tap("pause");
		Seen("REVIEW SOLUTION");
	}

	[Fact]
	public void SpeedControlSetsTheGameSpeed()
	{
		StartLevel();
		Tap("pause");
		Tap("SPEED");
		Assert.Equal(3, PlayerPrefs.GetInt("slowMotionsLeft"));
		Tap("selector_plus");
		Tap("selector_plus");
		Seen("20%");
		Tap("play");
		// Two plus taps show 20% and give timeScale 1.2, and one minus tap gives 1.1, so each step
		// is 0.1.
		Assert.Equal(1.2f, Time.timeScale, 3);
		Tap("selector_min");
		Assert.Equal(1.1f, Time.timeScale, 3);
	}

	[Fact]
	public void ASkipMovesOnAndCountsTheLevelDone()
	{
		StartLevel();
		Tap("pause");
		// The skip loads the next scene, sets MainMenu.currentLevel to 2, marks level 1 complete
		// and leaves 2 skips.
		Tap("Skip (3 left)");
		Do("wait 1");
		Assert.Equal("industrial_02", Application.loadedLevelName);
		Assert.Equal(2, MainMenu.currentLevel);
		Assert.Equal(1, PlayerPrefs.GetInt("LevelComplete_0_1"));
		Assert.Equal(2, PlayerPrefs.GetInt("skipsLeft"));
		// Run again without the advert plug-in, the skip must still reach the same scene.
		StartLevel(advertPlugin: false);
		Tap("pause");
		Tap("Skip (3 left)");
		Do("wait 1");
		Assert.Equal("industrial_02", Application.loadedLevelName);
	}

	[Fact]
	public void NextLevelLoadsTheFollowingScene()
	{
		StartLevel();
		SolveLevel();
		Tap("next");
		Do("wait 1");
		Assert.Equal("industrial_02", Application.loadedLevelName);
		// The next level opens paused on its own start prompt, as level 1 does.
		Until(() => Drawn("TAP TO START Level 2"), 2);
	}

	[Fact]
	public void WithNoSolutionsLeftThePurchasePromptOffersPacks()
	{
		StartLevel();
		// With the stock at 0, SOLUTION opens the purchase prompt instead. Picking a pack is
		// logged and the store answers with no payment, so the game stays paused and nothing is
		// granted.
		PlayerPrefs.SetInt("solutionsLeft", 0);
		Tap("pause");
		Tap("SOLUTION");
		Seen("You have no solutions left. Get more?", "5 x Solutions", "Unlimited Solutions");
		Tap("5 x Solutions");
		Assert.True(Logged("Level-Solutions-Purchase-Choice {Params=5x}") && Logged("[billing] tt_iap_solution: no payment"));
		Assert.Equal(2, WorldUpdater.state);
		Assert.Equal(0, PlayerPrefs.GetInt("solutionsLeft"));
	}

	[Fact]
	public void TutorialsAndTheHelpBubbleShow()
	{
		StartLevel();
		// Levels 1 to 3 each show the tutorial BuildLevel gives them, and level 1 adds an arrowed
		// bubble once all passengers have boarded.
		Seen("The train stops at the station of its colour. Let every passenger board.", "flecha3");
		Do("tap 640 400");
		Until(() => WorldUpdater.passengers_earned[0] == 3);
		Do("wait 1");
		Seen("All aboard! Tap the station to send the train on.", "flecha");
		StartLevel(0, 2);
		Seen("Tap pause for solutions, speed controls and skips.");
		StartLevel(0, 3);
		Do("wait 1");
		Seen("Finish with as few taps as you can to earn three stars.");
		Do("tap 640 400", "wait 1");
		Seen("Tap pause for solutions, speed controls and skips.", "flecha");
		Tap("pause");
		Tap("reload");
		Tap("pause");
		Tap("reload");
		Tap("pause");
		Tap("reload");
		// Three restarts bring level 3's tries to 4, after which one of two hint texts must be
		// drawn.
		Assert.Equal(4, PlayerPrefs.GetInt("TriesLevel_0_3"));
		Assert.True(Drawn("Stuck? Watch the solution, or skip the level.") || Drawn("Tip: slow the trains down with the speed control."));
		Do("key Escape", "wait 1");
		Tap("1");
		Do("wait 1");
		Seen("The train stops at the station of its colour. Let every passenger board.");
		// The same three tutorials must show without the advert plug-in, and the whole run must
		// log no exception.
		StartLevel(0, 1, advertPlugin: false);
		Seen("The train stops at the station of its colour. Let every passenger board.", "flecha3");
		StartLevel(0, 2, advertPlugin: false);
		Seen("Tap pause for solutions, speed controls and skips.");
		StartLevel(0, 3, advertPlugin: false);
		Do("wait 1");
		Seen("Finish with as few taps as you can to earn three stars.");
		Assert.False(Logged("Exception"));
	}

	[Fact]
	public void PurchasesAreGrantedOnceTheStoreHasThem()
	{
		StartLevel();
		// A product marked bought in the store is granted within a second, giving the initial plus
		// the package count of solutions. The transaction callback for unlimited skips sets the
		// skips to 9999 and sets the unlimited flag.
		com.melrotia.AndroidPluginInApp.AndroidPluginInApp.MarkBoughtForTest("tt_iap_solution");
		Do("wait 1");
		Assert.Equal(GlobalData.initialSolutionsInApp + GlobalData.numInAppsSolutionsPackage, PlayerPrefs.GetInt("solutionsLeft"));
		Assert.True(Logged("Shop-ItemBought {Params=tt_iap_solution}"));
		Find<WorldUpdater>("Main Camera").didCompleteTransaction("tt_iap_skip_level_unlimited");
		Assert.Equal(9999, PlayerPrefs.GetInt("skipsLeft"));
		Assert.Equal(1, PlayerPrefs.GetInt("skipsUnlimited"));
	}
}

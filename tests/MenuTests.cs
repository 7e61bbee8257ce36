/*
 * Plays the main menu as a player would, through the same Play helpers: sound, credits, links,
 * world and level selection, unlocking with coins, the shop, the back key, the cross-promotion
 * banner, house adverts and text lookup. It checks MainMenu.state, PlayerPrefs, coin totals and
 * logged link and store events. Store requests from the menu end with a "no payment" log and
 * unlock nothing, while coin unlocks spend the coins and take effect. Shared static data that a
 * case changes is put back in a finally block.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>The menu's jobs, run as a player would.</summary>
public class MenuTests
{
	[Fact]
	public void MainMenuShowsPlayAndShop()
	{
		Start();
		Seen("PLAY", "SHOP", "logo_tc");
	}

	[Fact]
	public void SoundSwitchIsKeptAcrossStarts()
	{
		Start();
		Tap("unmute");
		// The switch is saved as GameAudio (0 when off) and acts at once by pausing the listener.
		// After Restart it is read back, showing the mute button with volume 0.
		Assert.Equal(0, PlayerPrefs.GetInt("GameAudio", 1));
		Assert.True(AudioListener.pause);
		Restart();
		Assert.True(Drawn("mute") && AudioListener.volume == 0);
		Tap("mute");
		Assert.Equal(1, PlayerPrefs.GetInt("GameAudio"));
	}

	[Fact]
	public void CreditsRollAndGoBack()
	{
		Start();
		Tap("info");
		Do("wait 1");
		Seen("A Renmetra production");
		// The credits' first line shows after one second and a later line after five more.
		Do("wait 5");
		Seen("Inspired by our classic train game");
		Tap("back");
		// Back returns to state 2, the same state the Escape key reaches from world selection.
		Assert.Equal(2, MainMenu.state);
	}

	[Fact]
	public void SocialAndStoreLinksOpen()
	{
		Start();
		Tap("facebook");
		Tap("twitter");
		Tap("plus");
		Assert.True(Logged("[OpenURL] http://www.facebook.com/") && Logged("[OpenURL] https://twitter.com/") && Logged("[OpenURL] https://plus.google.com/"));
		// The classic-game button is tapped only after isLite is cleared and a second has passed.
		GlobalData.isLite = false;
		Do("wait 1");
		Tap("Get our classic game");
		Assert.True(Logged("[OpenURL] http://play.google.com/store/apps/details?id="));
	}

	[Fact]
	public void WorldSelectionShowsPadlocksSwipesAndWarnsOfAnEmptyWorld()
	{
		Start();
		Tap("PLAY");
		Assert.Equal(3, MainMenu.state);
		Assert.Equal(3, Count("candau"));
		// A 600-pixel drag to the left scrolls the worlds until the uk item sits between x 280 and
		// 310.
		Do("drag 900 360 300 360", "wait 1");
		Assert.InRange(Item("uk").rect.x, 280, 310);
		int[] counts = LevelSelection.LevelCount.ToArray();
		try
		{
			// ToArray copies the counts first, so the finally block can restore them for other
			// tests after world 1 is emptied to show its warning.
			LevelSelection.LevelCount[1] = 0;
			Tap("uk");
			Seen("New levels coming soon!");
		}
		finally { LevelSelection.LevelCount = counts; }
	}

	[Fact]
	public void LevelSelectionShowsStarsAndKeepsLevelsLocked()
	{
		Start();
		// Storing 2 for levels 1 to 4 gives four open levels and a total of "You have 4".
		for (int l = 1; l <= 4; l++) PlayerPrefs.SetInt("LevelComplete_0_" + l, 2);
		Tap("PLAY");
		Tap("industrial");
		Assert.Equal(4, MainMenu.state);
		Assert.Equal(4, Count("levelbg"));
		Seen("You have 4", "6 needed", "16 stars needed");
		Assert.Equal(19, Count("levelblockbg") + Count("levelblockbg_grey") - 1);
		Tap("6 needed");
		// A locked level explains its star requirement. After no closes that message, tapping an
		// open level loads its scene.
		Seen("You need 6 stars in this world to play this level.");
		Tap("no");
		Tap("4");
		Do("wait 1");
		Assert.Equal("industrial_04", Application.loadedLevelName);
	}

	[Fact]
	public void CoinsUnlockAWorldAndReportIt()
	{
		Start();
		// Exactly the world's price is awarded, so the unlock leaves 0 coins. It is reported both
		// as a country purchase and as a shop item.
		TapjoyPlugin.AwardTapPoints(LevelSelection.era_unlock_price);
		Tap("PLAY");
		Do("drag 900 360 300 360", "wait 1");
		Tap("uk");
		Tap("UNLOCK");
		Seen("You have 100 coins. Unlock this world for 100 coins?");
		Tap("play");
		Do("wait 1");
		Assert.True(MainMenu.isWorldUnlocked(1));
		Assert.Equal(0, TapjoyPlugin.QueryTapPoints());
		Assert.Equal(0, LevelSelection.num_coins);
		Assert.True(Logged("Tapjoy-CountryBought {Params=United Kingdom}"));
		Assert.True(Logged("Shop-ItemBought {Params=tt_iap_unlock_levels_1_m}"));
		Assert.False(Drawn("UNLOCK"));
		// The all-worlds unlock is checked the same way, with exactly its price awarded and spent.
		TapjoyPlugin.AwardTapPoints(LevelSelection.all_unlock_price);
		Tap("back");
		Tap("back");
		Tap("Full version");
		Seen("You have 250 coins. Unlock all worlds for 250 coins?");
		Tap("play");
		Assert.True(MainMenu.allWorldsUnlocked());
		Assert.Equal(0, TapjoyPlugin.QueryTapPoints());
	}

	[Fact]
	public void PurchaseScreensLeaveTheStoreUnpaid()
	{
		Start();
		Tap("PLAY");
		Do("drag 900 360 300 360", "wait 1");
		Tap("uk");
		Tap("UNLOCK");
		Assert.Equal(7, MainMenu.state);
		// GET FREE only logs that the offer wall is not available.
		Tap("GET FREE");
		Assert.True(Logged("offer wall is not available"));
		Tap("UNLOCK");
		Assert.True(Logged("[billing] tt_iap_unlock_levels_1_m: no payment"));
		Assert.False(MainMenu.isWorldUnlocked(1));
		Tap("back");
		Tap("back");
		Tap("Full version");
		Assert.Equal(11, MainMenu.state);
		Tap("UNLOCK ALL");
		Assert.True(Logged("[billing] tt_iap_unlock_levels_all_m: no payment"));
		Assert.False(MainMenu.allWorldsUnlocked());
		// Coming back from a world-1 level to its list must lead to the same unpaid unlock
		// request, with no exception logged.
		StartLevel(1);
		Tap("pause");
		Tap("backlevels");
		Do("wait 1");
		Tap("UNLOCK");
		Tap("UNLOCK");
		Assert.True(Logged("[billing] tt_iap_unlock_levels_1_m: no payment"));
		Assert.False(Logged("Exception"));
	}

	[Fact]
	public void ShopOffersSixCategoriesWithInfoAndBuying()
	{
		Start();
		Tap("SHOP");
		Assert.Equal(12, MainMenu.state);
		// Each of the six category labels is asserted on its own, so a failure names the missing
		// one.
		foreach (string c in new[] { "Solutions", "Speed controls", "Skips", "Levels", "Level packs", "Packs" }) Assert.True(Drawn(c), c);
		Seen("5 Solutions", "$0.99");
		Tap("Skips");
		Seen("5 Skips");
		Tap("info");
		Seen("Unlimited skips for every level.");
		Tap("no");
		Tap("5 Skips");
		// Buying first logs the visit to the market and then the store's no-payment answer.
		// Closing returns to state 2.
		Assert.True(Logged("Shop-GoToMarket {Params=tt_iap_skip_level}") && Logged("[billing] tt_iap_skip_level: no payment"));
		Tap("no");
		Assert.Equal(2, MainMenu.state);
	}

	[Fact]
	public void AndroidBackKeyStepsBackPausesAndAsksToLeave()
	{
		Start();
		Tap("PLAY");
		// Escape steps back from world selection to state 2, then asks to leave, then requests
		// quit. In a level, Escape pauses and a second press returns to the menu.
		Do("wait 1", "key Escape");
		Assert.Equal(2, MainMenu.state);
		Do("wait 1", "key Escape");
		Seen("Do you want to leave the game?");
		Do("key Escape");
		Assert.True(Application.quitRequested);
		StartLevel();
		Do("tap 640 400", "key Escape");
		Assert.Equal(2, WorldUpdater.state);
		Do("key Escape", "wait 1");
		Assert.Equal("intro_level", Application.loadedLevelName);
	}

	[Fact]
	public void CrossPromotionShowsOnceAndItsButtonsWork()
	{
		Start(server: true);
		// As in the other Until calls, the second argument bounds the wait; here it allows for the
		// banner download.
		Until(() => Drawn("banner7"), Download);
		DrawItem text = Item("Rail Runner\n\nOur new train game is out: build the lines, beat the clock.");
		// The banner's text must sit right of the banner image with a non-zero width, and PLAY
		// stays hidden while the banner shows.
		Assert.True(text.rect.x >= Item("banner7").rect.xMax && text.rect.width > 0);
		Assert.False(Drawn("PLAY"));
		Tap("play");
		// play on the banner opens the click link for banner 7 and then shows the menu.
		Assert.True(Logged("[OpenURL] http://www.uplayonline.example/banner_server.php?id_producto=82&accion=click&id_banner=7"));
		Seen("PLAY");
		// Setting firstTime alone does not bring the banner back; only after DeleteAll does it
		// show again.
		SetStatic(typeof(MainMenu), "firstTime", true);
		Restart(server: true);
		Assert.False(Drawn("banner7"));
		PlayerPrefs.DeleteAll();
		SetStatic(typeof(MainMenu), "firstTime", true);
		Restart(server: true);
		Tap("no");
		Seen("PLAY");
		// Changing id_banner and running the download coroutine again must fetch and draw banner
		// 9.
		mobileIntegration.id_banner = "9";
		MainMenu menu = Find<MainMenu>("MainMenu");
		menu.StartCoroutine(menu.downloadTexture());
		Until(() => Drawn("banner9"), Download);
		Assert.False(Logged("Exception"));
	}

	[Fact]
	public void HouseAdvertsComeFromTheServerAndClose()
	{
		Start(server: true);
		AdvertPlugin plugin = Find<AdvertPlugin>("AdvertPlugin");
		UntilAdvertImages(plugin);
		// The advert menu is checked only after three ShowAdvert calls, and its display then shows
		// a server advert image.
		for (int i = 0; i < 3; i++) plugin.ShowAdvert();
		Assert.True(plugin.getMenuIsShowing());
		Renderer display = GameObject.Find("advert_display").renderer;
		Assert.True(display.enabled);
		Assert.StartsWith("advert_", display.material.mainTexture.name);
		Do("wait 1");
		// A tap low on the screen opens a game link from the advert, and no closes the menu and
		// hides the display.
		Do("tap 640 600");
		Assert.True(Logged("[OpenURL] http://www.uplayonline.example/games/"));
		Tap("no");
		Assert.False(plugin.getMenuIsShowing() || display.enabled);
	}

	[Fact]
	public void LocaleTextsFillTheirLabels()
	{
		Start();
		Assert.Equal("Level 7", LocaleManager.getLiteral("NIVEL_NUMBER", "nivel", "7"));
		Assert.Equal("You have 3 coins. Unlock all worlds for 250 coins?", LocaleManager.getLiteral("UNLOCK_ALL_COINS", "coins", "3", "price", "250"));
		// Arguments after the key come in name and value pairs: "nivel" with "7" gives "Level 7".
		// An unknown key is returned unchanged.
		Assert.Equal("NO_SUCH_KEY", LocaleManager.getLiteral("NO_SUCH_KEY"));
	}
}

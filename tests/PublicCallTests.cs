/*
 * Drives the game's publicly called entry points through the Play helpers and checks what they
 * visibly do: the menu's era download and its error text, screen metrics, banner ads and page
 * tracking, the button's punch animation and disabling, and the inbox flag. Most tests start the
 * game first, then step time with Program.Run or poll with Until before asserting.
 */
using UnityEngine;
using Xunit;
using static Play;

/// <summary>The public calls that other code makes into the game.</summary>
public class PublicCallTests
{
	[Fact]
	public void EraDownloadFetchesTheWorldsFileOrSaysItFailed()
	{
		Start(server: true);
		MainMenu menu = Find<MainMenu>("MainMenu");
		menu.OnGUIDownload();
		// The bundle lands in a private static field, so it is read by reflection and polled while
		// the download runs over frames.
		Until(() => GetStatic(typeof(MainMenu), "assetBundle") != null, Download);
		// The fetched bundle must be named after the encrypted public file name for era_industrial
		// with 1, so it is that era's worlds file.
		Assert.Equal(mobileIntegration.getPublicEncryptedFileName("era_industrial", 1), ((AssetBundle)GetStatic(typeof(MainMenu), "assetBundle")).name);
		Restart();
		// The field is static, so it still holds the first bundle after Restart; it is cleared so
		// the second download starts empty.
		SetStatic(typeof(MainMenu), "assetBundle", null);
		menu = Find<MainMenu>("MainMenu");
		menu.OnGUIDownload();
		// Each poll clears the drawn list before calling OnGUIDownload, so the error text must
		// come from the current draw and not an earlier one.
		Until(() => { GUI.drawn.Clear(); menu.OnGUIDownload(); return Drawn("Some error occurred while downloading."); }, Download);
	}

	[Fact]
	public void DisplayMetricsComeFromTheScreen()
	{
		mobileIntegration.DisplayMetricsAndroid();
		Assert.Equal(1280, mobileIntegration.WidthPixels);
		Assert.Equal(720, mobileIntegration.HeightPixels);
		Assert.Equal(4f, mobileIntegration.RealSizeX);
	}

	[Fact]
	public void BannerAdsAndTrackingReachTheAndroidSide()
	{
		Start();
		mobileIntegration.showAdAndroid();
		Assert.True(Logged("[ads] banner requested"));
		Assert.True(mobileIntegration.adsAndroidFailed());
		// With 2 as argument the banner stays up straight after start and is hidden on a later
		// call once three seconds have run.
		mobileIntegration.autoHideAd(2);
		Assert.False(mobileIntegration.bannerHidden);
		Program.Run(3);
		mobileIntegration.autoHideAd(2);
		Assert.True(mobileIntegration.bannerHidden);
		mobileIntegration.trackPageView("shop");
		Assert.True(Logged("[tracker] page shop"));
	}

	[Fact]
	public void ObjGUIPunchesItsScaleAndDisablesItsButton()
	{
		Start();
		GameObject go = new GameObject("button");
		UIButton button = go.AddComponent<UIButton>();
		ObjGUI obj = go.AddComponent<ObjGUI>();
		obj.m_hitPunchTransitionTime = 1;
		obj.EnableiTween(true);
		Program.Run(0.1f);
		Assert.True(go.transform.localScale.x > 1);
		obj.SetDisabled(true);
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, button.controlState);
		Program.Run(1.1f);
		Assert.NotEqual(1f, go.transform.localScale.x);
		// After DisableiTween the scale is sampled and must not change over the next 0.3 s,
		// showing the tween has stopped.
		obj.DisableiTween();
		Program.Run(0.1f);
		Vector3 stopped = go.transform.localScale;
		Program.Run(0.3f);
		Assert.Equal(stopped.x, go.transform.localScale.x);
	}

	[Fact]
	public void AppoxeeInboxMessageSetsTheFlag()
	{
		Start();
		AppoxeeInbox inbox = null;
		Engine.RegisterScene("inbox_test", () =>
		{
			GameObject go = new GameObject("inbox");
			inbox = go.AddComponent<AppoxeeInbox>();
			inbox.m_messageClosed = (Texture)Resources.Load("Buttons/no");
			inbox.m_messageOpen = (Texture)Resources.Load("Buttons/play");
		});
		Engine.LoadScene("inbox_test");
		Program.Run(0.1f);
		Seen("no");
		GameObject.Find("inbox").SendMessage("SetHasAppoxeeNumberChanged", "true");
		Assert.True(GlobalData.m_hasAppoxeeNumberChanged);
		// A string other than true leaves the flag set; only the tap on the play texture clears it
		// and brings the closed texture back.
		inbox.SetHasAppoxeeNumberChanged("maybe");
		Assert.True(GlobalData.m_hasAppoxeeNumberChanged);
		Program.Run(0.1f);
		Tap("play");
		Assert.False(GlobalData.m_hasAppoxeeNumberChanged);
		Seen("no");
	}
}

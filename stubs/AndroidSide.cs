// Stand-ins for the Java side the game reaches through AndroidJavaObject: the Unity player activity
// (banner ads, display metrics), the store billing plug-in and the page tracker. Ads, billing and
// tracking services are not rebuilt: ads never show, billing answers unpaid, tracking prints.
using System.Collections.Generic;
using UnityEngine;

namespace com.unity3d.player
{
	public static class UnityPlayer
	{
		public static readonly UnityPlayerActivity currentActivity = new UnityPlayerActivity();
	}

	public class UnityPlayerActivity
	{
		public void setupAds(string key, string position) { Debug.Log("[ads] banner set up (" + position + "); no ad service here"); }
		public void showAd() { Debug.Log("[ads] banner requested: no ad service here"); }
		public void hideAd() { }
		public void disableAds() { Debug.Log("[ads] banners disabled"); }
		public bool adsFailed() { return true; }
		public WindowManager getWindowManager() { return new WindowManager(); }
	}

	public class WindowManager
	{
		public Display getDefaultDisplay() { return new Display(); }
	}

	public class Display
	{
		/// <summary>Fills the metrics from the screen, at 320 dots an inch.</summary>
		public void getMetrics(android.util.DisplayMetrics metrics)
		{
			metrics.widthPixels = Screen.width;
			metrics.heightPixels = Screen.height;
			metrics.densityDpi = 320;
			metrics.density = metrics.scaledDensity = 2f;
			metrics.xdpi = metrics.ydpi = 320f;
		}
	}
}

namespace android.util
{
	public class DisplayMetrics
	{
		public float density, scaledDensity, xdpi, ydpi;
		public int densityDpi, heightPixels, widthPixels;
	}
}

namespace com.melrotia.AndroidPluginInApp
{
	/// <summary>Store billing: it connects, but every purchase stays unpaid here.</summary>
	public class AndroidPluginInApp
	{
		static readonly HashSet<string> owned = new HashSet<string>();

		/// <summary>For tests only: marks a product as bought, as the store would after a payment.</summary>
		public static void MarkBoughtForTest(string product) { owned.Add(product); }
		public static void ClearForTest() { owned.Clear(); }

		public bool init(string publicKey, object activity, object listener, string prefsName) { return true; }
		public void initData(object activity, string prefsName) { }
		public bool buy(string product, string developerPayload)
		{
			Debug.Log("[billing] " + product + ": no payment can be made here; it stays unpaid");
			return false;
		}
		public bool purchased(string product) { return owned.Contains(product); }
		public bool ConsumePurchase(string product) { return owned.Remove(product); }
	}
}

namespace com.melrotia.androidtracker
{
	public class Alerts
	{
		public Alerts(object activity, string prefsName, string analyticsKey) { }
		public void initialize(string title, string message, string rate, string later, string marketUrl, string changelog, string version)
		{
			Debug.Log("[tracker] rate-me prompt ready: \"" + title + "\" (" + marketUrl + ")");
		}
		public void trackPageView(string page) { Debug.Log("[tracker] page " + page); }
		public void trackStop() { Debug.Log("[tracker] stop"); }
	}
}

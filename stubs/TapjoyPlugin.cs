// Stand-in for the Tapjoy offer-wall plug-in: it keeps the player's points balance (0 at first)
// across starts in a file beside PlayerPrefs', as the service keeps it on the player's account, and
// hands the game its events at a later frame, as the service's answers come later. No daily-reward
// ad is ever available and the offer wall is not available here.
using System;
using System.IO;
using UnityEngine;

public static class TapjoyPlugin
{
#pragma warning disable CS0067 // the game handles these; the stand-in never fails and has no daily ad
	public static event Action<int> getTapPointsSucceeded, spendTapPointsSucceeded;
	public static event Action getTapPointsFailed, awardTapPointsSucceeded, awardTapPointsFailed, getDailyRewardAdSucceeded, getDailyRewardAdFailed;
#pragma warning restore CS0067

	static string FilePath { get { return Path.Combine(Application.persistentDataPath, "TapjoyPoints.txt"); } }

	static int balance
	{
		get { return File.Exists(FilePath) ? int.Parse(File.ReadAllText(FilePath)) : 0; }
		set
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, value.ToString());
		}
	}

	/// <summary>For tests: a new player's balance.</summary>
	public static void ResetForTest() { balance = 0; }

	public static void RequestTapjoyConnect(string appId, string secretKey) { }
	public static void SetUserID(string userId) { }
	public static int QueryTapPoints() { return balance; }

	public static void GetTapPoints()
	{
		int answer = balance;
		Engine.Later(() => getTapPointsSucceeded?.Invoke(answer));
	}

	public static void AwardTapPoints(int points)
	{
		int total = balance + points;
		balance = total;
		Debug.Log("[tapjoy] awarded " + points + " points; balance " + total);
		Engine.Later(() => awardTapPointsSucceeded?.Invoke());
	}

	public static void SpendTapPoints(int points)
	{
		int had = balance;
		if (points > had)
		{
			Debug.Log("[tapjoy] cannot spend " + points + " points; balance " + had);
			return;
		}
		int left = had - points;
		balance = left;
		Debug.Log("[tapjoy] spent " + points + " points; balance " + left);
		Engine.Later(() => spendTapPointsSucceeded?.Invoke(left));
	}

	public static void GetDailyRewardAd() { Engine.Later(() => getDailyRewardAdFailed?.Invoke()); }
	public static void ShowDailyRewardAd() { }
	public static void ShowOffers() { Debug.Log("[tapjoy] the offer wall is not available here"); }
}

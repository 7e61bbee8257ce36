// Stand-in for the Tapjoy offer-wall plug-in: it keeps this run's points balance (starting at 0) and
// fires the game's events synchronously with it. No daily-reward ad is ever available and the
// offer wall is not available here.
using System;
using UnityEngine;

public static class TapjoyPlugin
{
	static int balance;
#pragma warning disable CS0067 // the game handles these; the stand-in never fails and has no daily ad
	public static event Action<int> getTapPointsSucceeded, spendTapPointsSucceeded;
	public static event Action getTapPointsFailed, awardTapPointsSucceeded, awardTapPointsFailed, getDailyRewardAdSucceeded, getDailyRewardAdFailed;
#pragma warning restore CS0067

	/// <summary>For tests: a new run's balance.</summary>
	public static void ResetForTest() { balance = 0; }

	public static void RequestTapjoyConnect(string appId, string secretKey) { }
	public static void SetUserID(string userId) { }
	public static int QueryTapPoints() { return balance; }

	public static void GetTapPoints() { getTapPointsSucceeded?.Invoke(balance); }

	public static void AwardTapPoints(int points)
	{
		balance += points;
		Debug.Log("[tapjoy] awarded " + points + " points; balance " + balance);
		awardTapPointsSucceeded?.Invoke();
	}

	public static void SpendTapPoints(int points)
	{
		if (points > balance)
		{
			Debug.Log("[tapjoy] cannot spend " + points + " points; balance " + balance);
			return;
		}
		balance -= points;
		Debug.Log("[tapjoy] spent " + points + " points; balance " + balance);
		spendTapPointsSucceeded?.Invoke(balance);
	}

	public static void GetDailyRewardAd() { getDailyRewardAdFailed?.Invoke(); }
	public static void ShowDailyRewardAd() { }
	public static void ShowOffers() { Debug.Log("[tapjoy] the offer wall is not available here"); }
}

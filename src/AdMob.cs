/*
 * Gives static ad-banner calls whose bodies are empty, so each call returns at once and adError
 * always reports false.
 */
using UnityEngine;

public class AdMob : MonoBehaviour {

	public static void initAds(){}

	public static void disableAds(){}

	public static void showAdBanner(){}

	public static void autoHideAdBanner(float time_hidden){}

	public static void hideAdBanner(){}

	// Is the current banner ad errored?
	public static bool adError(){ return false; }
}

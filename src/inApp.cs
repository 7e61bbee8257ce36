/*
 * Bridges the game to an Android purchase plugin through JNI and keeps one shared plugin object
 * and the current activity in static fields. Integer product ids are turned into store product
 * strings, and buying, ownership checks and consuming all go through that plugin. There are two
 * init paths. A full one passes the public key and records success in goodInit. A data-only one
 * creates the plugin for ownership lookups but does not enable buying. purchased runs the
 * data-only init lazily, while purchase refuses unless the full init succeeded.
 */
using UnityEngine;

public class inApp : MonoBehaviour {
	private static bool goodInit;
	private static AndroidJavaObject androidInApp;
	private static AndroidJavaObject currentActivity;
	private static bool dataInit;
	
	private static string base64EncodedPublicKey=
		"YOUR_BASE64_PUBLIC_KEY";
	
	/// <summary>
	/// Id 0 and any id outside 1–24 give an empty string, and the int overloads pass that on to the
	/// plugin unchanged.
	/// </summary>
	public static string getNameProduct(int id){
		switch(id){
		case 0:
			return string.Empty;
		case 1:
			return "tt_iap_unlock_levels_1_m";
		case 2:
			return "tt_iap_unlock_levels_2_m";
		case 3:
			return "tt_iap_unlock_levels_3_m";
		case 4:
			return "tt_iap_solution";
		case 5:
			return "tt_iap_slowmotion";
		case 6:
			return "tt_iap_unlock_levels_all_m";
		case 7:
			return "tt_iap_skip_level";
		case 8:
			return "tt_iap_solution_20";
		case 9:
			return "tt_iap_solution_45";
		case 10:
			return "tt_iap_solution_unlimited";
		case 11:
			return "tt_iap_slowmotion_20";
		case 12:
			return "tt_iap_slowmotion_45";
		case 13:
			return "tt_iap_slowmotion_unlimited";
		case 14:
			return "tt_iap_skip_level_20";
		case 15:
			return "tt_iap_skip_level_45";
		case 16:
			return "tt_iap_skip_level_unlimited";
		case 17:
			return "tt_iap_uk_level_pack_m";
		case 18:
			return "tt_iap_aussie_level_pack_m";
		case 19:
			return "tt_iap_germany_level_pack_m";
		case 20:
			return "tt_iap_3_countries_level_pack_m";
		case 21:
			return "tt_iap_value_pack";
		case 22:
			return "tt_iap_extra_value_pack";
		case 23:
			return "tt_iap_super_value_pack";
		case 24:
			return "tt_iap_ultimate_value_pack_m";
		default:
			return string.Empty;
		}
	}
	
	/// <summary>
	/// The PlayerPrefs flag is set before initInApp runs, so a failed init on first launch is not
	/// retried here on later launches.
	/// </summary>
	public static void checkFirstTime(){
		int first_init = PlayerPrefs.GetInt("firstInit",0);
		if(first_init==0){
			PlayerPrefs.SetInt("firstInit",1);
			initInApp();
		}
	}
	
	/// <summary>
	/// Returns false without calling the plugin while no init has created androidInApp yet.
	/// </summary>
	public static bool consumePurchaseIfPurchased(int idProduct){
		if(androidInApp!=null){
			return androidInApp.Call<bool>("ConsumePurchase",getNameProduct(idProduct));
		}
		return false;
	}
	
	public static bool purchased(string idProduct){
		// Lazily creates the plugin through the data-only init, so ownership can be queried even
		// if initInApp never ran.
		if(!dataInit){
			initInAppWithoutInApp();
		}
		return androidInApp.Call<bool>("purchased",idProduct);
	}
	public static bool purchased(int idProduct){
		return purchased(getNameProduct(idProduct));
	}
	
	public static void purchase(int id){
		purchase(getNameProduct(id));
	}
	
	public static void purchase(string idProduct){
		// Only initInApp sets goodInit. After the data-only init alone it stays false, so the buy
		// call is skipped.
		if(goodInit){
			print("Good Init");
			androidInApp.Call<bool>("buy",idProduct,"developerPayload");
		}else{
			print("bad init");
		}
	}
	
	public static void initInAppWithoutInApp(){
		// dataInit makes this a one-time setup. initInApp also sets it, so a fully initialised
		// plugin is not replaced by a data-only one.
		if(dataInit){
			return;
		}
		dataInit=true;
		AndroidJNI.AttachCurrentThread();
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		
		androidInApp = new AndroidJavaObject("com.melrotia.AndroidPluginInApp.AndroidPluginInApp");
		androidInApp.Call("initData",currentActivity,mobileIntegration.PREFS_NAME); 
	}
	
	public static bool initInApp(){
		print ("Inside initInApp");
		// After one successful full init, later calls return at once. After a failure, each call
		// builds a fresh plugin and tries again.
		if(goodInit){
			return goodInit;
		}
		AndroidJNI.AttachCurrentThread();
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		androidInApp = new AndroidJavaObject("com.melrotia.AndroidPluginInApp.AndroidPluginInApp");
		goodInit=androidInApp.Call<bool>("init",base64EncodedPublicKey,currentActivity,currentActivity,mobileIntegration.PREFS_NAME); 
		dataInit=true;
		print("InitInApp: goodInit is: "+goodInit);
		return goodInit;
	}
	
}

/*
 * Static Android helper for analytics, rating prompts, banner ads, display metrics,
 * cross-promotion and asset file naming. inicializar must run first: it captures the current
 * activity and creates the tracker, and the later tracking and ad methods do nothing while those
 * are null. Ad calls also need isLite, which inicializar sets. DisplayMetricsAndroid caches screen
 * metrics in static properties that feed the physical-size getters. Asset URLs point either at a
 * per-device cached file in persistent storage or at a shared remote file.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Collections.Generic;

public class mobileIntegration {
	public const string PREFS_NAME="TrainzTroublePrefs";
	public const string ANALYTICS_KEY="YOUR_ANALYTICS_ID";
	public const string BANNERS_KEY="YOUR_BANNERS_KEY";
	public const string ASSETS_DOWNLOAD_BASE_URL="http://levels.example/levels/";
	public static AndroidJavaObject androidTracker;
	public static AndroidJavaObject currentActivity;
	
	public static bool initialized=false;
	public static bool banners_initialized=false;
	
	public static float ad_time;
	public static bool bannerHidden;
	
	public static bool isLite;
	
	public static string MARKET_URL="http://play.google.com/store/apps/details?id=com.galderen.trainztrouble";
	public static string PRODUCT_ID="82";
	public static string id_banner="";
	
	public static string titulo="";
	public static string descripcion="";
	
	public static string newversion="";
	

	/// <summary>
	/// Only the first call takes effect. Later calls with another url or lite flag are ignored
	/// because initialized stays true.
	/// </summary>
	public static void inicializar(string url,bool lite){
		if (!initialized){
			
			MARKET_URL=url;
			isLite=lite;
			
			AndroidJNI.AttachCurrentThread();
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
			androidTracker = new AndroidJavaObject("com.melrotia.androidtracker.Alerts",currentActivity,PREFS_NAME,ANALYTICS_KEY);
			if(isLite){
				// Ad setup is done on the activity itself, and only for the lite build.
				currentActivity.Call("setupAds",BANNERS_KEY,"BC");	
			}			
			initGame();
			
			initialized=true;
		}
	}
	
	public static void initGame(){
		// MARKET_URL must already hold the intended url; inicializar assigns it before calling
		// this.
		androidTracker.Call("initialize","Do you like this game?","If you like this game, please help to support it by rating it.","Rate it now","Maybe later",MARKET_URL,"Changelog v.","");
	}
	
	/** Analytics */
	public static void trackPageView(string page){
		if(androidTracker!=null){
			androidTracker.Call("trackPageView",page);
		}
	}
	
	public static void trackStop(){
		if(androidTracker!=null){
			androidTracker.Call("trackStop");
		}
	}
	
	/** Para ads***/
	public static bool adsAndroidFailed(){
		// With no activity captured yet, ads count as failed.
		if(currentActivity!=null){
			return currentActivity.Call<bool>("adsFailed");
		}
		return true;
	}
	
	
	/* Empiezo Bannerss*/
	
	
	public static bool adsiOSFailed(){
		
			return true;
		
	}
	
	public static void showAdAndroid(){
		if(currentActivity!=null && isLite){
			if(!banners_initialized){
				banners_initialized=true;
			}
			// autoHideAd measures elapsed time from this moment.
			ad_time=Time.realtimeSinceStartup;
			bannerHidden=false;
			currentActivity.Call("showAd");
		}
		
	}
	
	public static void showAdiOS(){
		

	}
	
	/** Autohide ads */
	public static void autoHideAd(float time_hide){
		if(currentActivity!=null && isLite){
			// Example: shown at 10.0 s with time_hide 5, at 15.5 s the elapsed 5.5 exceeds 5, so
			// the ad is hidden. bannerHidden then stops repeat hides until showAdAndroid runs
			// again.
			float time=Time.realtimeSinceStartup-ad_time;
			if(time>time_hide && !bannerHidden){
				bannerHidden=true;
				hideAd();
			}
		}

	}
	
	public static void hideAd(){
		if(currentActivity!=null && isLite){
			currentActivity.Call("hideAd");
		}

	}
	
	public static void disableAds(){
		if(currentActivity!=null && isLite){
			currentActivity.Call("disableAds");
		}
	}
	
	
	public static float Density{ get; protected set;}
	public static Int32 DensityDPI{ get; protected set;}
	public static Int32 HeightPixels{ get; protected set;}
	public static Int32 WidthPixels{ get; protected set;}
	public static float ScaledDensity{ get; protected set;}
	public static float XDPI{ get; protected set;}
	public static float YDPI{ get; protected set;}
	
	public static float RealSizeX{
	
		get{
			
			// Width in inches, for example 1080 pixels at 432 xdpi gives 2.5. Before
			// DisplayMetricsAndroid runs, both values are zero and the float division yields NaN.
			return WidthPixels/XDPI;
			
		}
		protected set{
			
		}
		
	}
	
	public static float RealSizeY{
	
		get{
			
			return HeightPixels/YDPI;
			
		}
		protected set{
		
		}
	
	}
	
	public static void DisplayMetricsAndroid(){
		
		// Off Android, every metric keeps its default of zero.
		if (Application.platform != RuntimePlatform.Android) return;
		
		using( AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
			using(AndroidJavaClass DisplayMetricsWrapper = new AndroidJavaClass("android.util.DisplayMetrics"))
			using(AndroidJavaObject DisplayMetrics = new AndroidJavaObject ("android.util.DisplayMetrics")){
				using( AndroidJavaObject context= unityPlayer.GetStatic<AndroidJavaObject>("currentActivity")){
					using( AndroidJavaObject windowManager= context.Call<AndroidJavaObject>("getWindowManager")){
						using( AndroidJavaObject metrics= windowManager.Call<AndroidJavaObject>("getDefaultDisplay")){
							// getMetrics fills the passed DisplayMetrics object in place, and the
							// fields below are then read back from it.
							metrics.Call("getMetrics",DisplayMetrics);
							Density = DisplayMetrics.Get<float>("density");
							DensityDPI= DisplayMetrics.Get<Int32>("densityDpi");
              				HeightPixels= DisplayMetrics.Get<Int32>("heightPixels");
               				WidthPixels= DisplayMetrics.Get<Int32>("widthPixels");
							ScaledDensity= DisplayMetrics.Get<float>("scaledDensity");
							XDPI= DisplayMetrics.Get<float>("xdpi");
							YDPI= DisplayMetrics.Get<float>("ydpi");
							
						}
					}
				}	
			}
			
		}
	}
	
	public static void GetCrossPromotion(){
		try{
			// A blocking request whose query carries the product id and the lower-cased platform
			// name.
			string data = HTTPRequest.getResponse("http://promo.example/banner_server.php?id_producto="+PRODUCT_ID+"&accion=impresion&platform="+Application.platform.ToString().ToLower());
			bool success=false;
			Dictionary<string,object> returndata = (Dictionary<string,object>)fastJSON.JsonParser.JsonDecode(data,ref success);
			
			if(success){
				// Banner fields are read only when codigo is "1". A missing key throws into the
				// catch below.
				if(returndata["codigo"].ToString()=="1"){
					id_banner=returndata["id_banner"].ToString();
					titulo=returndata["titulo"].ToString();
					descripcion=returndata["descripcion"].ToString();
					
					// Each banner id is offered at most once per device. The first sighting is
					// recorded and kept, and later sightings clear id_banner, while titulo and
					// descripcion keep the new values.
					int yaMostrado=PlayerPrefs.GetInt("CrossPromoShown"+id_banner,0);
					if(yaMostrado==0){
						PlayerPrefs.SetInt("CrossPromoShown"+id_banner,1);
						PlayerPrefs.Save();
						
					}else{
						id_banner="";
					}
				}
			}
		}catch(Exception e){
			// Any failure, such as a bad cast or a missing key, leaves no banner to show.
			id_banner="";
		}
		
	}
	
	/** Assets**/
	 
	public static string getEncryptedFileName(string file, int buildNumber){
		// Appending the device identifier makes the cached name differ per device, and the build
		// number suffix separates builds.
		return EncDec.CleanEncrypt(file+SystemInfo.deviceUniqueIdentifier, "YOUR_FILE_NAME_KEY")+"."+buildNumber;
	}
	
	public static string getPublicEncryptedFileName(string file, int buildNumber){
		string response=EncDec.CleanEncrypt(file, "YOUR_FILE_NAME_KEY")+"."+buildNumber;
		response+=".android.unity";
		return response;
	}
	
	public static bool persistentDownloadExists(string file, int buildNumber) {
		return false;
	}
	
	public static string getAssetDownloadURL(string file, bool isCached, int buildNumber){
		if(isCached){
			// Cached assets load from persistent storage by their device-specific name, while
			// uncached ones come from the remote base by the device-independent name.
			return "file://" + Application.persistentDataPath + "/" + getEncryptedFileName(file, buildNumber);
		}else{
			return ASSETS_DOWNLOAD_BASE_URL+getPublicEncryptedFileName(file, buildNumber);
		}
	}
	
	public static void savePersistentAsset(string file, byte[] bytes, int buildNumber)	{
	}
}

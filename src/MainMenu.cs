/*
 * Drives the game's whole front end with Unity's immediate-mode OnGUI. A static integer state
 * picks which screen is drawn: main menu, world carousel, level grid, purchase screens, shop,
 * credits or preview. last_state and time_start drive a one-second slide-and-fade between screens.
 * Start loads every texture from Resources and works out screen-proportional rectangles once; the
 * draw methods then reuse shared styles and scratch sizes, so each sets a style's background just
 * before its button. A modal alert, the alerta fields, collects yes/no answers that Update and the
 * draw methods read later, while coins arrive through Tapjoy events and store purchases go through
 * inApp.
 */
using UnityEngine;
using System.Collections;

public class MainMenu : MonoBehaviour
{	
	/// <summary>
	/// Assigned in the Inspector. On non-PC builds Start picks one entry at random and reloads a
	/// texture of the same name from Resources/Textures, so there the array must not be empty and
	/// each name must exist under that folder.
	/// </summary>
	public Texture[] bg_textures;

	Texture tex_mute, tex_unmute, tex_info, tex_facebook, tex_twitter, tex_gplus;	
	Texture tex_playbg, tex_pausebg, tex_logo, tex_next, tex_play, tex_no, tex_preview, tex_candau, tex_lite, tex_full_version;
	Texture tex_1_era, tex_2_eras, tex_get_free, tex_unlock, tex_coins, tex_new_levels, tex_game_center, tex_more_games, tex_continue;
	Texture tex_exit;
	Texture tex_renmetra, tex_welcome;
	Rect rect_button_mute, rect_button_info, rect_button_facebook, rect_button_twitter, rect_button_gplus;
	Rect rect_button_game_center, rect_button_play, rect_button_shop, rect_button_exit;
	Rect rect_button_shop_solutions, rect_button_shop_speed_controls, rect_button_shop_skips;
	Rect rect_button_shop_levels, rect_button_shop_level_packs, rect_button_shop_packs;
	Rect rect_button_shop_item_1, rect_button_shop_item_2, rect_button_shop_item_3, rect_button_shop_item_4;
	Rect rect_logo, rect_next, rect_preview, rect_ok, rect_no;
	Rect rect_levels, rect_close_shop, rect_close_alerta;
	Rect rect_lite, rect_full_version, rect_train_crisis_version, rect_tc_version_credits, rect_full;
	Rect rect_renmetra, rect_welcome;
	GUIStyle buttonstyle, playbuttonstyle, logostyle;
	int audio_active;
	/// <summary>
	/// Static, so it survives scene reloads: the once-per-process work in Start (launch counter,
	/// help reset, cross-promotion banner) runs only the first time this menu scene starts.
	/// </summary>
	[System.NonSerialized]
	private static bool firstTime = true;
	
	/// <summary>
	/// Current screen. 0 and 1 pass straight through to 2 (main menu); 3 is world selection, 4
	/// level selection, 5 preview/end, 6 not-genuine notice, 7 world purchase, 8 unlock offer, 9
	/// credits, 10 credits setup, 11 unlock-all purchase and 12 shop. It is static so a level scene
	/// can set it before this scene loads again.
	/// </summary>
	[System.NonSerialized]
	public static int state;
	/// <summary>
	/// Screen shown before the current one. OnGUI uses it to pick the slide direction of a
	/// transition, and the shop and purchase screens use it to decide where their back or close
	/// button returns.
	/// </summary>
	[System.NonSerialized]
	public static int last_state;
	
	/// <summary>
	/// Real time of the last screen change. OnGUI measures transition progress t from it, and the
	/// Android back key is ignored until one second has passed since it.
	/// </summary>
	[System.NonSerialized]
	private static float time_start;
	
	Texture[] tex_worlds;
	/// <summary>
	/// Scratch layout sizes overwritten by Start and by each draw method, so their value depends on
	/// which method ran last; drawLevelSelection even reads bh and bw for padding before replacing
	/// them.
	/// </summary>
	float bw, bh, bm2, bm3;
	/// <summary>
	/// bm is the current margin and is reassigned by Start, drawWorldSelection and
	/// drawLevelSelection; bw_w is the world-tile width fixed in Start. Both are static because the
	/// static loadNextLevel uses them to place the carousel.
	/// </summary>
	[System.NonSerialized]
	private static float bm, bw_w;
	Texture tex_level_complete, tex_level_blocked, tex_level_blocked_grey, tex_star, tex_backbutton;
	Texture tex_shop_solution, tex_shop_speed_control, tex_shop_skip, tex_shop_levels, tex_shop_levels_packs, tex_shop_packs;
	Texture tex_shop_solution_selected, tex_shop_speed_control_selected, tex_shop_skip_selected, tex_shop_levels_selected, tex_shop_levels_packs_selected, tex_shop_packs_selected;
	Rect rect_level, rect_star, rect_button_back, rect_button_back_w0, rect_button_next, rect_bg;
	GUIStyle levelbuttonstyle, starstyle;
	
	/// <summary>
	/// Nonzero once a playable level has been tapped; drawLevelSelection then fades to black over
	/// one second, counted from next_level_time, and loads the level.
	/// </summary>
	int next_level = 0;
	float next_level_time;
	
	[System.NonSerialized]
	public static int currentWorld;
	
	[System.NonSerialized]
	public static int currentLevel;
	
	/// <summary>
	/// Committed horizontal offset of the world carousel in pixels. scrollCurrent holds the live
	/// drag distance, scrollDest the snapped target that the offset eases toward, and lastCw the
	/// last snapped tile index (0, -1, -2 and so on).
	/// </summary>
	[System.NonSerialized]
	private static float scrollOffset = 0;
	[System.NonSerialized]
	private static float scrollCurrent = 0;
	float scrollStart;
	bool scrolling;
	[System.NonSerialized]
	private static float scrollDest = 0;
	float lastCw;
	
	AudioClip click_clip, error_clip;
	
	/// <summary>
	/// Modal alert state. alerta_visible shows it; alerta_buttons picks a yes/no pair over a single
	/// Next button; close_button picks a lone close X. alerta_result keeps the last answer after
	/// the alert closes, alerta_waiting marks a coin unlock waiting for that answer, and
	/// waiting_result marks the quit prompt waiting for it.
	/// </summary>
	[System.NonSerialized]
	private static bool alerta_visible = false;
	string alerta_text;
	bool alerta_buttons = false;
	bool alerta_result = false;
	bool alerta_waiting = false;
	bool close_button = true;
	bool waiting_result = false;
	
	[System.NonSerialized]
	private static bool show_preview_full = false;	
	/// <summary>
	/// Cached result of isWorldUnlocked(currentWorld), refreshed each time drawLevelSelection runs;
	/// it is static so loadNextLevel can read it from a level scene.
	/// </summary>
	[System.NonSerialized]
	public static bool world_unlocked;
	/// <summary>
	/// World index chosen for purchase, -1 until a world is tapped. drawWorldPurchase buys the
	/// inApp product with this number, and Update names it in analytics as NAME_WORLD_ plus one.
	/// </summary>
	int world_selected_to_purchase = -1;
	
	private Texture txtBanner;
	private Rect rectBanner;
	private Rect rectTextBanner;
	
	[System.NonSerialized]
	private static int unlocking_level = -1;
	
	/// <summary>
	/// One-shot parameters of showLabel: it applies them and then resets them to MiddleCenter and
	/// white, so a caller must set them right before each call that needs something else.
	/// </summary>
	[System.NonSerialized]
	public static TextAnchor default_anchor = TextAnchor.MiddleCenter;
	[System.NonSerialized]
	public static Color default_color = Color.white;
	
	/// <summary>
	/// Result of inApp.initInApp for this component: 0 means not tried yet, 1 succeeded and -1
	/// failed. The purchase and shop screens try it once and show store buttons only when it is 1.
	/// </summary>
	int correctInit = 0;
	
	/// <summary>
	/// True while a purchase or shop screen was opened from gameplay. It makes their close or
	/// continue button resume play through loadNextLevel, and it stops loadNextLevel's level-20 and
	/// level-24 prompts from firing again until a later call clears it.
	/// </summary>
	[System.NonSerialized]
	private static bool last_level_show_info_purchase = false;
	
	[System.NonSerialized]
	public static GameObject advertPlugin;
	
	AdvertPlugin advertPluginScript;
	
	PlayerPrefsManager playerPrefsManager;
	
	FlurryManager flurryManager;
	
	/// <summary>
	/// Shop tab, 0 to 5, as listed inside drawShop. While setCurrentShopCategory is false, drawShop
	/// picks the first tab that is not yet maxed out; the alert's OK button and
	/// didCompleteTransaction clear the flag so the pick is redone after a purchase.
	/// </summary>
	int currentShopCategory = 0;
	bool setCurrentShopCategory = false;
	
	/// <summary>
	/// Handle of a running async scene load. While it is not null, Update and OnGUI skip all their
	/// work; Start clears it when the scene comes up.
	/// </summary>
	[System.NonSerialized]
	public static AsyncOperation async = null;
	
	///////////////////////////////// KPI /////////////////////////////////
	[System.NonSerialized]
	public static GameObject appoxee;
	private AppoxeeInbox appoxeeInboxScript;
	///////////////////////////////// KPI /////////////////////////////////
	
	[System.NonSerialized]
	public static string worldRecentlyUnlocked;
	
	/// <summary>
	/// Set when the open yes/no alert is a coin purchase of one world or of all worlds. A yes
	/// answer is acted on in Update and drawLevelSelection, and a no answer clears both flags in
	/// showAlertaWindow.
	/// </summary>
	bool is_buying_country_by_tapjoy = false;
	bool is_buying_all_by_tapjoy = false;
	
	Rect rect_button_back_select_world;
	Rect rect_button_next_select_world;
	
	Texture tex_backPC;
	Texture tex_nextPC;
	/// <summary>
	/// Index of the single world shown by drawWorldSelectionPC. Its arrow buttons move it and keep
	/// it between 0 and the last world.
	/// </summary>
	int indexWPC = 0;
	
	Texture tex_bg;
	Rect rect_bg2;
	
	/// <summary>
	/// Frames counted since lastInterval. Every updateInterval seconds Update copies the count into
	/// fps, so fps is the number of frames in the last one-second window.
	/// </summary>
	int frames = 0;
	int fps = 0;
	float updateInterval = 1.0F;
	double lastInterval;
	
	float credits_time;
	/// <summary>
	/// titles and credits are parallel arrays walked by current during the credits screen; every
	/// entry goes through LocaleManager.getLiteral before it is shown.
	/// </summary>
	string[] titles = new string[]{"", "", "PRODUCER", "ASST_PRODUCER", "PROGRAMMING", "2D_ART", "3D_ART", "SOUND_EFFECTS", "MUSIC", "", ""};
	string[] credits = new string[]{"RENMETRA_PRODUCTION", "INPIRED_BY_TRAIN_CRISIS", "Alex Carter", "Sam Rivers", "Jordan Reyes, Casey Lund & Robin Hale", "Taylor Quinn", "Morgan Ellis", "Drew Bennett", "Drew Bennett", "POWERED_UNITY", "2013 ZALRITRA Games - Renmetra Online"};
	float anim_pos;
	float anim_alpha;
	int current;
	int next;
	
	/// <summary>
	/// Shared label style, created lazily by showLabel on first use; its alignment and colour are
	/// rewritten on every call.
	/// </summary>
	[System.NonSerialized]
	public static GUIStyle textstyle;
	
	/// <summary>
	/// Live request of StartDownload. After a failed download it stays set, so OnGUIDownload keeps
	/// showing the error instead of starting again.
	/// </summary>
	WWW download;
	/// <summary>
	/// Static so it survives scene reloads. OnGUI unloads it, together with its loaded assets,
	/// while sliding from world selection back to the main menu.
	/// </summary>
	[System.NonSerialized]
	private static AssetBundle assetBundle;
	/// <summary>
	/// Whether the era file for the current build was already stored. It decides between the
	/// Downloading and Loading messages and whether the downloaded bytes are saved.
	/// </summary>
	bool isAssetCached;
	
	/// <summary>
	/// Shows the modal alert with the given text. It keeps whatever alerta_buttons and close_button
	/// currently hold, so callers set those in the same frame to choose the layout.
	/// </summary>
	public virtual void  createAlerta ( string text  )
	{
		alerta_text = text;
		alerta_visible = true;
	}
	
	/// <summary>
	/// Hides the alert and resets it to the plain single-button layout. alerta_result is left
	/// untouched so whoever waits on the answer can still read it after the alert is gone.
	/// </summary>
	public virtual void  closeAlerta ( )
	{
		alerta_visible = false;
		alerta_buttons = false;
		close_button = false;
	}
	
	/// <summary>
	/// OnGUI draws this after every screen, with GUI.enabled turned back on, so the dimmed box,
	/// text and buttons sit above a screen that was drawn disabled. The text block spans the middle
	/// 60% of the width and 40% of the height.
	/// </summary>
	public virtual void  showAlerta ( )
	{
		if (alerta_visible) {
			GUI.enabled = true;
			GUI.color = new Color(0,0,0,0.75f);
			buttonstyle.normal.background = (Texture2D)tex_pausebg;
			GUI.Box(rect_bg,"",buttonstyle);
			GUI.color = new Color(1,1,1,1);
			float ms = 0.2f;
			if (close_button) {
				// With the close X shown, the text starts at 30% instead of 20% of the height,
				// which keeps it clear of the X near the top right.
				showLabel(Screen.width*ms,Screen.height*ms*1.5f,Screen.width*(1-2*ms),Screen.height*(1-3*ms),40,alerta_text);
			}
			else {
				showLabel(Screen.width*ms,Screen.height*ms,Screen.width*(1-2*ms),Screen.height*(1-3*ms),40,alerta_text);
			}
			buttonstyle.normal.background = null;
			// The buttons are drawn by showAlertaWindow inside a full-screen window with id 0 and
			// no background.
			GUI.Window(0,new Rect(0,0,Screen.width,Screen.height),showAlertaWindow,"",buttonstyle);
		}
	}

	/// <summary>
	/// Picks one of three layouts. A close X is drawn when close_button is set; a single Next
	/// button when alerta_buttons is false; otherwise an OK (play texture) and No pair that records
	/// alerta_result for later readers.
	/// </summary>
	public virtual void  showAlertaWindow ( int windowID  )
	{
		if (close_button) {
			buttonstyle.normal.background = (Texture2D)tex_no;
			if (GUI.Button(rect_close_alerta,"",buttonstyle)) {
				AudioSource.PlayClipAtPoint(click_clip,transform.position);
				closeAlerta();
			}
		}
		else {
			if (!alerta_buttons) {
				buttonstyle.normal.background = (Texture2D)tex_next;
				if (GUI.Button(rect_next,"",buttonstyle)) {
					AudioSource.PlayClipAtPoint(click_clip,transform.position);
					closeAlerta();
				}
			}
			else {
				buttonstyle.normal.background = (Texture2D)tex_play;
				if (GUI.Button(rect_ok,"",buttonstyle)) {
					AudioSource.PlayClipAtPoint(click_clip,transform.position);
					alerta_result = true;
					// Clearing the flag makes the shop choose its default tab again on its next
					// draw.
					setCurrentShopCategory = false;
					closeAlerta();
				}
				buttonstyle.normal.background = (Texture2D)tex_no;
				if (GUI.Button(rect_no,"",buttonstyle)) {
					AudioSource.PlayClipAtPoint(click_clip,transform.position);
					alerta_result = false;
					closeAlerta();
					// Answering no drops any pending coin purchase, so Update neither spends nor
					// logs it later.
					if(is_buying_country_by_tapjoy){
						is_buying_country_by_tapjoy = false;
					}
					if(is_buying_all_by_tapjoy){
						is_buying_all_by_tapjoy = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// Tapjoy callbacks overwrite LevelSelection.num_coins with the balance the service reports;
	/// every coin check in this class compares that field against a price.
	/// </summary>
	public virtual void  HandleGetTapPointsSucceeded ( int points  )
	{
		print("HandleGetTapPointsSucceeded: "+points);
		
		LevelSelection.num_coins = points;
	}
	
	public virtual void  HandleGetTapPointsFailed ( )
	{
		print("HandleGetTapPointsFailed");
	}
	
	public virtual void  HandleSpendTapPointsSucceeded ( int points  )
	{
		print("HandleSpendTapPointsSucceeded: "+points);
		
		LevelSelection.num_coins = points;
	}
	
	public virtual void  HandleAwardTapPointsSucceeded ( )
	{
		// The award event carries no amount, so the balance is read again with QueryTapPoints.
		print("HandleAwardTapPointsSucceeded: "+TapjoyPlugin.QueryTapPoints());
		
		LevelSelection.num_coins = TapjoyPlugin.QueryTapPoints();
	}
	
	public virtual void  HandleAwardTapPointsFailed ( )
	{
		print("HandleAwardTapPointsFailed");
	}
	
	public virtual void  HandleGetDailyRewardAdSucceeded ( )
	{
		print("HandleGetDailyRewardAdSucceeded");
		
		// The daily reward ad requested in Start is shown as soon as it is ready.
		TapjoyPlugin.ShowDailyRewardAd();
	}
	
	public virtual void  HandleGetDailyRewardAdFailed ( )
	{
		print("HandleGetDailyRewardAdFailed");
	}
	
	public virtual void  OnEnable ( )
	{
		// Tapjoy events are static and outlive this component. OnDisable removes the same handlers
		// so a menu destroyed by an earlier scene load is never called.
		TapjoyPlugin.getTapPointsSucceeded += HandleGetTapPointsSucceeded;
		TapjoyPlugin.getTapPointsFailed += HandleGetTapPointsFailed;
		TapjoyPlugin.spendTapPointsSucceeded += HandleSpendTapPointsSucceeded;
		TapjoyPlugin.awardTapPointsSucceeded += HandleAwardTapPointsSucceeded;
		TapjoyPlugin.awardTapPointsFailed += HandleAwardTapPointsFailed;
		TapjoyPlugin.getDailyRewardAdSucceeded += HandleGetDailyRewardAdSucceeded;
		TapjoyPlugin.getDailyRewardAdFailed += HandleGetDailyRewardAdFailed;
	}
	
	public virtual void  OnDisable ( )
	{
		TapjoyPlugin.getTapPointsSucceeded -= HandleGetTapPointsSucceeded;
		TapjoyPlugin.getTapPointsFailed -= HandleGetTapPointsFailed;
		TapjoyPlugin.spendTapPointsSucceeded -= HandleSpendTapPointsSucceeded;
		TapjoyPlugin.awardTapPointsSucceeded -= HandleAwardTapPointsSucceeded;
		TapjoyPlugin.awardTapPointsFailed -= HandleAwardTapPointsFailed;
		TapjoyPlugin.getDailyRewardAdSucceeded -= HandleGetDailyRewardAdSucceeded;
		TapjoyPlugin.getDailyRewardAdFailed -= HandleGetDailyRewardAdFailed;
	}
	
	public virtual void  Awake ( )
	{
		// flurryManager must sit on the same GameObject, because every analytics call below uses
		// it without a null check.
		flurryManager = (FlurryManager)GetComponent(typeof(FlurryManager));
	}
	
	public virtual void  Start ( )
	{
		// The locale is loaded first, since nearly everything drawn afterwards goes through
		// LocaleManager.getLiteral.
		LocaleManager.loadCurrentLocale();
		
		// Owning every world turns the lite flag off for this run. drawMainMenu and the world
		// screens repeat the same promotion on every draw.
		if(allWorldsUnlocked()){
			GlobalData.isLite = false;
		}
		
		Application.targetFrameRate = 60;
		
		if(Application.platform == RuntimePlatform.Android){
			// On Android, native plugin calls need the current thread attached to the Java VM
			// first.
			AndroidJNI.AttachCurrentThread();
			TapjoyPlugin.RequestTapjoyConnect("TAPJOY_ANDROID_APP_ID", "TAPJOY_ANDROID_SECRET_KEY");
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer){
			TapjoyPlugin.RequestTapjoyConnect("TAPJOY_IOS_APP_ID", "TAPJOY_IOS_SECRET_KEY");
		}
		
		// The device identifier is set as the Tapjoy user before each request, so the balance and
		// offers refer to the same user.
		TapjoyPlugin.SetUserID(SystemInfo.deviceUniqueIdentifier);
		TapjoyPlugin.GetTapPoints();
		
		TapjoyPlugin.SetUserID(SystemInfo.deviceUniqueIdentifier);
		TapjoyPlugin.GetDailyRewardAd();
		
		TapjoyPlugin.SetUserID(SystemInfo.deviceUniqueIdentifier);
		
		////////////////////////////////////////// IN APPS //////////////////////////////////////////
		inApp.checkFirstTime();
		// Initializes the store plugin for this scene. The purchase screens call initInApp again
		// themselves and record the outcome in correctInit.
		inApp.initInApp();
		////////////////////////////////////////// IN APPS //////////////////////////////////////////
		
		if (state > 0) {
			// Music starts only when the menu is re-entered with a state already set, such as
			// coming back from a level; on a cold start state is still 0.
			audio.Play();
		}
		click_clip = (AudioClip)Resources.Load("Audio/click",typeof(AudioClip));
		error_clip = (AudioClip)Resources.Load("Audio/error",typeof(AudioClip));
		// GameAudio defaults to 1, sound on. A value of 0 both zeroes the listener volume and
		// pauses it; the mute button writes the same key.
		audio_active = PlayerPrefs.GetInt("GameAudio",1);
		if (audio_active == 0) {
			AudioListener.volume = 0;
			AudioListener.pause = true;
		}
		else {
			AudioListener.volume = 1.0F;
			AudioListener.pause = false;
		}
		
		
		tex_info = (Texture)Resources.Load("Buttons/info");
		
		tex_mute = (Texture)Resources.Load("Buttons/mute");
		tex_unmute = (Texture)Resources.Load("Buttons/unmute");
		tex_facebook = (Texture)Resources.Load("Buttons/facebook");
		tex_twitter = (Texture)Resources.Load("Buttons/twitter");
		tex_gplus = (Texture)Resources.Load("Buttons/plus");
		tex_game_center = (Texture)Resources.Load("Buttons/game_center");
		tex_next = (Texture)Resources.Load("Buttons/next");
		tex_play = (Texture)Resources.Load("Buttons/play");
		tex_no = (Texture)Resources.Load("Buttons/no");
		
		tex_preview = (Texture)Resources.Load("Textures/final_demo");
		
		tex_candau = (Texture)Resources.Load("Buttons/candau");
		
		tex_pausebg = (Texture)Resources.Load("Textures/pause_bg");

		tex_playbg = (Texture)Resources.Load("Buttons/playbg");
		
		tex_logo = (Texture)Resources.Load("Buttons/logo_tc");
		
		tex_renmetra = (Texture)Resources.Load("Textures/renmetra");
		tex_welcome = (Texture)Resources.Load("Textures/welcome");
		
		tex_1_era = (Texture)Resources.Load("Buttons/1_era");
		tex_2_eras = (Texture)Resources.Load("Buttons/2_eras");
		tex_get_free = (Texture)Resources.Load("Buttons/get_free");
		tex_unlock = (Texture)Resources.Load("Buttons/unlock_era");
		tex_coins = (Texture)Resources.Load("Buttons/gold");
		tex_continue = (Texture)Resources.Load("Buttons/continue");
		tex_exit = (Texture)Resources.Load("Buttons/exit");
		tex_backPC = (Texture)Resources.Load("Buttons/backPC");
		tex_nextPC = (Texture)Resources.Load("Buttons/nextPC");
		
		tex_new_levels = (Texture)Resources.Load("Buttons/new_levels");
		rect_levels = new Rect(0, 0, 1, 1);
		
		tex_full_version = (Texture)Resources.Load("Textures/buy_full");
		
		// Full-version button: 30% of the width, with height kept to the texture's aspect, placed
		// above the bottom-right shop button whose height is h2. At 800x480 with a 2:1 play
		// texture, h2 is 96, m is 7.2 and the button's x is 552.8.
		float w = Screen.width*0.3f;
		float h = w*tex_full_version.height/tex_full_version.width;
		
		float w2 = Screen.width*0.24f;
		float h2 = w2*tex_playbg.height/tex_playbg.width;
		float m = Screen.height*0.015f;
		rect_full_version = new Rect(Screen.width-(w+m),Screen.height-(h+h2+m),w,h);
		// The cross-promotion button is the same image at 80% size. Its credits-screen copy has
		// the same size but sits 0.6 h lower.
		rect_train_crisis_version = new Rect(Screen.width-(w*0.8f+m), Screen.height-(h*0.8f+h2+m), w*0.8f, h*0.8f);
		rect_tc_version_credits = new Rect(Screen.width-(w*0.8f+m), Screen.height-(h*0.2f+h2+m), w*0.8f, h*0.8f);
		
		float ms = 0.1f;
		// Dim backdrop of the alert: 10% margins at the sides, with height taken from the 80%
		// width and the pause texture's aspect.
		rect_bg = new Rect(Screen.width*ms,Screen.height*ms,Screen.width*(1-2*ms),Screen.width*(1-2*ms)*tex_pausebg.height/tex_pausebg.width);
			
		int i;
		// One tile texture per world, loaded from Resources/Worlds by the name in
		// LevelSelection.LevelButton, which must be at least as long as LevelCount.
		tex_worlds = new Texture[LevelSelection.LevelCount.Length];
		for (i = 0; i < LevelSelection.LevelCount.Length; i++)
			tex_worlds[i] = (Texture)Resources.Load("Worlds/"+LevelSelection.LevelButton[i]);
		
		// Bottom row of square icons: side 15% of the height, gap 1.5%. At 480 pixels high that
		// gives 72 and 7.2, so mute sits at (7.2, 400.8) with info one slot above it.
		bw = Screen.height*0.15f;
		bm = Screen.height*0.015f;
			
		rect_button_mute = new Rect(bm,Screen.height-bw-bm,bw,bw);
		rect_button_info = new Rect(bm,Screen.height-bw*2-bm*2,bw,bw);
		rect_button_exit = new Rect(Screen.width-bw-bm,Screen.height-bw-bm,bw,bw);
		
		rect_button_facebook = new Rect(bw+bm*2,Screen.height-bw-bm,bw,bw);
		// The social icons step by slightly different gaps. At 480 high, twitter starts at
		// 2*(72+11.52) = 167.04 and the gplus icon at 3*(72+10.8) = 248.4.
		rect_button_twitter = new Rect(2*(bw+bm*1.6f),Screen.height-bw-bm,bw,bw);
		rect_button_gplus = new Rect(3*(bw+bm*1.5f),Screen.height-bw-bm,bw,bw);
		
		rect_button_game_center = new Rect(4*(bw+bm*1.4f),Screen.height-bw-bm,bw,bw);

		// RENMETRA Splash size
		w = Screen.width;
		// Splash textures fill the full width and are centred vertically, with height kept to
		// their aspect.
		h = w*tex_renmetra.height/tex_renmetra.width;
		
		float lh = (Screen.height-h)/2;
		
		rect_renmetra = new Rect(0, lh, w, h);
		
		h = w*tex_welcome.height/tex_welcome.width;
		lh = (Screen.height-h)/2;		
		rect_welcome = new Rect(0, lh, w, h);

		rect_full = new Rect(0,0,Screen.width, Screen.height);

		
		buttonstyle = new GUIStyle();
		buttonstyle.normal.textColor = Color.white;
		buttonstyle.alignment = TextAnchor.MiddleCenter;
		
		playbuttonstyle = new GUIStyle();
		playbuttonstyle.normal.textColor = Color.white;
		playbuttonstyle.normal.background = (Texture2D)tex_playbg;
		playbuttonstyle.alignment = TextAnchor.MiddleCenter;
		playbuttonstyle.font = (Font)Resources.Load("Fonts/GLAWB");
		w = Screen.width*0.3f;
		h = w*tex_playbg.height/tex_playbg.width;
		// Play button: 30% of the width and centred, its top at 55% of the height minus a sixth of
		// its width. The shop item buttons below reuse this same w and h.
		rect_button_play = new Rect(Screen.width/2-w/2,Screen.height*0.55f-w/6,w,h);
		
		// Six shop tabs in a left column, each 15% of the height tall but stepping by 14%, so
		// neighbours overlap by 1% of the height.
		rect_button_shop_solutions = new Rect(0.05f*Screen.width,0.1f*Screen.height,0.25f*Screen.width,0.15f*Screen.height);
		rect_button_shop_speed_controls = new Rect(0.05f*Screen.width,0.24f*Screen.height,0.25f*Screen.width,0.15f*Screen.height);
		rect_button_shop_skips = new Rect(0.05f*Screen.width,0.38f*Screen.height,0.25f*Screen.width,0.15f*Screen.height);
		
		rect_button_shop_levels = new Rect(0.05f*Screen.width,0.52f*Screen.height,0.25f*Screen.width,0.15f*Screen.height);
		rect_button_shop_level_packs = new Rect(0.05f*Screen.width,0.66f*Screen.height,0.25f*Screen.width,0.15f*Screen.height);
		rect_button_shop_packs = new Rect(0.05f*Screen.width,0.8f*Screen.height,0.25f*Screen.width,0.15f*Screen.height);
		
		rect_button_shop_item_1 = new Rect(0.35f*Screen.width,0.24f*Screen.height,w,h);
		rect_button_shop_item_2 = new Rect(0.65f*Screen.width,0.24f*Screen.height,w,h);
		rect_button_shop_item_3 = new Rect(0.35f*Screen.width,0.49f*Screen.height,w,h);
		rect_button_shop_item_4 = new Rect(0.65f*Screen.width,0.49f*Screen.height,w,h);
		
		w = Screen.width*0.24f;
		h = w*tex_playbg.height/tex_playbg.width;
		// Shop button at the bottom right, 24% wide. bm here is still the 1.5%-of-height margin,
		// because it is reassigned only further down; at 800x480 with h of 96 the button lands at
		// (600.8, 376.8).
		rect_button_shop = new Rect(Screen.width-(w+bm),Screen.height-(h+bm),w,h);
		
		logostyle = new GUIStyle();
		logostyle.normal.background = (Texture2D)tex_logo;

		rect_logo = new Rect(Screen.width*0.1f,Screen.height*0.05f,Screen.width*0.8f,Screen.width*0.8f*tex_logo.height/tex_logo.width);
		
		tex_level_complete = (Texture)Resources.Load("Buttons/levelbg");
		tex_level_blocked = (Texture)Resources.Load("Buttons/levelblockbg");
		tex_level_blocked_grey = (Texture)Resources.Load("Buttons/levelblockbg_grey");
		tex_star = (Texture)Resources.Load("Buttons/star");
		tex_backbutton = (Texture)Resources.Load("Buttons/back");
		
		tex_shop_solution = (Texture)Resources.Load("Textures/store/boton_solutions");
		tex_shop_speed_control = (Texture)Resources.Load("Textures/store/boton_speed_controls");
		tex_shop_skip = (Texture)Resources.Load("Textures/store/boton_skips");
		
			tex_shop_levels = (Texture)Resources.Load("Textures/store/boton_levels");
			tex_shop_levels_packs = (Texture)Resources.Load("Textures/store/boton_level_packs");
			tex_shop_levels_packs_selected = (Texture)Resources.Load("Textures/store/boton_level_packs_selected");
			tex_shop_levels_selected = (Texture)Resources.Load("Textures/store/boton_levels_selected");
		
		tex_shop_packs = (Texture)Resources.Load("Textures/store/boton_packs");
		
		tex_shop_solution_selected = (Texture)Resources.Load("Textures/store/boton_solutions_selected");
		tex_shop_speed_control_selected = (Texture)Resources.Load("Textures/store/boton_speed_controls_selected");
		tex_shop_skip_selected = (Texture)Resources.Load("Textures/store/boton_skips_selected");
		tex_shop_packs_selected = (Texture)Resources.Load("Textures/store/boton_packs_selected");
		
		// Preview panel: 80% of the height, width from the texture's aspect, centred on screen.
		bh = Screen.height*0.8f;
		bw = bh*tex_preview.width/tex_preview.height;
		rect_preview = new Rect((Screen.width-bw)/2,(Screen.height-bh)/2,bw,bh);
		
		// From here on, bw is 10% of the width and bm 5% of the height. Every navigation rectangle
		// below uses these values, not the sizes above.
		bw = Screen.width*0.1f;
		bm = Screen.height*0.05f;
		rect_button_back = new Rect(bm, Screen.height-bm-bw, bw, bw);
		rect_button_back_w0 = new Rect(Screen.height*0.015f, Screen.height-bw-Screen.height*0.015f, bw, bw);
		rect_next = new Rect(Screen.width/2-bw/2,Screen.height*0.6f,bw,bw);
		rect_button_back_select_world = new Rect(bm, Screen.height/2-bw/2, bw, bw);
		rect_button_next_select_world = new Rect(Screen.width-(bm+bw), Screen.height/2-bw/2, bw, bw);
		// OK sits one button width to the right of the centred Next position and No one width to
		// the left, so the pair flanks where Next would be.
		rect_ok = new Rect(Screen.width/2-bw/2+bw,Screen.height*0.6f,bw,bw);
		rect_no = new Rect(Screen.width/2-bw/2-bw,Screen.height*0.6f,bw,bw);
		rect_close_shop = new Rect(Screen.width-(bw*0.9f-bm)*2,bm,bw*0.9f,bw*0.9f);
		rect_close_alerta = new Rect(Screen.width*0.785f,Screen.height*0.125f,bw*0.8f,bw*0.8f);
		
		bw = Screen.width*0.26f;
		bh = bw*tex_continue.height/tex_continue.width;
		rect_button_next = new Rect(Screen.width-bm-bw,Screen.height-bm-bh,bw,bh);
		
		levelbuttonstyle = new GUIStyle();
		levelbuttonstyle.normal.textColor = Color.white;
		levelbuttonstyle.normal.background = (Texture2D)tex_level_complete;
		levelbuttonstyle.alignment = TextAnchor.UpperCenter;
		levelbuttonstyle.font = (Font)Resources.Load("Fonts/sketch");
		// Initial padding of the level number inside its tile, taken from the continue button's
		// size; drawLevelSelection recomputes it from bh and bw on each draw.
		levelbuttonstyle.padding.top = (int)(bh*0.3f);
		levelbuttonstyle.padding.right = (int)(bw*0.2f);
		
		// Width of one world tile in the carousel, with bm at 5% of the height at this point. At
		// 800x480, bm is 24 and the width is (800-48-72)/1.6 = 425.
		bw_w = (Screen.width-bm*2-bm*3)/1.6f;
		
		time_start = Time.realtimeSinceStartup;
		// A level may leave time scaled down, and drawWorldSelection's easing uses Time.deltaTime.
		Time.timeScale = 1;
		
		mobileIntegration.inicializar(LevelSelection.getUrlCurrent(), GlobalData.isLite);
		mobileIntegration.trackPageView(Application.loadedLevelName);
		
		mobileIntegration.hideAd();
		
		// Once per process: stores the genuineness result, counts launches, resets the per-session
		// help count to 5 and fetches a cross-promotion banner.
		if (firstTime) {
			GlobalData.notGeniune = !checkGenuineVersion();
			
			int numExecutions = PlayerPrefs.GetInt("NumExecutions", 0);
			++numExecutions;
			PlayerPrefs.SetInt("NumExecutions", numExecutions);
			
			PlayerPrefs.SetInt("Helps_Session",5);
			
			PlayerPrefs.Save();
			
			mobileIntegration.GetCrossPromotion();
			// A banner id left by GetCrossPromotion starts the image download. While id_banner is
			// set, OnGUI disables the screen and drawMainMenu shows the banner overlay.
			if (mobileIntegration.id_banner != "") StartCoroutine(downloadTexture());
			
			firstTime = false;
		}
		
		// The ad plugin object is optional; its script is fetched only when an object with that
		// tag exists.
		advertPlugin = GameObject.FindWithTag("advertPlugin");
		if (advertPlugin)
			advertPluginScript = (AdvertPlugin)advertPlugin.GetComponent("AdvertPlugin");
		
		playerPrefsManager = (PlayerPrefsManager)Object.FindObjectOfType(typeof(PlayerPrefsManager));
		
		WorldUpdater.InitPlayerPrefsInApps();
		
		currentShopCategory = 0;
		setCurrentShopCategory = false;
		
		async = null;
		
		indexWPC = 0;
		
		// Mobile builds draw a random full-screen background behind every screen. PC builds skip
		// it here, and OnGUI skips drawing it too.
		if(!GlobalData.isBigFishPC && !GlobalData.isPCVersion){
			int lengthBG = bg_textures.Length;
			int randomIndexBG = Random.Range( 0, lengthBG );
			
			string strName = bg_textures[randomIndexBG].name;
			
			tex_bg = (Texture)Resources.Load("Textures/"+strName);
			rect_bg2 = new Rect(0,0,Screen.width,Screen.height);
		}
		
	}
	
	/// <summary>
	/// Waits for the banner image, then lays it out: 40% of the width at 5% from the left, centred
	/// vertically, with the text block to its right after another 5% gap.
	/// </summary>
	public virtual IEnumerator downloadTexture ()
	{
		// cargar la textura
		WWW www = new WWW("http://www.uplayonline.example/images/banners/banner"+mobileIntegration.id_banner+".png");
		while(!www.isDone) yield return www;
		txtBanner = www.texture;
		
		// generar los rect
		float w = Screen.width*0.4f;
		float h = txtBanner.height*w/txtBanner.width;
		float lh = (Screen.height-h)/2;
		rectBanner = new Rect(Screen.width*0.05f, lh, w, h);
		rectTextBanner = new Rect(rectBanner.xMax + Screen.width*0.05f, lh, Screen.width*0.45f, h);
	}
	
	/// <summary>
	/// Nothing here runs while a scene is loading asynchronously.
	/// </summary>
	public virtual void  Update ( )
	{
		if (async == null) {
			
			//FPS
			frames++;
			float currentTime = Time.realtimeSinceStartup;
			// For example, if 58 frames have been counted when the one-second window closes, fps
			// becomes 58 and the count restarts.
			if (currentTime >= lastInterval + updateInterval) {
				fps = frames;
				frames = 0;
				lastInterval = currentTime;
			}
			
			if (Application.platform == RuntimePlatform.WindowsPlayer)
			{
				// On the Windows player, holding Escape quits at once.
				if (Input.GetKey(KeyCode.Escape))
					Application.Quit();
			}
			else if (Application.platform == RuntimePlatform.Android)
			{
				// The Android back key steps one screen back: 3 to 2, 4 to 3, 7 to 4. On the menu
				// it opens the leave prompt, and a second press while any alert is showing quits.
				// Other states ignore it, and a press always ends this Update early.
				if (Input.GetKeyDown(KeyCode.Escape))
				{
					if (state <= 2) {
						// Presses within one second of the last screen change are ignored, so one
						// press cannot skip several screens during a transition.
						if (Time.realtimeSinceStartup-time_start <= 1) return;
						if (!alerta_visible) {
							createAlerta(LocaleManager.getLiteral("LEAVE_GAME"));
							alerta_buttons = true;
							waiting_result = true;
							close_button = false;
						}
						else Application.Quit();
					}
					else if (state == 3) {
						if (Time.realtimeSinceStartup-time_start <= 1) return;
						state = 2;
						last_state = 3;
						time_start = Time.realtimeSinceStartup;
					}
					else if (state == 4) {
						if (Time.realtimeSinceStartup-time_start <= 1) return;
						state = 3;
						last_state = 4;
						time_start = Time.realtimeSinceStartup;
					}
					else if (state == 7) {
						if (Time.realtimeSinceStartup-time_start <= 1) return;
						
						state = 4;
						last_state = 7;
						time_start = Time.realtimeSinceStartup;
					}
					return;
				}
			}
			
			// Swipe handling for the world carousel. While the button is held, the drag distance
			// goes into scrollCurrent; on release it is added to scrollOffset and a new target
			// tile is chosen.
			if (state == 3) {
				if (Input.GetMouseButtonDown(0)) {
					scrolling = true;
					scrollStart = Input.mousePosition.x;
				}
				if (scrolling) {
					if (Input.GetMouseButton(0)) {
						scrollCurrent = Input.mousePosition.x-scrollStart;
					}
					else {
						scrolling = false;
						scrollOffset += scrollCurrent;
						scrollCurrent = 0;
						// Snaps by at most one tile per swipe. With a tile step of 449 (425+24)
						// and lastCw at 0, a release at offset -100 gives -0.22, below -0.1, so cw
						// becomes -1 and scrollDest -449. A release at -30 gives -0.07 and stays
						// on tile 0.
						float cw = scrollOffset/(bw_w+bm);
						if (cw-lastCw < -0.1f) cw = lastCw-1;
						else if (cw-lastCw < 0) cw = lastCw;
						if (cw-lastCw > 0.1f) cw = lastCw+1;
						else if (cw-lastCw > 0) cw = lastCw;
						// Keeps the target between the first tile, 0, and the last, -(worlds-1).
						if (cw > 0) cw = 0;
						if (cw < -(LevelSelection.LevelCount.Length-1)) cw = -(LevelSelection.LevelCount.Length-1);
						lastCw = cw;
						scrollDest = cw*(bw_w+bm);
					}
				}
			}
	
      		// CheckInApps returns a product index once a store purchase has completed; that
      		// purchase is logged by product name.
      		int itemBought = WorldUpdater.CheckInApps();
			
			if(itemBought>0)
			{
				string flurryTitle = "Shop-ItemBought";
				string flurryParams = "Params#"+inApp.getNameProduct(itemBought);
				flurryManager.LogFlurryEventWithParams(flurryTitle, flurryParams);
			}

			// A confirmed coin purchase of one world is only logged here; drawLevelSelection uses
			// the same answer to write the unlock and spend the coins.
			if(is_buying_country_by_tapjoy && alerta_result){

				string flurryTitle = "Tapjoy-CountryBought";
				string flurryParams = "Params#"+LocaleManager.getLiteral("NAME_WORLD_"+(world_selected_to_purchase+1));
				
				flurryManager.LogFlurryEventWithParams(flurryTitle, flurryParams);
				is_buying_country_by_tapjoy = false;
				alerta_result = false;
			}
			
			// Confirmed coin purchase of every world. For each world from 1 up that lacks a
			// TJWorld chain, one is written, which isWorldUnlocked then accepts. The points are
			// spent on the service, and the local balance is lowered at once so the screen updates
			// before the next balance callback.
			if(is_buying_all_by_tapjoy && alerta_result){
				
				for(int w = 1; w < LevelSelection.LevelCount.Length; w++){
					if(!PlayerPrefs.HasKey("TJWorld"+w)){
						PlayerPrefs.SetString("TJWorld"+w, EncDec.getWorldChain(w, "WORLD_CHAIN_SALT", SystemInfo.deviceUniqueIdentifier));
					}
				}
				PlayerPrefs.Save();
				TapjoyPlugin.SpendTapPoints(LevelSelection.all_unlock_price);
				LevelSelection.num_coins -= LevelSelection.all_unlock_price;

				string flurryTitle = "Tapjoy-AllBought";
				string flurryParams = "Params#AllWorldPurchased";
				
				flurryManager.LogFlurryEventWithParams(flurryTitle, flurryParams);
				is_buying_all_by_tapjoy = false;
				alerta_result = false;
			}
		}
	}

	/// <summary>
	/// Draws the current screen, then the alert and overlays. A screen entered through a transition
	/// first redraws the previous screen sliding away and fading out over half a second, then fades
	/// itself in over the next half second.
	/// </summary>
	public virtual void  OnGUI ( )
	{
		if (async == null) {
			// t is the time since the last screen change and is the clock for every transition
			// below.
			float t = Time.realtimeSinceStartup-time_start;
			float alpha = 1;
			Vector3 offset = Vector3.zero;
			
			if(!GlobalData.isBigFishPC && !GlobalData.isPCVersion){
				GUI.DrawTexture(rect_bg2,tex_bg);
			}
			
			// An open alert or banner disables all screen buttons; GUI.enabled is turned back on
			// before the alert itself is drawn.
			if(alerta_visible || mobileIntegration.id_banner!=""){
				GUI.enabled = false;
			}
			
			// Initial
			if (state == 0) { 
				// States 0 and 1 last one OnGUI call each and end on the main menu.
				state = 1;
			}
			
			else if (state == 1) {
				state = 2;
			}
			
			// Main menu
			else if (state == 2) {
				alpha = 1;
				
				// Coming back from world selection, the carousel slides right and fades during the
				// first half second, and the era bundle is unloaded. At t 0.25 its alpha is 0.5
				// and its offset SmoothStep(0,width,0.5), half the width. The menu's alpha,
				// (t-0.5)*2, stays at or below 0 until then and reaches 1 at t 1.
				if (last_state == 3) {
					if (t < 0.5f) {
						alpha = 1-t*2;
						offset = new Vector3(Mathf.SmoothStep(0,Screen.width,t*2), 0, 0);
						GUI.matrix = Matrix4x4.TRS(offset, Quaternion.identity, Vector3.one);
						
						if(assetBundle != null)
						{
							assetBundle.Unload(true);
						}
						assetBundle = null;
						
						if (!GlobalData.isBigFishPC && !GlobalData.isPCVersion){
							drawWorldSelection(alpha);
						}else{
							drawWorldSelectionPC(alpha);
						}
					}
					if (t < 1) alpha = (t-0.5f)*2;
					else alpha = 1;
				}
				
				GUI.color = new Color(1,1,1,alpha);
				GUI.matrix = Matrix4x4.identity;				
				
				drawMainMenu();
		
			}
				
			// World selection
			else if (state == 3) {

				if (t < 0.5f) {
					alpha = 1-t*2;
					
					// Coming from the main menu, the menu slides left; coming from level
					// selection, the grid slides right, matching the direction of travel.
					if (last_state == 2) {
						offset = new Vector3(Mathf.SmoothStep(0,-Screen.width,t*2), 0, 0);
						GUI.matrix = Matrix4x4.TRS(offset, Quaternion.identity, Vector3.one);
						
						drawMainMenu();
					}
					else if (last_state == 4) {
						offset = new Vector3(Mathf.SmoothStep(0,Screen.width,t*2), 0, 0);
						GUI.matrix = Matrix4x4.TRS(offset, Quaternion.identity, Vector3.one);
						
						drawLevelSelection();
					}
				}
				// When last_state is 3 itself, as set by the unlock offer, the carousel appears at
				// full alpha with no fade.
				if (t < 1 && last_state != 3) alpha = (t-0.5f)*2;
				else alpha = 1;

				GUI.color = new Color(1,1,1,alpha);
				GUI.matrix = Matrix4x4.identity;
				
				if (!GlobalData.isBigFishPC && !GlobalData.isPCVersion){
					drawWorldSelection(alpha);
				}else{
					drawWorldSelectionPC(alpha);
				}
			}
			
			// Level selection
			else if (state == 4) {
				// Entering from the carousel, the carousel slides left and fades out first.
				if (last_state == 3) {
					if (t < 0.5f) {
						alpha = 1-t*2;
						offset = new Vector3(Mathf.SmoothStep(0,-Screen.width,t*2), 0, 0);
						GUI.matrix = Matrix4x4.TRS(offset, Quaternion.identity, Vector3.one);
						GUI.color = new Color(1,1,1,alpha);
						
						if (!GlobalData.isBigFishPC && !GlobalData.isPCVersion){
							drawWorldSelection(alpha);
						}else{
							drawWorldSelectionPC(alpha);
						}
					}
					if (t < 1) alpha = (t-0.5f)*2;
					else alpha = 1;
				}
				else {
					// go to world after show info purchase
					if ((last_state == 11 || last_state == 12) && world_unlocked && currentLevel < LevelSelection.LevelsUnlocked[currentWorld]) {
						// Returning from a purchase screen to a level the player may now play:
						// loadNextLevel has already started a scene load, so a loading message is
						// shown.
						default_anchor = TextAnchor.MiddleCenter;
						showLabel(0,Screen.height*0.4f,Screen.width,Screen.height*0.1f,60,LocaleManager.getLiteral("LOADING"));
						
						if (t < 1) alpha = (t-0.5f)*2;
						else alpha = 1;
					}
					else {
						// Any other entry simply fades the grid in over half a second.
						if (t < 0.5f) alpha = t*2;
						else alpha = 1;
					}
				}
				
				GUI.color = new Color(1,1,1,alpha);
				GUI.matrix = Matrix4x4.identity;

				drawLevelSelection();
			}

			// Preview
			else if (state == 5) {
				// Preview/end screen. Tapping the panel leads to the store in the lite build and
				// to the menu otherwise; the back button always returns to the menu.
				buttonstyle.normal.background = (Texture2D)tex_preview;
				if (GUI.Button(rect_preview,"",buttonstyle)) {
					state = 2;
					AudioSource.PlayClipAtPoint(click_clip,transform.position);
					if(GlobalData.isLite){
						LevelSelection.goToAppStore();
					}
					else{
						state = 2;
						last_state = 2;
						time_start = Time.realtimeSinceStartup;
					}
				}
				
				if(GlobalData.isLite){
					showLabel(rect_preview.xMin+rect_preview.width*0.1f,rect_preview.yMin+rect_preview.height*0.1f,rect_preview.width*0.8f,rect_preview.height*0.25f,24,LocaleManager.getLiteral("GOTO_FULL"));
				}
				else{
					showLabel(rect_preview.xMin+rect_preview.width*0.1f,rect_preview.yMin+rect_preview.height*0.1f,rect_preview.width*0.8f,rect_preview.height*0.25f,24,LocaleManager.getLiteral("CONGRATULATIONS_GAME_COMPLETE"));
				}
				
				GUI.color = new Color(1,1,1,alpha);
				buttonstyle.normal.background = (Texture2D)tex_backbutton;
				if (GUI.Button(rect_button_back,"",buttonstyle)) {
					AudioSource.PlayClipAtPoint(click_clip,transform.position);
					state = 2;
					last_state = 2;
					time_start = Time.realtimeSinceStartup;
				}
			}
			
			// Version is not genuine
			else if (state == 6) {
				// Same layout as the preview screen, showing the not-genuine message.
				buttonstyle.normal.background = (Texture2D)tex_preview;
				if (GUI.Button(rect_preview,"",buttonstyle)) {
					state = 2;
					AudioSource.PlayClipAtPoint(click_clip,transform.position);
					if(GlobalData.isLite){
						LevelSelection.goToAppStore();
					}
					else{
						state = 2;
						last_state = 2;
						time_start = Time.realtimeSinceStartup;
					}
				}
				
				showLabel(rect_preview.xMin+rect_preview.width*0.1f,rect_preview.yMin+rect_preview.height*0.1f,rect_preview.width*0.8f,rect_preview.height*0.25f,24,LocaleManager.getLiteral("VERSION_NOT_GENUINE"));
				
				GUI.color = new Color(1,1,1,alpha);
				buttonstyle.normal.background = (Texture2D)tex_backbutton;
				if (GUI.Button(rect_button_back,"",buttonstyle)) {
					AudioSource.PlayClipAtPoint(click_clip,transform.position);
					state = 2;
					last_state = 2;
					time_start = Time.realtimeSinceStartup;
				}
			}
			
			// World Purchase
			else if (state == 7) {
				drawWorldPurchase();
				
			} else if (state == 8) {
				drawProposeUnlock();
			}
			
			// Credits
			else if (state == 9) {
				drawCredits();
			}

			// Credits prepare
			else if (state == 10) {
				// State 10 only sets the credits up; startCredits switches to 9 immediately.
				startCredits();
			}
			
			// Purchase game
			else if (state == 11) {
				drawAllPurchase();
			}
			
			// Shop
			else if (state == 12) {
				drawShop();
			}
			
			GUI.enabled = true;
			
			showAlerta();
			
			// show preview video
			if (show_preview_full) {
				// Full-screen preview overlay drawn above everything else; tapping it closes it.
				buttonstyle.normal.background = (Texture2D)tex_preview;
				if (GUI.Button(rect_preview,"",buttonstyle)) {
					show_preview_full = false;
				}
				showLabel(rect_preview.xMin+rect_preview.width*0.1f,rect_preview.yMin+rect_preview.height*0.1f,rect_preview.width*0.8f,rect_preview.height*0.2f,24,LocaleManager.getLiteral("PREVIEW_FULL"));
			}
			// Loading
			else if (async != null && !async.isDone) {
				default_anchor = TextAnchor.MiddleCenter;
				showLabel(0,Screen.height*0.4f,Screen.width,Screen.height*0.1f,60,LocaleManager.getLiteral("LOADING"));
			}
		}
	}

	/// <summary>
	/// Credits screen: logo, back button and, on mobile builds, a link to the other game. Then the
	/// current title and name are drawn, faded by anim_alpha, which the iTween chain started by
	/// startCredits animates.
	/// </summary>
	public virtual void  drawCredits ( )
	{
		GUI.Button(rect_logo,"",logostyle);
		
		GUI.color = new Color(1,1,1,1);
		buttonstyle.normal.background = (Texture2D)tex_backbutton;
		if (GUI.Button(rect_button_back,"",buttonstyle)) {
			AudioSource.PlayClipAtPoint(click_clip,transform.position);
			state = 2;
			last_state = 9;
			time_start = Time.realtimeSinceStartup;
		}
		
		if (!GlobalData.isBigFishPC && !GlobalData.isPCVersion){
			buttonstyle.normal.background = (Texture2D)tex_full_version;
			if (GUI.Button(new Rect(rect_tc_version_credits.x, rect_tc_version_credits.y, rect_tc_version_credits.width,rect_tc_version_credits.height),"",buttonstyle)) {
				AudioSource.PlayClipAtPoint(click_clip,transform.position);
				Application.OpenURL("http://play.google.com/store/apps/details?id=com.uplayonline.traincrisis");
			}
			default_anchor = TextAnchor.LowerCenter;
			showLabel(rect_tc_version_credits.x, rect_tc_version_credits.y, rect_tc_version_credits.width, rect_tc_version_credits.height*0.92f, 24, LocaleManager.getLiteral("GET_TRAIN_CRISIS"));
		}
		
		GUI.color = new Color(1,1,1,anim_alpha);
		
		// The title colour is set for each call because showLabel resets it to white afterwards.
		default_color = new Color(0,0.44313726f,0.69803923f);
		default_anchor = TextAnchor.LowerCenter;
		showLabel(0, Screen.height*0.5f, Screen.width, Screen.height*0.1f, 42, LocaleManager.getLiteral(titles[current]));
		
		default_color = Color.white;
		default_anchor = TextAnchor.UpperCenter;
		showLabel(0, Screen.height*0.6f, Screen.width, Screen.height*0.1f, 42, LocaleManager.getLiteral(credits[current]));
	}
	
	public virtual void  startAnimUpdate ( float size  )
	{
		// iTween onupdate callback of the slide tween. It switches the shown entry to next as soon
		// as the tween updates and stores the tweened value.
		current = next;
		anim_pos = size;
	}
	
	public virtual void  start2AnimAlpha ( )
	{
		// onstart callback of both tweens: it starts the entry transparent so it fades in.
		anim_alpha = 0;
	}
	
	public virtual void  startAnimAlpha ( float size  )
	{
		// onupdate callback of the fade tween, which runs from 0 to 1 over one second.
		anim_alpha = size;
	}
	
	public virtual void  startAnimComplete ( )
	{
		// Runs when the slide tween completes. It picks the next entry, wrapping to 0 after the
		// last (with 11 entries, 10 goes to 0), and starts both tweens again after a 3-second
		// delay. Entries therefore change about every 5 seconds, and the chain restarts itself
		// each time.
		next = current+1;
		if (next >= credits.Length) next = 0;
		iTween.ValueTo(
			gameObject,
			new Hashtable {
				{"from",1f},
				{"to",0f},
				{"onupdate","startAnimUpdate"},
				{"oncomplete","startAnimComplete"},
				{"onstart","start2AnimAlpha"},
				{"time",2},
				{"delay",3},
				{"easetype","easeOutElastic"}
			}
		);
		iTween.ValueTo(
			gameObject,
			new Hashtable {
				{"from",0f},
				{"to",1f},
				{"onupdate","startAnimAlpha"},
				{"onstart","start2AnimAlpha"},
				{"time",1},
				{"delay",3},
				{"easetype","easeOutQuad"}
			}
		);
	}
	
	public virtual void  startCredits ( )
	{
		// Starts the credits cycle at entry 0. The slide tween starts at once and chains through
		// startAnimComplete, while the fade tween waits half a second.
		state = 9;
		last_state = 1;
		
		credits_time = Time.time;
		
		current = 0;
		next = 0;
		anim_pos = 1;
		iTween.ValueTo(
			gameObject,
			new Hashtable {
				{"from",1f},
				{"to",0f},
				{"onupdate","startAnimUpdate"},
				{"onstart","start2AnimAlpha"},
				{"oncomplete","startAnimComplete"},
				{"time",2},
				{"delay",0},
				{"easetype","easeOutElastic"}
			}
		);
		anim_alpha = 0;
		iTween.ValueTo(
			gameObject,
			new Hashtable {
				{"from",0f},
				{"to",1f},
				{"onstart","start2AnimAlpha"},
				{"onupdate","startAnimAlpha"},
				{"time",1},
				{"delay",0.5f},
				{"easetype","easeOutQuad"}
			}
		);
	}

	public virtual void  drawMainMenu ( )
	{
		// Re-checked on every draw, so a world unlocked elsewhere turns the lite build off
		// immediately.
		if(allWorldsUnlocked()){
			GlobalData.isLite = false;
		}
		
		if (!GlobalData.isBigFishPC && !GlobalData.isPCVersion){
			buttonstyle.normal.background = (Texture2D)tex_info;
			// Buttons act only when state is 2, because this menu is also drawn while it slides
			// out in state 3.
			if (GUI.Button(rect_button_info,"",buttonstyle) && state == 2) {
				startCredits();
			}
		}
		
		// Mute toggle: flips audio_active, stores it under GameAudio and applies it to the
		// listener the same way Start does.
		buttonstyle.normal.background = (Texture2D)(audio_active==0 ? tex_mute : tex_unmute);
		if (GUI.Button(rect_button_mute,"",buttonstyle) && state == 2) {
			AudioSource.PlayClipAtPoint(click_clip,transform.position);
			if (audio_active == 0) audio_active = 1;
			else audio_active = 0;
			
			PlayerPrefs.SetInt("GameAudio", audio_active);
			PlayerPrefs.Save();
			
			if (audio_active == 0) {
				AudioListener.volume = 0;
				AudioListener.pause = true;
			}
			else {
				AudioListener.volume = 1.0F;
				AudioListener.pause = false;
			}
		}
		
		if (!GlobalData.isBigFishPC && !GlobalData.isPCVersion){
			buttonstyle.normal.background = (Texture2D)tex_facebook;
			// A social button pressed during a transition jumps straight back to the settled menu
			// instead of opening its page.
			if (GUI.Button(rect_button_facebook,"",buttonstyle)) {
				if (state == 2) {
					AudioSource.PlayClipAtPoint(click_clip,transform.position);
					Application.OpenURL("http://www.facebook.com/ExampleGames");
				}
				else {
					last_state = 1;
					state = 2;
					time_start = Time.realtimeSinceStartup;
				}
			}
			
			buttonstyle.normal.background = (Texture2D)tex_twitter;
			if (GUI.Button(rect_button_twitter,"",buttonstyle)) {
				if (state == 2) {
					AudioSource.PlayClipAtPoint(click_clip,transform.position);
					Application.OpenURL("https://twitter.com/n3vgames");
				}
				else {
					last_state = 1;
					state = 2;
					time_start = Time.realtimeSinceStartup;
				}
			}
			
			buttonstyle.normal.background = (Texture2D)tex_gplus;
			if (GUI.Button(rect_button_gplus,"",buttonstyle)) {
				if (state == 2) {
					AudioSource.PlayClipAtPoint(click_clip,transform.position);
					Application.OpenURL("https://plus.google.com/100000000000000000000/about");
				}
				else {
					last_state = 1;
					state = 2;
					time_start = Time.realtimeSinceStartup;
				}
			}
		}
		
		// PC builds replace the social icons with an exit button that uses the same leave prompt
		// as the Android back key.
		if (GlobalData.isBigFishPC || GlobalData.isPCVersion){
			buttonstyle.normal.background = (Texture2D)tex_exit;
			if (GUI.Button(rect_button_exit,"",buttonstyle) && state == 2) {
				AudioSource.PlayClipAtPoint(click_clip,transform.position);
				if (!alerta_visible) {
					createAlerta(LocaleManager.getLiteral("LEAVE_GAME"));
					alerta_buttons = true;
					waiting_result = true;
					close_button = false;
				}
				else Application.Quit();
			}
		}
		
		// While a banner is shown, the play, shop and full-version buttons are not drawn at all.
		if (mobileIntegration.id_banner=="") {
			// Both the play button and the logo start world selection. Because || short-circuits,
			// the logo button is not drawn in the frame where play is pressed.
			if (GUI.Button(rect_button_play,"",playbuttonstyle) || GUI.Button(rect_logo,"",logostyle)) {
				if (state == 2) {
					AudioSource.PlayClipAtPoint(click_clip,transform.position);
					state = 3;
					last_state = 2;
				}
				else {
					last_state = 1;
					state = 2;
				}
				time_start = Time.realtimeSinceStartup;
			}
			
			// Everything_Unlocked, which the ultimate pack sets to 1, hides the shop.
			if (PlayerPrefs.GetInt("Everything_Unlocked") != 1){
				if (GUI.Button(rect_button_shop,"",playbuttonstyle)) {
					AudioSource.PlayClipAtPoint(click_clip,transform.position);
					last_state = 2;
					state = 12;
					time_start = Time.realtimeSinceStartup;
				}
				
				buttonstyle.normal.background = (Texture2D)tex_coins;
				// The coin icon is placed by scaling the shop button's absolute position: at
				// 800x480 the shop x of 600.8 becomes 733. Its click result is ignored.
				GUI.Button(new Rect(rect_button_shop.x*1.22f, rect_button_shop.y*(1.08f), rect_button_shop.width*0.30f, rect_button_shop.height*0.62f), "", buttonstyle);
				
				if(state == 2){
				showLabel(rect_button_shop.x, rect_button_shop.y, rect_button_shop.width, rect_button_shop.height, 44, LocaleManager.getLiteral("SHOP"));
				}
			}
			
			if (state <= 2) {
				showLabel(rect_button_play.x,rect_button_play.y,rect_button_play.width,rect_button_play.height,58,LocaleManager.getLiteral("PLAY"));
				if (!GlobalData.isBigFishPC && !GlobalData.isPCVersion){
					if (GlobalData.isLite && !GlobalData.isAmazon) {
						buttonstyle.normal.background = (Texture2D)tex_full_version;
						if (GUI.Button(rect_full_version,"",buttonstyle)) {
							AudioSource.PlayClipAtPoint(click_clip,transform.position);
							
							// With enough coins, a yes/no alert offers to buy every world with
							// coins, which Update acts on; otherwise the unlock-all purchase
							// screen opens.
							if (LevelSelection.num_coins >= LevelSelection.all_unlock_price) {
								alerta_buttons = true;
								alerta_waiting = true;
								
								is_buying_all_by_tapjoy = true;
								
								close_button = false;
								createAlerta(LocaleManager.getLiteral("UNLOCK_ALL_COINS", "coins", ""+LevelSelection.num_coins, "price", ""+LevelSelection.all_unlock_price));
							}else{
								last_state = 2;
								state = 11;
								time_start = Time.realtimeSinceStartup;
							}
						}
						default_anchor = TextAnchor.LowerCenter;
						showLabel(rect_full_version.x, rect_full_version.y, rect_full_version.width, rect_full_version.height*0.92f, 28, LocaleManager.getLiteral("BUY_TRAIN_CLASSIC"));
					}else{
						buttonstyle.normal.background = (Texture2D)tex_full_version;
						if (GUI.Button(new Rect(rect_train_crisis_version.x, rect_train_crisis_version.y, rect_train_crisis_version.width,rect_train_crisis_version.height),"",buttonstyle)) {
							AudioSource.PlayClipAtPoint(click_clip,transform.position);

							if(GlobalData.isAmazon){
								Application.OpenURL("http://www.amazon.com/gp/mas/dl/android?p=com.uplayonline.traincrisis");
							}else{
								Application.OpenURL("http://play.google.com/store/apps/details?id=com.uplayonline.traincrisis");
							}

						}
						default_anchor = TextAnchor.LowerCenter;
						showLabel(rect_train_crisis_version.x, rect_train_crisis_version.y, rect_train_crisis_version.width, rect_train_crisis_version.height*0.92f, 24, LocaleManager.getLiteral("GET_TRAIN_CRISIS"));
					}					
				}
			}
		}
		
		// Quit prompt: once the alert closes, yes quits and no just stops waiting.
		if (waiting_result) {
			if (!alerta_visible) {
				if (alerta_result) Application.Quit();
				else waiting_result = false;
			}
		}
		
		// Cross-promotion overlay, drawn with GUI re-enabled: darkened backdrop, the banner image
		// once downloaded, title and description, then Yes to open the banner link and No to
		// dismiss. Clearing id_banner ends the overlay and re-enables the menu.
		if (!alerta_visible && mobileIntegration.id_banner!="") {
			GUI.enabled = true;
			GUI.color = new Color(0,0,0,0.75f);
			
			// draw a little bit transparent
			buttonstyle.normal.background = (Texture2D)tex_renmetra;
			GUI.Box(rect_full, "", buttonstyle);
			
			GUI.color = new Color(1,1,1,1);
			
			if (txtBanner != null)
				GUI.DrawTexture(rectBanner,txtBanner);
				
			default_anchor = TextAnchor.UpperLeft;
			showLabel(rectTextBanner.x, rectTextBanner.y, rectTextBanner.width, rectTextBanner.height, 28, mobileIntegration.titulo+"\n\n"+mobileIntegration.descripcion);
			
			// go to banner link OK
			float ro = rect_ok.x;
			// rect_ok and rect_no are shared with the alert, so they are moved only for these two
			// buttons and restored right after.
			rect_ok.x = Screen.width*0.85f;
			buttonstyle.normal.background = (Texture2D)tex_play;
			if (GUI.Button(rect_ok,"",buttonstyle)) {
				AudioSource.PlayClipAtPoint(click_clip,transform.position);
				alerta_result = true;
				
				// go to banner link url
				Application.OpenURL("http://www.uplayonline.example/banner_server.php?id_producto="+mobileIntegration.PRODUCT_ID+"&accion=click&id_banner="+mobileIntegration.id_banner+"&platform="+Application.platform.ToString().ToLower());
				mobileIntegration.id_banner = "";
			}
			rect_ok.x = ro;
			
			// do not go to banner link NO
			ro = rect_no.x;
			rect_no.x = Screen.width*0.7f;
			buttonstyle.normal.background = (Texture2D)tex_no;
			if (GUI.Button(rect_no,"",buttonstyle)) {
				AudioSource.PlayClipAtPoint(click_clip,transform.position);
				alerta_result = false;
				mobileIntegration.id_banner = "";
			}
			rect_no.x = ro;
		}
	}
	
	/// <summary>
	/// Carousel of world tiles. Tile i sits in column i%4 and row i/4, shifted horizontally by the
	/// scroll offset; locked or empty worlds are drawn dimmed with a lock, and new-level badges go
	/// on top. Fixed back and shop buttons follow.
	/// </summary>
	public virtual void  drawWorldSelection ( float alpha  )
	{
		int i;
		Rect r;
		bw = bw_w;
		bm = Screen.height*0.05f;
		bh = bw*tex_worlds[0].height/tex_worlds[0].width;
		float cw = 0;
		
		// Window scrolling
		if (state == 3) {
			if (scrolling == false) {
				// Eases toward the snapped target: each frame closes deltaTime*5 of the remaining
				// gap, about 8% at 60 frames per second, and stops once within one pixel.
				if (Mathf.Abs(scrollDest-scrollOffset) > 1)
					scrollOffset += Time.deltaTime*50*(scrollDest-scrollOffset)/10;
			}
			// Adding half the screen minus half a tile centres tile 0 at offset 0. At 800 wide
			// with 425-pixel tiles, the first tile starts at x 187.5.
			cw = scrollOffset+scrollCurrent+Screen.width/2-bw/2;
		}
		
		for (i = 0; i < LevelSelection.LevelCount.Length; i++) {
			if(i==0 && allWorldsUnlocked()){
				GlobalData.isLite = false;
			}
			// Worlds without levels and locked worlds are drawn at 70% grey and 60% of the current
			// alpha.
			if (LevelSelection.LevelCount[i] == 0) // no levels
				GUI.color = new Color(0.7f, 0.7f, 0.7f, alpha*0.6f);
			else if (i > 0) { // check unlock before
				////////////////////////// IN APPS //////////////////////////
				if (!isWorldUnlocked(i))
					GUI.color = new Color(0.7f, 0.7f, 0.7f, alpha*0.6f);
				else
					GUI.color = new Color(1,1,1,alpha);
				////////////////////////// IN APPS //////////////////////////
			}
			else
				GUI.color = new Color(1,1,1,alpha);
			
			int x = i%4;
			int y = i/4;
			
			// Row 0 starts 1.25 tile-plus-margin heights above the bottom edge; each further row
			// of four sits one tile-plus-margin lower.
			r = new Rect(x*(bm+bw)+cw, y*(bh+bm)+(Screen.height-(bh+bm)*1.25f),bw,bh);
			
			buttonstyle.normal.background = (Texture2D)tex_worlds[i];
			if (GUI.Button(r,"",buttonstyle)) {
				TapjoyPlugin.GetTapPoints();
				TapjoyPlugin.SetUserID(SystemInfo.deviceUniqueIdentifier);
				// A tap counts only when no drag is in progress and the carousel has settled, so
				// releasing a swipe over a tile does not open it.
				if (scrollCurrent == 0 && Mathf.Abs(scrollDest-scrollOffset) < 1) {
					// A world with levels opens level selection and becomes the purchase target. A
					// world without levels plays the error sound and shows NEW_LEVELS.
					if (LevelSelection.LevelCount[i] > 0) {
						AudioSource.PlayClipAtPoint(click_clip,transform.position);
						currentWorld = i;
						state = 4;
						last_state = 3;
						time_start = Time.realtimeSinceStartup;
						
						// restriccio de compra i desar quin es el mon que volem comprar desde la llista de mons
						world_selected_to_purchase = i;
					}
					else {
						AudioSource.PlayClipAtPoint(error_clip,transform.position);
						createAlerta(LocaleManager.getLiteral("NEW_LEVELS"));
					}
				}
			}
			
			GUI.color = new Color(1,1,1,alpha);
			
			if (state == 3) {
				default_anchor = TextAnchor.UpperCenter;
				showLabel(x*(bm+bw) + cw - bw*0.08f, y*(bh + bm) + (Screen.height - (bh + bm) * 1.2f), r.width*0.8f, r.height*0.9f, 50, LocaleManager.getLiteral("NAME_WORLD_"+(i+1)));
				
			}
			
			////////////////////////// IN APPS //////////////////////////
			if (!isWorldUnlocked(i)){
				// Lock icon at half the tile height. r now holds the lock's rectangle, which the
				// new-levels badge below uses as its corner.
				r = new Rect(x*(bm+bw) + cw + bw*0.2f, y*(bh + bm) + (Screen.height - (bh + bm) * 0.85f), 0.5f*tex_candau.width*bh/tex_candau.height, 0.5f*bh);
				GUI.DrawTexture(r, tex_candau);
			}
			
			// Badge 30% of r's width, square, at r's top-left corner: the tile's corner for
			// unlocked worlds and the lock's corner for locked ones.
			if(LevelSelection.LevelsNew[i] > 0){
				rect_levels.x = r.x;
				rect_levels.y = r.y;
				rect_levels.width = r.width*0.3f;
				rect_levels.height = rect_levels.width;
				GUI.DrawTexture(rect_levels, tex_new_levels);
			}
			
			////////////////////////// IN APPS //////////////////////////
			
		}
		
		if (state == 3) GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);
		
		GUI.color = new Color(1,1,1,alpha);
		buttonstyle.normal.background = (Texture2D)tex_backbutton;
		if (GUI.Button(rect_button_back,"",buttonstyle)) {
			AudioSource.PlayClipAtPoint(click_clip,transform.position);
			state = 2;
			last_state = 3;
			time_start = Time.realtimeSinceStartup;
		}
		
		if (PlayerPrefs.GetInt("Everything_Unlocked") != 1){
			if (GUI.Button(rect_button_shop,"",playbuttonstyle)) {
				AudioSource.PlayClipAtPoint(click_clip,transform.position);
				state = 12;
				last_state = 3;
				time_start = Time.realtimeSinceStartup;
			}
			
			buttonstyle.normal.background = (Texture2D)tex_coins;
			GUI.Button(new Rect(rect_button_shop.x*1.22f, rect_button_shop.y*(1.08f), rect_button_shop.width*0.30f, rect_button_shop.height*0.62f), "", buttonstyle);
			
			if(state == 3){
			default_anchor = TextAnchor.MiddleCenter;
			showLabel(rect_button_shop.x, rect_button_shop.y, rect_button_shop.width, rect_button_shop.height, 44, LocaleManager.getLiteral("SHOP"));
			}
		}
	}
	
	/// <summary>
	/// PC variant of the carousel: one world tile at a time, with indexWPC chosen by arrow buttons.
	/// Tapping follows the same rules as drawWorldSelection.
	/// </summary>
	public virtual void  drawWorldSelectionPC ( float alpha  )
	{
		Rect r;
		int lengthWorlds = tex_worlds.Length;
		
		bw = bw_w;
		bh = bw*tex_worlds[0].height/tex_worlds[0].width;
		
		if(allWorldsUnlocked()){
			GlobalData.isLite = false;
		}
		
		if (LevelSelection.LevelCount[indexWPC] == 0) // no levels
			GUI.color = new Color(0.7f, 0.7f, 0.7f, alpha*0.6f);
		else if (indexWPC > 0) { // check unlock before
			////////////////////////// IN APPS //////////////////////////
			if (!isWorldUnlocked(indexWPC))
				GUI.color = new Color(0.7f, 0.7f, 0.7f, alpha*0.6f);
			else
				GUI.color = new Color(1,1,1,alpha);
			////////////////////////// IN APPS //////////////////////////
		}
		else
			GUI.color = new Color(1,1,1,alpha);
		
		r = new Rect(Screen.width/2-bw/3, Screen.height/2-bh*0.6f,bw,bh);
		
		buttonstyle.normal.background = (Texture2D)tex_worlds[indexWPC];
		if (GUI.Button(r,"",buttonstyle)) {
			TapjoyPlugin.GetTapPoints();
			TapjoyPlugin.SetUserID(SystemInfo.deviceUniqueIdentifier);
			
			if (scrollCurrent == 0 && Mathf.Abs(scrollDest-scrollOffset) < 1) {
				if (LevelSelection.LevelCount[indexWPC] > 0) {
					AudioSource.PlayClipAtPoint(click_clip,transform.position);
					currentWorld = indexWPC;
					state = 4;
					last_state = 3;
					time_start = Time.realtimeSinceStartup;
					
					// restriccio de compra i desar quin es el mon que volem comprar desde la llista de mons
					world_selected_to_purchase = indexWPC;
				}
				else {
					AudioSource.PlayClipAtPoint(error_clip,transform.position);
					createAlerta(LocaleManager.getLiteral("NEW_LEVELS"));
				}
			}
		}
		
		GUI.color = new Color(1,1,1,alpha);
		
		if (state == 3) {
			default_anchor = TextAnchor.UpperCenter;
			showLabel(Screen.width/2-bw*0.4f, Screen.height/2-bh*0.55f, r.width*0.8f, r.height*0.9f, 50, LocaleManager.getLiteral("NAME_WORLD_"+(indexWPC+1)));
		}
		
		if (state == 3) GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);
		
		GUI.color = new Color(1,1,1,alpha);
		buttonstyle.normal.background = (Texture2D)tex_backbutton;
		if (GUI.Button(rect_button_back,"",buttonstyle)) {
			AudioSource.PlayClipAtPoint(click_clip,transform.position);
			state = 2;
			last_state = 3;
			time_start = Time.realtimeSinceStartup;
		}
		
		// The back arrow appears only past the first world and the next arrow only before the
		// last, so indexWPC stays inside the texture array.
		if(indexWPC == 0){
			buttonstyle.normal.background = (Texture2D)tex_nextPC;
			if (GUI.Button(rect_button_next_select_world,"",buttonstyle)) {
				AudioSource.PlayClipAtPoint(click_clip,transform.position);
				indexWPC++;
			}
		}else if(indexWPC > 0){
			buttonstyle.normal.background = (Texture2D)tex_backPC;
			if (GUI.Button(rect_button_back_select_world,"",buttonstyle)) {
				AudioSource.PlayClipAtPoint(click_clip,transform.position);
				indexWPC--;
			}
			
			int lastIndex = lengthWorlds-1;
			if(indexWPC < lastIndex){
				buttonstyle.normal.background = (Texture2D)tex_nextPC;
				if (GUI.Button(rect_button_next_select_world,"",buttonstyle)) {
					AudioSource.PlayClipAtPoint(click_clip,transform.position);
					indexWPC++;
				}
			}
		}
	}
	
	/// <summary>
	/// Every world counts as unlocked when unlockAllLevels is 1, and world 0 and every world in the
	/// full build always do. In the lite build a world counts when its World_n_Unlocked pref is 1,
	/// the store reports its product bought, or its TJWorld string checks out against the device
	/// id. A newly found unlock is saved to the pref and named in worldRecentlyUnlocked.
	/// </summary>
	public static bool isWorldUnlocked(int num)
	{
		if(GlobalData.unlockAllLevels == 1)
		{
			return true;
		}
		else{
			if(!GlobalData.isLite || num == 0)
			{
				return true;
			}
			else
			{
				inApp.initInAppWithoutInApp();
				
				string nameWorldUnlocked = "World_"+num+"_Unlocked";
				
				if(PlayerPrefs.GetInt(nameWorldUnlocked) == 1 || inApp.purchased(num) || EncDec.isWorldChainCorrect(PlayerPrefs.GetString("TJWorld"+num), num, "WORLD_CHAIN_SALT", SystemInfo.deviceUniqueIdentifier)){
					// Example for world 2 bought with coins: the first call finds the pref at 0,
					// sets worldRecentlyUnlocked to World_2_Unlocked and the pref to 1, and every
					// later call sets it to None. The draw methods call this every frame, so the
					// value changes often.
					if(PlayerPrefs.GetInt(nameWorldUnlocked) == 0){
						worldRecentlyUnlocked = "World_"+num+"_Unlocked";
					}else{
						worldRecentlyUnlocked = "None";
					}
					PlayerPrefs.SetInt(nameWorldUnlocked, 1);
					return true;
				}
				
				return false;
			}
		}
	}

	public static bool isAllUnlocked()
	{
		inApp.initInAppWithoutInApp();
		// Product 6 is the unlock-all product, the same one drawAllPurchase buys.
		return inApp.purchased(6);
	}
	
	/// <summary>
	/// Level grid of currentWorld. Levels are walked in order with two running values:
	/// complete_last, whether the previous level is done, and stars_acum, the stars earned so far.
	/// Together with LevelStarsNeeded they decide whether each tile is playable, star-gated,
	/// blocked, or locked behind a purchase.
	/// </summary>
	public virtual void  drawLevelSelection ( )
	{
		// Refreshed on every draw; loadNextLevel later reads this cached value.
		world_unlocked = isWorldUnlocked(currentWorld);
		int i;
		// These paddings use bh and bw as the previous draw left them, before they are replaced
		// with tile sizes.
		levelbuttonstyle.padding.top = (int)(bh*0.3f);
		levelbuttonstyle.padding.right = (int)(bw*0.2f);
		// Tiles are 15% of the width with a 0.5% gap; world 0 uses six columns and the others
		// five, centred by bm3 or bm2. At 800 wide: tile 120, gap 4, bm2 = (800-600-16)/2 = 92,
		// bm3 = (800-720-20)/2 = 30.
		bw = Screen.width*0.15f;
		bh = bw*tex_level_complete.height/tex_level_complete.width;
		bm = Screen.width*0.005f;
		bm2 = (Screen.width-5*bw-4*bm)/2;
		bm3 = (Screen.width-6*bw-5*bm)/2;
		int j;
		int level_allcomplete = 0;
		string complete = null;
		bool complete_last = true;
		int stars_acum = 0;
		
		if (state == 4) {
			default_anchor = TextAnchor.MiddleCenter;
			showLabel(Screen.width*
				0.5f-Screen.width*0.15f,0,
				Screen.width*0.3f,
				Screen.height*0.1f,36,LocaleManager.getLiteral("NAME_WORLD_"+(currentWorld+1)));
		}
		
		int count = LevelSelection.LevelCount[currentWorld];
		for (i = 0; i < count; i++) {
			
			if (currentWorld == 0) {
				rect_level = new Rect(i%6*(bm+bw)+bm3, i/6*(bh+bm)+bm3*1.4f, bw, bh);
			} else {
				rect_level = new Rect(i%5*(bm+bw)+bm2, i/5*(bh+bm)+bm2, bw, bh);
			}
			// Reads as (locked world and index below the free count) or world unlocked; levels
			// past LevelsUnlocked in a locked world fall through to the purchase branch.
			if (!world_unlocked && i < LevelSelection.LevelsUnlocked[currentWorld] || world_unlocked) {
				// LevelComplete holds 0 for a level not completed, otherwise one more than the
				// stars earned, and defaults to 0.
				level_allcomplete = PlayerPrefs.GetInt("LevelComplete_"+currentWorld+"_"+(i+1),0);
				// An uncompleted level after another uncompleted one is blocked, and drawn grey
				// when the stars so far are also short of its requirement.
				if (level_allcomplete == 0 && !complete_last) {
					levelbuttonstyle.normal.background = (Texture2D)tex_level_blocked;
					if(stars_acum < LevelSelection.LevelStarsNeeded[currentWorld][i]){
						levelbuttonstyle.normal.background = (Texture2D)tex_level_blocked_grey;
					}
					if (GUI.Button(rect_level,"",levelbuttonstyle) && !alerta_visible) {
						AudioSource.PlayClipAtPoint(error_clip,transform.position);
					}
					if (LevelSelection.LevelStarsNeeded[currentWorld][i] > 0) {
						rect_star = new Rect(rect_level.xMin+bw*0.1f, rect_level.yMax-bw*0.15f, bw*0.15f, bw*0.15f);
						levelbuttonstyle.normal.background = (Texture2D)tex_star;
						GUI.Button(rect_star,"",levelbuttonstyle);
						if (state == 4) {
							default_anchor = TextAnchor.MiddleLeft;
							showLabel(rect_level.xMin+bw*0.26f, rect_level.yMax-bw*0.15f, rect_level.width, bw*0.15f, 18, LocaleManager.getLiteral("STARS_NEEDED_2", "stars", ""+LevelSelection.LevelStarsNeeded[currentWorld][i]));
						}
					}
				}
				else {
					levelbuttonstyle.normal.background = (Texture2D)tex_level_complete;
					complete = ""+(i+1);
					// The first uncompleted level after a completed one is the frontier. It is
					// grey, with a NOT_ENOUGH_STARS alert, while stars_acum is below its
					// requirement, and playable otherwise.
					if (level_allcomplete == 0 && stars_acum < LevelSelection.LevelStarsNeeded[currentWorld][i]) {
						levelbuttonstyle.normal.background = (Texture2D)tex_level_blocked_grey;
						if (GUI.Button(rect_level,"",levelbuttonstyle)) {
							AudioSource.PlayClipAtPoint(error_clip,transform.position);
							createAlerta(LocaleManager.getLiteral("NOT_ENOUGH_STARS", "stars", ""+LevelSelection.LevelStarsNeeded[currentWorld][i]));
						}
						rect_star = new Rect(rect_level.xMin+bw*0.1f, rect_level.yMax-bw*0.15f, bw*0.15f, bw*0.15f);
							levelbuttonstyle.normal.background = (Texture2D)tex_star;
						GUI.Button(rect_star,"",levelbuttonstyle);
						if (state == 4) {
							default_anchor = TextAnchor.MiddleLeft;
							showLabel(rect_level.xMin+bw*0.25f, rect_level.yMax-bw*0.15f, rect_level.width, bw*0.15f, 14, LocaleManager.getLiteral("STARS_NEEDED", "stars", ""+LevelSelection.LevelStarsNeeded[currentWorld][i]));
						}
					}
					else {
						// Taps are ignored while an alert is open. A valid tap only records the
						// level and starts the fade handled at the end of this method.
						if (GUI.Button(rect_level,"",levelbuttonstyle) && !alerta_visible) {
							AudioSource.PlayClipAtPoint(click_clip,transform.position);
							currentLevel = i+1;
							last_state = 4;
							next_level = i+1;
							next_level_time = Time.realtimeSinceStartup;
							
							string flurryTitle = "Level-Begin";
							string flurryParams = "Params#Select-"+LocaleManager.getLiteral("NAME_WORLD_"+(currentWorld+1))+"-Level_"+currentLevel;
							
							flurryManager.LogFlurryEventWithParams(flurryTitle, flurryParams);
							
							flurryTitle = "Menu-LevelSelected";
							flurryParams = "Params#"+LocaleManager.getLiteral("NAME_WORLD_"+(currentWorld+1))+"-Level_"+currentLevel;
							
							flurryManager.LogFlurryEventWithParams(flurryTitle, flurryParams);
						}
						if (state == 4) {
							showLabel(rect_level.left + rect_level.width*0.02f, rect_level.top, rect_level.width*0.8f, rect_level.height, 55, complete);
							
							if (playerPrefsManager == null) playerPrefsManager = (PlayerPrefsManager)Object.FindObjectOfType(typeof(PlayerPrefsManager));
						}
					}
					// One star is drawn for each star earned, stacked down the tile's right side,
					// so a stored 3 shows two stars.
					for (j = 0; j < level_allcomplete-1; j++) {
						rect_star = new Rect(rect_level.xMax-bw*0.4f, rect_level.yMin+bw*0.18f*j+bw*0.05f, bw*0.15f, bw*0.15f);
						levelbuttonstyle.normal.background = (Texture2D)tex_star;
						GUI.Button(rect_star,"",levelbuttonstyle);
					}
				}
			}else{
				// Locked beyond the free levels, drawn at half alpha. On phones a tap offers a
				// coin purchase when the balance covers era_unlock_price and opens the world
				// purchase screen otherwise; on other platforms it goes to the store.
				Color c = GUI.color;
				GUI.color = new Color(1,1,1,0.5f*c.a);
				
				levelbuttonstyle.normal.background = (Texture2D)tex_level_blocked;
				if(stars_acum < LevelSelection.LevelStarsNeeded[currentWorld][i]){
					levelbuttonstyle.normal.background = (Texture2D)tex_level_blocked_grey;
				}
				if (GUI.Button(rect_level,"",levelbuttonstyle) && !alerta_visible) {
					AudioSource.PlayClipAtPoint(click_clip,transform.position);
					world_selected_to_purchase = currentWorld;
					//The key to see the price per world
					if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
						if (LevelSelection.num_coins >= LevelSelection.era_unlock_price) {
							alerta_buttons = true;
							alerta_waiting = true;
							close_button = false;
							
							is_buying_country_by_tapjoy = true;
							
							createAlerta(LocaleManager.getLiteral("UNLOCK_ERA_COINS", "coins", ""+LevelSelection.num_coins, "price", ""+LevelSelection.era_unlock_price));
						}
						else {
							last_state = 4;
							state = 7;
							time_start = Time.realtimeSinceStartup;
						}
					}
					else LevelSelection.goToAppStore();
				}
				
				// stars needed
				if (LevelSelection.LevelStarsNeeded[currentWorld][i] > 0) {
					rect_star = new Rect(rect_level.xMin+bw*0.1f, rect_level.yMax-bw*0.15f, bw*0.15f, bw*0.15f);
					levelbuttonstyle.normal.background = (Texture2D)tex_star;
					GUI.Button(rect_star,"",levelbuttonstyle);
					default_anchor = TextAnchor.MiddleLeft;
					if (state == 4) showLabel(rect_level.xMin+bw*0.25f, rect_level.yMax-bw*0.15f, rect_level.width, bw*0.15f, 14, LocaleManager.getLiteral("STARS_NEEDED", "stars", ""+LevelSelection.LevelStarsNeeded[currentWorld][i]));
				}
				
				GUI.color = c;
			}
			
			// Example for stored values 3, 0, 0 with no requirements: level 1 is done with 2 stars
			// (stars_acum 2), level 2 is the playable frontier, and level 3 is blocked because
			// level 2 is not done.
			if (level_allcomplete == 0) complete_last = false;
			else {
				complete_last = true;
				stars_acum += level_allcomplete-1;
			}
		}
		
		if (world_unlocked && state == 4) {
			default_anchor = TextAnchor.MiddleRight;
			
			// You have X stars in this level
			showLabel(Screen.width*0.55f-Screen.width*0.2f, Screen.height*0.78f, Screen.width*0.2f, Screen.height*0.2f, 30, LocaleManager.getLiteral("YOU_HAVE_STARS", "stars", ""+stars_acum));
			
			rect_star = new Rect(Screen.width*0.55f+bw*0.15f, Screen.height*0.841f, bw*0.3f, bw*0.3f);
			levelbuttonstyle.normal.background = (Texture2D)tex_star;
			GUI.Button(rect_star,"",levelbuttonstyle);
		}
		
		// Settles a coin purchase of this world once the alert closes with yes. In the lite build
		// the TJWorld string is written, and the points spent on the service, only if none exists
		// yet; the local balance is lowered either way.
		if (!world_unlocked) {
			if (alerta_waiting) {
				if(!alerta_visible){
					alerta_waiting = false;
					
					if(alerta_result)
					{
						if(GlobalData.isLite){
							if(!PlayerPrefs.HasKey("TJWorld"+currentWorld)){
								PlayerPrefs.SetString("TJWorld"+currentWorld, EncDec.getWorldChain(currentWorld, "WORLD_CHAIN_SALT", SystemInfo.deviceUniqueIdentifier));
								PlayerPrefs.Save();
								
								TapjoyPlugin.SpendTapPoints(LevelSelection.era_unlock_price);
							}
							
							LevelSelection.num_coins -= LevelSelection.era_unlock_price;
						}
					}
				}
			}
			
			// Unlock button below the grid; it uses the same coin-or-purchase-screen choice as
			// tapping a locked tile.
			levelbuttonstyle.normal.background = (Texture2D)tex_unlock;
			if (GUI.Button(new Rect(Screen.width*0.445f,Screen.height*0.8f,Screen.width*0.3f,Screen.width*0.3f*tex_unlock.height/tex_unlock.width),"",levelbuttonstyle)) {
				
				AudioSource.PlayClipAtPoint(click_clip,transform.position);
				world_selected_to_purchase = currentWorld;
				
				if (LevelSelection.num_coins >= LevelSelection.era_unlock_price) {
					alerta_buttons = true;
					alerta_waiting = true;
					
					is_buying_country_by_tapjoy = true;
					
					close_button = false;
					createAlerta(LocaleManager.getLiteral("UNLOCK_ERA_COINS", "coins", ""+LevelSelection.num_coins, "price", ""+LevelSelection.era_unlock_price));
				}
				else {
					last_state = 4;
					state = 7;
					time_start = Time.realtimeSinceStartup;
				}
			}
			
			if (state == 4) showLabel(Screen.width*0.445f,Screen.height*0.8f,Screen.width*0.3f,Screen.width*0.3f*tex_unlock.height/tex_unlock.width,36,LocaleManager.getLiteral("UNLOCK_ERA"));
		}
		
		buttonstyle.normal.background = (Texture2D)tex_backbutton;
		// World 0 has its own back rectangle, with the smaller 1.5%-of-height corner margin.
		if (currentWorld == 0) {
			if (GUI.Button(rect_button_back_w0,"",buttonstyle)) {
				AudioSource.PlayClipAtPoint(click_clip,transform.position);
				state = 3;
				last_state = 4;
				time_start = Time.realtimeSinceStartup;
			}
		} else if (GUI.Button(rect_button_back,"",buttonstyle)) {
			AudioSource.PlayClipAtPoint(click_clip,transform.position);
			state = 3;
			last_state = 4;
			time_start = Time.realtimeSinceStartup;
		}
		
		////////////////////////////////////// IN APPS //////////////////////////////////////
		
		float ratio = (float)Screen.width/Screen.height;
		
		// On screens wider than 1.7 (16:9 is about 1.78), the shop button is shrunk and shifted;
		// otherwise it uses its normal rectangle.
		if(ratio > 1.7f){
			if (PlayerPrefs.GetInt("Everything_Unlocked") != 1){
				if (GUI.Button(new Rect(rect_button_shop.x*1.07f, rect_button_shop.y*(1.08f), rect_button_shop.width*0.8f, rect_button_shop.height*0.8f),"",playbuttonstyle)) {
					AudioSource.PlayClipAtPoint(click_clip,transform.position);
					last_state = 4;
					state = 12;
					time_start = Time.realtimeSinceStartup;
				}
				
				buttonstyle.normal.background = (Texture2D)tex_coins;
				GUI.Button(new Rect(rect_button_shop.x*1.25f, rect_button_shop.y*(1.15f), rect_button_shop.width*0.24f, rect_button_shop.height*0.52f), "", buttonstyle);
				
				if(state == 4){
					showLabel(rect_button_shop.x*1.04f, rect_button_shop.y*(1.05f), rect_button_shop.width, rect_button_shop.height, 40, LocaleManager.getLiteral("SHOP"));
				}
			}
		}else{
			if (PlayerPrefs.GetInt("Everything_Unlocked") != 1){
				if (GUI.Button(new Rect(rect_button_shop.x, rect_button_shop.y, rect_button_shop.width, rect_button_shop.height),"",playbuttonstyle)) {
					AudioSource.PlayClipAtPoint(click_clip,transform.position);
					last_state = 4;
					state = 12;
					time_start = Time.realtimeSinceStartup;
				}
				
				buttonstyle.normal.background = (Texture2D)tex_coins;
				GUI.Button(new Rect(rect_button_shop.x*1.22f, rect_button_shop.y*(1.08f), rect_button_shop.width*0.30f, rect_button_shop.height*0.62f), "", buttonstyle);
				
				if(state == 4){
					showLabel(rect_button_shop.x, rect_button_shop.y, rect_button_shop.width, rect_button_shop.height, 40, LocaleManager.getLiteral("SHOP"));
				}
			}			
		}
		
		////////////////////////////////////// IN APPS //////////////////////////////////////

		
		if (next_level > 0) {
			// After a level tap, the screen darkens during the first second and, if sound is on,
			// the volume falls from 1 to 0. After that, level 1 of worlds 0 to 3 loads its intro
			// scene and any other level loads directly.
			float t = Time.realtimeSinceStartup-next_level_time;
			if (t < 1) {
				if (audio_active == 1) AudioListener.volume = 1-t;
				GUI.color = new Color(0,0,0,t);
			}
			else {
				GUI.color = new Color(0,0,0,1);
				if (currentLevel == 1 && currentWorld <= 3) Application.LoadLevel(LevelSelection.LevelPath[currentWorld]+"intro");
				else loadLevel();
			}
			buttonstyle.normal.background = (Texture2D)tex_renmetra;
			GUI.Button(rect_renmetra,"",buttonstyle);
		}
	}

	/// <summary>
	/// Draws outlined text scaled to the screen. fs is a size for an 800-pixel-wide screen relative
	/// to an 80-point font, so fs2 = fs/80*width/800. The rectangle is divided by fs2 and
	/// GUI.matrix scales by fs2, so the text lands at the given screen coordinates; at 1600 wide
	/// with fs 40, fs2 is 1 and nothing is scaled.
	/// </summary>
	public static void  showLabel ( float x, float y, float w, float h, float fs, string text  )
	{
		if (textstyle == null) {
			textstyle = new GUIStyle();
			textstyle.font = (Font)Resources.Load("Fonts/GLAWB");
			textstyle.normal.textColor = Color.white;
			textstyle.wordWrap = true;
		}
		textstyle.alignment = default_anchor;
		float proportion = Screen.width/800.0f;
		float fs2 = fs/80*proportion;
		Rect r = new Rect(x/fs2,y/fs2,w/fs2,h/fs2);
		Matrix4x4 m = GUI.matrix;
		GUI.matrix = Matrix4x4.TRS(Vector3.zero,Quaternion.identity,Vector3.one*fs2);
		// step equals 0.001 of the screen width in screen pixels (0.8 at 800 wide), expressed in
		// the scaled space.
		float step = 0.001f/fs2*Screen.width;
		// Five black copies at offsets (2,2), (-1,0), (1,0), (0,-1) and (0,1) steps form a drop
		// shadow and a one-step outline; the coloured text is drawn last at (-0.2,-0.2).
		textstyle.normal.textColor = new Color(0,0,0,1);
		r.x += step*2;
		r.y += step*2;
		GUI.Label(r,text,textstyle);
		r.x -= step*3;
		r.y -= step*2;
		GUI.Label(r,text,textstyle);
		r.x += step*2;
		GUI.Label(r,text,textstyle);
		r.x -= step;
		r.y -= step;
		GUI.Label(r,text,textstyle);
		r.y += step*2;
		GUI.Label(r,text,textstyle);
		textstyle.normal.textColor = default_color;
		r.y -= step;
		r.y -= step*0.2f;
		r.x -= step*0.2f;
		GUI.Label(r,text,textstyle);
		// GUI.matrix is restored, then anchor and colour are reset for the next caller.
		GUI.matrix = m;
		default_anchor = TextAnchor.MiddleCenter;
		default_color = Color.white;
	}

	// static methods
	
	public static void  loadLevel ( )
	{
		// The scene name is the world's LevelPath plus its level number padded to two digits:
		// number 7 loads path+"07" and 12 loads path+"12". currentLevel is 1-based, so it indexes
		// LevelNumbers at currentLevel-1.
		string path = "";
		int number = LevelSelection.LevelNumbers[currentWorld][currentLevel-1];
		if (number < 10) path += "0";
		path += number;
		Application.LoadLevel(LevelSelection.LevelPath[currentWorld]+path);
	}
	
	public static int countEarnedStars ( )
	{
		int total = 0;
		int i;
		int level_allcomplete;
		for (i = 0; i < LevelSelection.LevelCount[currentWorld]; i++) {
			level_allcomplete = PlayerPrefs.GetInt("LevelComplete_"+currentWorld+"_"+(i+1),0);
			// Sums stars over the current world's completed levels, each one less than its stored
			// value: stored values 3, 1, 0 give 2.
			if (level_allcomplete > 0) total += level_allcomplete-1;
		}
		return total;
	}
	
	public static int countTotalEarnedStars ( )
	{
		int total = 0;
		int i,j;
		int level_allcomplete;
		// Same sum, taken over every world.
		for(i = 0; i < LevelSelection.LevelCount.Length; i++){
			for (j = 0; j < LevelSelection.LevelCount[i]; j++) {
				level_allcomplete = PlayerPrefs.GetInt("LevelComplete_"+i+"_"+(j+1),0);
				if (level_allcomplete > 0) total += level_allcomplete-1;
			}
		}
		return total;
	}
	
	public static void  loadNextLevel ( )
	{
		// Runs after a level ends. At the end of a world, or past the free levels of a locked
		// world, it goes to the credits after the last world, the preview when the next world has
		// no levels, or the unlock-all offer once at level 24 of world 0 in the lite build.
		// Otherwise it moves on to the next world. It then loads intro_level asynchronously, which
		// opens on the state set here.
		if (currentLevel >= LevelSelection.LevelCount[currentWorld] || (!world_unlocked && currentLevel >= LevelSelection.LevelsUnlocked[currentWorld])) {
			if (currentWorld >= LevelSelection.LevelCount.Length-1) {
				state = 10;
				last_state = 2;
			}
			else if (LevelSelection.LevelCount[currentWorld+1] == 0) { // open level selection, no next world
				state = 5;
				last_state = 5;
			}
			else if (currentWorld == 0 && currentLevel == 24 && !last_level_show_info_purchase  &&  GlobalData.isLite) {
				state = 11;
				last_state = 4;
				last_level_show_info_purchase = true;
			}
			else {
				// The carousel is placed on the finished world with its target on the next one, so
				// it scrolls over when world selection is shown.
				scrollOffset = -currentWorld*(bw_w+bm); // fica el mon anterior
				scrollCurrent = -currentWorld*(bw_w+bm);
				currentWorld++;
				scrollDest = -currentWorld*(bw_w+bm); // seguent mon
				unlocking_level = currentWorld;
					
				time_start = Time.realtimeSinceStartup;
				last_level_show_info_purchase = false;
			}
			async = Application.LoadLevelAsync("intro_level");
		}
		else if (currentWorld == 0 && currentLevel == 20 && !last_level_show_info_purchase &&  GlobalData.isLite) {
			state = 11;
			last_state = 4;
			last_level_show_info_purchase = true;
			// first load the next scene
			async = Application.LoadLevelAsync("intro_level");
		}
		else {
			// Otherwise the next level loads directly, unless its star requirement exceeds this
			// world's earned stars and no skip is active, in which case the menu reopens.
			currentLevel++; // add one level
			last_level_show_info_purchase = false;
			
			// load next scene
			int earned_stars = countEarnedStars();
			if (LevelSelection.LevelStarsNeeded[currentWorld][currentLevel-1] > earned_stars && !WorldUpdater.skipLevel)
				async = Application.LoadLevelAsync("intro_level"); // No passes
			else
				loadLevel(); // continue the train
		}
	}
	
	public static bool checkGenuineVersion()
	{
		return true;
	}
	
	public static bool checkGenuineVersionAndroid()
	{		
		// Throttled license check. The time of the last passing check is stored as a FileTime tick
		// count; the first call only records it and passes, and later calls pass without checking
		// until the stored interval has elapsed. A failed check returns false and leaves the
		// stored time, so it repeats on the next call.
		long currentTime = System.DateTime.Now.ToFileTime();
        string lastTime = PlayerPrefs.GetString("LastLicenseCheck", "");
        bool check = false;
		bool currentCheckIsGenuine = false;

        if (lastTime == "") {
            PlayerPrefs.SetString("LastLicenseCheck", "" + currentTime);
            PlayerPrefs.Save();
			check = false;
        } else {
            long last = long.Parse(lastTime);
            long difference = currentTime - last;

            long interval = 17280000000000L;

            if (difference > interval) {
				check = true;
            }
        }

        if (check) {
			if (!iPhoneUtils.isApplicationGenuineAvailable) {
                currentCheckIsGenuine = false;
			}
			else {
				if (!iPhoneUtils.isApplicationGenuine) {
					currentCheckIsGenuine = false;
				}
				else currentCheckIsGenuine = true;
			}

            if (currentCheckIsGenuine) { // is genuine
                PlayerPrefs.SetString("LastLicenseCheck", "" + currentTime);
                PlayerPrefs.Save();
                return true;
            }
            else return false;
        } else return true;
    }
	
	public virtual void  drawWorldPurchase ( )
	{
		// The store is initialized once per component and the result kept in correctInit.
		if (correctInit == 0) {
			correctInit = inApp.initInApp() ? 1 : -1;
			print ("init correcte: "+correctInit);
		}
		
		default_anchor = TextAnchor.UpperCenter;
		// Shows the coin balance through the YOU_HAVE_STARS literal next to a coin icon, then the
		// price of one world.
		showLabel(Screen.width*0.22f,Screen.height*0.1f,Screen.width*0.5f,Screen.height*0.1f,25,LocaleManager.getLiteral("YOU_HAVE_STARS", "stars", ""+LevelSelection.num_coins));
		
		rect_star = new Rect(Screen.width*0.6f,Screen.height*0.065f,Screen.width*0.06f,Screen.width*0.06f);
		levelbuttonstyle.normal.background = (Texture2D)tex_coins;
		GUI.Button(rect_star,"",levelbuttonstyle);
		
		default_anchor = TextAnchor.UpperCenter;
		
		showLabel(Screen.width*0.2f, Screen.height*0.2f, Screen.width*0.6f, Screen.height*0.3f, 20, LocaleManager.getLiteral("YOU_NEED_COINS", "coins", ""+LevelSelection.era_unlock_price));
		
		tex_get_free = (Texture)Resources.Load("Buttons/unlock_era");
		
		// Lite build only: a button that opens Tapjoy's offer wall for earning coins.
		if(GlobalData.isLite){
			levelbuttonstyle.normal.background = (Texture2D)tex_get_free;
			
			if (GUI.Button(new Rect(Screen.width*0.3f,Screen.height*0.32f,Screen.width*0.4f,Screen.width*0.4f*tex_get_free.height/tex_get_free.width),"",levelbuttonstyle)) {
				AudioSource.PlayClipAtPoint(click_clip,transform.position);
				
				string flurryTitle = "Shop-GoToTapjoy";
				string flurryParams = "Params#WorldPurchase";
				
				flurryManager.LogFlurryEventWithParams(flurryTitle, flurryParams);
				
				TapjoyPlugin.ShowOffers();
				
				TapjoyPlugin.SetUserID(SystemInfo.deviceUniqueIdentifier);
			}
			showLabel(Screen.width*0.295f,Screen.height*0.34f,Screen.width*0.35f,Screen.width*0.35f*tex_get_free.height/tex_get_free.width,46,LocaleManager.getLiteral("GET_FREE"));
			
			levelbuttonstyle.normal.background = (Texture2D)tex_coins;
			GUI.Button(new Rect(Screen.width*0.565f, Screen.height*0.37f, Screen.width*0.06f,Screen.width*0.06f), "", levelbuttonstyle);
		}
		
		// With the store ready, buys the chosen world if it is not owned yet and goes straight to
		// its level grid. The grid unlocks once inApp.purchased reports the purchase, since
		// isWorldUnlocked asks on every draw.
		if (correctInit == 1) {
			default_anchor = TextAnchor.UpperCenter;
			showLabel(Screen.width*0.2f, Screen.height*0.6f, Screen.width*0.6f, Screen.height*0.3f, 25, LocaleManager.getLiteral("UNLOCK_GOOGLE_PLAY"));
			
			// unlock levels in google play
			levelbuttonstyle.normal.background = (Texture2D)tex_unlock;

			if (GUI.Button(new Rect(Screen.width*0.3f,Screen.height*0.7f,Screen.width*0.4f,Screen.width*0.4f*tex_get_free.height/tex_get_free.width),"",levelbuttonstyle)) {
				if (!inApp.purchased(world_selected_to_purchase)) inApp.purchase(world_selected_to_purchase);
				
				currentWorld = world_selected_to_purchase;
				state = 4;
				last_state = 3;
				time_start = Time.realtimeSinceStartup;
				
				waiting_result = false;
			}
			showLabel(Screen.width*0.3f,Screen.height*0.7f,Screen.width*0.4f,Screen.width*0.4f*tex_get_free.height/tex_get_free.width,42,LocaleManager.getLiteral("UNLOCK_ERA"));
		}
		
		buttonstyle.normal.background = (Texture2D)tex_backbutton;
		if (GUI.Button(rect_button_back,"",buttonstyle)) {
			AudioSource.PlayClipAtPoint(click_clip,transform.position);
			
			// Back returns to the menu when the screen was opened from the shop, and to the level
			// grid otherwise.
			if(last_state == 12) state = 2;
			else state = 4;
			last_state = 7;
			time_start = Time.realtimeSinceStartup;
		}
	}
	
	/// <summary>
	/// Same layout as drawWorldPurchase, but for unlocking every world (product 6); its bottom
	/// button depends on where the screen was opened from.
	/// </summary>
	public virtual void  drawAllPurchase ( )
	{
		if (correctInit == 0) {
			correctInit = inApp.initInApp() ? 1 : -1;
			print ("init correcte: "+correctInit);
		}
		
		default_anchor = TextAnchor.UpperCenter;
		
		showLabel(Screen.width*0.22f,Screen.height*0.1f,Screen.width*0.5f,Screen.height*0.1f,25,LocaleManager.getLiteral("YOU_HAVE_STARS", "stars", ""+LevelSelection.num_coins));
		
		rect_star = new Rect(Screen.width*0.6f,Screen.height*0.065f,Screen.width*0.06f,Screen.width*0.06f);
		levelbuttonstyle.normal.background = (Texture2D)tex_coins;
		GUI.Button(rect_star,"",levelbuttonstyle);
		
		default_anchor = TextAnchor.UpperCenter;
		
		showLabel(Screen.width*0.1f, Screen.height*0.2f, Screen.width*0.8f, Screen.height*0.3f, 20, LocaleManager.getLiteral("YOU_NEED_COINS_ALL", "coins", ""+LevelSelection.all_unlock_price));
		
		tex_get_free = (Texture)Resources.Load("Buttons/unlock_era");
		
		if(GlobalData.isLite){
			levelbuttonstyle.normal.background = (Texture2D)tex_get_free;
			
			if (GUI.Button(new Rect(Screen.width*0.3f,Screen.height*0.38f,Screen.width*0.4f,Screen.width*0.4f*tex_get_free.height/tex_get_free.width),"",levelbuttonstyle)) {
				//This is the point to have more coins
				AudioSource.PlayClipAtPoint(click_clip,transform.position);
				
				string flurryTitle = "Shop-GoToTapjoy";
				string flurryParams = "Params#UnlockAllLevels";
				
				flurryManager.LogFlurryEventWithParams(flurryTitle, flurryParams);
				
				TapjoyPlugin.ShowOffers();
				
				TapjoyPlugin.SetUserID(SystemInfo.deviceUniqueIdentifier);
			}
			showLabel(Screen.width*0.295f,Screen.height*0.4f,Screen.width*0.35f,Screen.width*0.35f*tex_get_free.height/tex_get_free.width,46,LocaleManager.getLiteral("GET_FREE"));
			
			levelbuttonstyle.normal.background = (Texture2D)tex_coins;
			GUI.Button(new Rect(Screen.width*0.565f, Screen.height*0.43f, Screen.width*0.06f,Screen.width*0.06f), "", levelbuttonstyle);
		}
		
		if (correctInit == 1) {
			default_anchor = TextAnchor.UpperCenter;
			showLabel(Screen.width*0.2f, Screen.height*0.6f, Screen.width*0.6f, Screen.height*0.3f, 25, LocaleManager.getLiteral("UNLOCK_GOOGLE_PLAY"));
			
			// unlock all levels
			levelbuttonstyle.normal.background = (Texture2D)tex_unlock;
			if (GUI.Button(new Rect(Screen.width*0.3f,Screen.height*0.7f,Screen.width*0.4f,Screen.width*0.4f*tex_get_free.height/tex_get_free.width),"",levelbuttonstyle)) {
				if (!inApp.purchased(6)) inApp.purchase(6);
				
				state = 3;
				last_state = 2;
				time_start = Time.realtimeSinceStartup;
				
				waiting_result = false;
			}
			showLabel(Screen.width*0.3f,Screen.height*0.7f,Screen.width*0.4f,Screen.width*0.4f*tex_get_free.height/tex_get_free.width,46,LocaleManager.getLiteral("UNLOCK_ALL"));
		}
		
		
		// Opened from the menu or shop, the screen shows a back button to the menu. Opened from
		// gameplay, with the flag set, it shows a continue button that resumes through
		// loadNextLevel, which skips the prompt this time because the flag is set.
		if(!last_level_show_info_purchase){
			buttonstyle.normal.background = (Texture2D)tex_backbutton;
			if (GUI.Button(rect_button_back,"",buttonstyle)) {
				AudioSource.PlayClipAtPoint(click_clip,transform.position);
				
				state = 2;
				last_state = 11;
				time_start = Time.realtimeSinceStartup;
			}
		}else{
			buttonstyle.normal.background = (Texture2D)tex_continue;
			if (GUI.Button(rect_button_next,"",buttonstyle)) {
				AudioSource.PlayClipAtPoint(click_clip,transform.position);
				
				state = 4;
				last_state = 11;
				time_start = Time.realtimeSinceStartup;
				
				loadNextLevel();
			}

			default_anchor = TextAnchor.MiddleLeft;
			showLabel(rect_button_next.x*1.05f, rect_button_next.y, rect_button_next.width, rect_button_next.height, 36, LocaleManager.getLiteral("CONTINUE"));
		}
	}
	
	/// <summary>
	/// Shop screen: a tab column on the left and four item buttons on the right whose texts and
	/// products depend on the tab, plus info buttons, the coin balance and, in the lite build, a
	/// free-coins button. buttonstyle is shared, so its background is saved here and restored at
	/// the end.
	/// </summary>
	public virtual void  drawShop ( )
	{
		Texture2D auxBg = buttonstyle.normal.background;
		
		if (correctInit == 0) {
			correctInit = inApp.initInApp() ? 1 : -1;
			print ("init correcte: "+correctInit);
		}
		
		if(alerta_visible){
			GUI.enabled = false;
		}else{
			GUI.enabled = true;
		}
		
		GUI.color = new Color(0,0,0,0.75f);
		buttonstyle.normal.background = (Texture2D)tex_pausebg;
		GUI.Box(new Rect(0,0,Screen.width,Screen.height),"",buttonstyle);
		GUI.color = new Color(1,1,1,1);
		
		showLabel(0, 0, Screen.width, Screen.height*0.25f, 90, LocaleManager.getLiteral("SHOP"));
		
		buttonstyle.normal.background = (Texture2D)tex_no;
		// Close resumes gameplay when the shop was opened from a level, and otherwise returns to
		// the screen that opened it.
		if (GUI.Button(rect_close_shop,"",buttonstyle)) {
			AudioSource.PlayClipAtPoint(click_clip,transform.position);
			
			time_start = Time.realtimeSinceStartup;
			
			if(last_level_show_info_purchase){
				state = 4;
				last_state = 12;
				
				loadNextLevel();
			}else{
				state = last_state;
			}
		}
		
		// 0: solucions
		// 1: speed controls
		// 2: skips
		// 3: levels
		// 4: level packs
		// 5: packs
		
		string a = null, b = null, c = null, d = null;
		string aa = null, bb = null, cc = null, dd = null;
		string p1 = null, p2 = null, p3 = null, p4 = null;
		
		// Picks the first tab whose content is not maxed out, in the order solutions, speed
		// controls, skips, levels, packs. When everything is owned, the shop closes itself the
		// same way as the close button.
		if (!setCurrentShopCategory) {
			if (PlayerPrefs.GetInt("solutionsUnlimited") != 1) {
				currentShopCategory = 0;
				setCurrentShopCategory = true;
			}else if (PlayerPrefs.GetInt("slowMotionsUnlimited") != 1) {
				currentShopCategory = 1;
				setCurrentShopCategory = true;
			}else if (PlayerPrefs.GetInt("skipsUnlimited") != 1) {
				currentShopCategory = 2;
				setCurrentShopCategory = true;
			}else if (!allWorldsUnlocked()) {
				currentShopCategory = 3;
				setCurrentShopCategory = true;
			}else if (PlayerPrefs.GetInt("Everything_Unlocked") != 1) {
				currentShopCategory = 5;
				setCurrentShopCategory = true;
			}else{ // ja estan activat tot
				setCurrentShopCategory = true;
			
				if (last_level_show_info_purchase) {
					state = 4;
					last_state = 12;
					
					loadNextLevel();
				}else{
					state = last_state;
				}
			}
		}
		
		if (currentShopCategory == 0) {
			// Each tab fills the item texts a-d, prices p1-p4 and info literal keys aa-dd; the
			// level tab's prices also show the coin cost.
			a = GlobalData.numInAppsSolutionsPackage + " " + LocaleManager.getLiteral("SOLUTIONS");
			b = GlobalData.numInAppsSolutionsPackageMedium + " " + LocaleManager.getLiteral("SOLUTIONS");
			c = GlobalData.numInAppsSolutionsPackageLarge + " " + LocaleManager.getLiteral("SOLUTIONS");
			d = ""+LocaleManager.getLiteral("UNLIMITED") + " " + LocaleManager.getLiteral("SOLUTIONS");
			p1 = "$"+GlobalData.pricePackageSolutions;
			p2 = "$"+GlobalData.pricePackageSolutionsMedium;
			p3 = "$"+GlobalData.pricePackageSolutionsLarge;
			p4 = "$"+GlobalData.pricePackageSolutionsUnlimited;
			
			aa = "INFO_ITEM_01";
			bb = "INFO_ITEM_02";
			cc = "INFO_ITEM_03";
			dd = "INFO_ITEM_04";
		}else if (currentShopCategory == 1) {
			a = GlobalData.numInAppsSlowMotionsPackage + " " +LocaleManager.getLiteral("SPEED_CONTROLS");
			b = GlobalData.numInAppsSlowMotionsPackageMedium + " " + LocaleManager.getLiteral("SPEED_CONTROLS");
			c = GlobalData.numInAppsSlowMotionsPackageLarge + " " + LocaleManager.getLiteral("SPEED_CONTROLS");
			d = ""+LocaleManager.getLiteral("UNLIMITED") + " " + LocaleManager.getLiteral("SPEED_CONTROLS");
			p1 = "$"+GlobalData.pricePackageSpeedControl;
			p2 = "$"+GlobalData.pricePackageSpeedControlMedium;
			p3 = "$"+GlobalData.pricePackageSpeedControlLarge;
			p4 = "$"+GlobalData.pricePackageSpeedControlUnlimited;
			
			aa = "INFO_ITEM_11";
			bb = "INFO_ITEM_12";
			cc = "INFO_ITEM_13";
			dd = "INFO_ITEM_14";
		}else if (currentShopCategory == 2) {
			a = GlobalData.numInAppsSkipsPackage + " " +LocaleManager.getLiteral("SKIPS");
			b = GlobalData.numInAppsSkipsPackageMedium + " " + LocaleManager.getLiteral("SKIPS");
			c = GlobalData.numInAppsSkipsPackageLarge + " " + LocaleManager.getLiteral("SKIPS");
			d = ""+LocaleManager.getLiteral("UNLIMITED") + " " + LocaleManager.getLiteral("SKIPS");
			p1 = "$"+GlobalData.pricePackageSkips;
			p2 = "$"+GlobalData.pricePackageSkipsMedium;
			p3 = "$"+GlobalData.pricePackageSkipsLarge;
			p4 = "$"+GlobalData.pricePackageSkipsUnlimited;
			
			aa = "INFO_ITEM_21";
			bb = "INFO_ITEM_22";
			cc = "INFO_ITEM_23";
			dd = "INFO_ITEM_24";
		}else if (currentShopCategory == 3) {
			a = LocaleManager.getLiteral("UNLOCK_UK");
			b = LocaleManager.getLiteral("UNLOCK_AUSTRALIA");
			c = LocaleManager.getLiteral("UNLOCK_GERMANY");
			d = LocaleManager.getLiteral("UNLOCK_ALL");
			// Level-tab prices read "$price or coins", padded with spaces to make room for the
			// coin icon that a GUI.Box draws 20% of the width to the right of the button.
			p1 = "$"+GlobalData.priceUnlockUK + " or " + LevelSelection.era_unlock_price + "        ";
			p2 = "$"+GlobalData.priceUnlockAustralia + " or " + LevelSelection.era_unlock_price + "        ";
			p3 = "$"+GlobalData.priceUnlockGermany + " or " + LevelSelection.era_unlock_price + "        ";
			p4 = "$"+GlobalData.priceUnlockAll + " or " + LevelSelection.all_unlock_price + "        ";
			
			aa = "INFO_ITEM_31";
			bb = "INFO_ITEM_32";
			cc = "INFO_ITEM_33";
			dd = "INFO_ITEM_34";
		}else if (currentShopCategory == 4) {
			a = LocaleManager.getLiteral("UK_PACK");
			b = LocaleManager.getLiteral("AUSTRALIA_PACK");
			c = LocaleManager.getLiteral("GERMANY_PACK");
			d = LocaleManager.getLiteral("ALL_PACK");
			p1 = "$"+GlobalData.priceUKLevelPack;
			p2 = "$"+GlobalData.priceAustraliaLevelPack;
			p3 = "$"+GlobalData.priceGermanyLevelPack;
			p4 = "$"+GlobalData.priceAllLevelPack;
			
			aa = "INFO_ITEM_41";
			bb = "INFO_ITEM_42";
			cc = "INFO_ITEM_43";
			dd = "INFO_ITEM_44";
		}else if (currentShopCategory == 5) {
			a = LocaleManager.getLiteral("VALUE_PACK");
			b = LocaleManager.getLiteral("EXTRA_VALUE_PACK");
			c = LocaleManager.getLiteral("SUPER_VALUE_PACK");
			d = LocaleManager.getLiteral("ULTIMATE_VALUE_PACK");
			p1 = "$"+GlobalData.priceLevelPack;
			p2 = "$"+GlobalData.priceExtraLevelPack;
			p3 = "$"+GlobalData.priceSuperLevelPack;
			p4 = "$"+GlobalData.priceUltimateLevelPack;
			
			aa = "INFO_ITEM_51";
			bb = "INFO_ITEM_52";
			cc = "INFO_ITEM_53";
			dd = "INFO_ITEM_54";
		}
		
		
		// A maxed-out tab is drawn at half alpha and ignores taps; the colour is restored after
		// its label.
		if(PlayerPrefs.GetInt("solutionsUnlimited") == 1){
			GUI.color = new Color(1,1,1,0.5f);
		}
		setStyleButtonSelectedShop(playbuttonstyle, tex_shop_solution, tex_shop_solution_selected, currentShopCategory == 0);
		if (GUI.Button(rect_button_shop_solutions,"",playbuttonstyle)) {
			AudioSource.PlayClipAtPoint(click_clip,transform.position);
			
			if (PlayerPrefs.GetInt("solutionsUnlimited") != 1) currentShopCategory = 0;
		}
		showLabel(rect_button_shop_solutions.x*1.6f, rect_button_shop_solutions.y, rect_button_shop_solutions.width, rect_button_shop_solutions.height, 24, LocaleManager.getLiteral("SOLUTIONS"));
		if(PlayerPrefs.GetInt("solutionsUnlimited") == 1){
			GUI.color = new Color(1,1,1,1);
		}
		
		if(PlayerPrefs.GetInt("slowMotionsUnlimited") == 1){
			GUI.color = new Color(1,1,1,0.5f);
		}
		setStyleButtonSelectedShop(playbuttonstyle, tex_shop_speed_control, tex_shop_speed_control_selected, currentShopCategory == 1);
		if (GUI.Button(rect_button_shop_speed_controls,"",playbuttonstyle)) {
			AudioSource.PlayClipAtPoint(click_clip,transform.position);
			
			if (PlayerPrefs.GetInt("slowMotionsUnlimited") != 1) currentShopCategory = 1;
		}
		showLabel(rect_button_shop_speed_controls.x*1.6f, rect_button_shop_speed_controls.y, rect_button_shop_speed_controls.width, rect_button_shop_speed_controls.height, 24, LocaleManager.getLiteral("SPEED_CONTROLS"));
		if(PlayerPrefs.GetInt("slowMotionsUnlimited") == 1){
			GUI.color = new Color(1,1,1,1);
		}
		
		if(PlayerPrefs.GetInt("skipsUnlimited") == 1){
			GUI.color = new Color(1,1,1,0.5f);
		}
		setStyleButtonSelectedShop(playbuttonstyle, tex_shop_skip, tex_shop_skip_selected, currentShopCategory == 2);
		if (GUI.Button(rect_button_shop_skips,"",playbuttonstyle)) {
			AudioSource.PlayClipAtPoint(click_clip,transform.position);
			
			if (PlayerPrefs.GetInt("skipsUnlimited") != 1) currentShopCategory = 2;
		}
		showLabel(rect_button_shop_skips.x*1.6f, rect_button_shop_skips.y, rect_button_shop_skips.width, rect_button_shop_skips.height, 24, LocaleManager.getLiteral("SKIPS"));
		if(PlayerPrefs.GetInt("skipsUnlimited") == 1){
			GUI.color = new Color(1,1,1,1);
		}

		if(allWorldsUnlocked()){
			GUI.color = new Color(1,1,1,0.5f);
		}
		setStyleButtonSelectedShop(playbuttonstyle, tex_shop_levels, tex_shop_levels_selected, currentShopCategory == 3);
		if (GUI.Button(rect_button_shop_levels,"",playbuttonstyle)) {
			AudioSource.PlayClipAtPoint(click_clip,transform.position);
			
			if(!allWorldsUnlocked()) currentShopCategory = 3;
		}
		showLabel(rect_button_shop_levels.x*1.6f, rect_button_shop_levels.y, rect_button_shop_levels.width, rect_button_shop_levels.height, 24, LocaleManager.getLiteral("LEVELS"));
		if(allWorldsUnlocked()){
			GUI.color = new Color(1,1,1,1f);
		}
		
		if(allWorldsUnlocked()){
			GUI.color = new Color(1,1,1,0.5f);
		}
		setStyleButtonSelectedShop(playbuttonstyle, tex_shop_levels_packs, tex_shop_levels_packs_selected, currentShopCategory == 4);
		if (GUI.Button(rect_button_shop_level_packs,"",playbuttonstyle)) {
			AudioSource.PlayClipAtPoint(click_clip,transform.position);
			
			if(!allWorldsUnlocked()) currentShopCategory = 4;
		}
		showLabel(rect_button_shop_level_packs.x*1.6f, rect_button_shop_level_packs.y, rect_button_shop_level_packs.width, rect_button_shop_level_packs.height, 24, LocaleManager.getLiteral("LEVEL_PACKS"));
		if(allWorldsUnlocked()){
			GUI.color = new Color(1,1,1,1);
		}
		
		if(PlayerPrefs.GetInt("Everything_Unlocked") == 1){
			GUI.color = new Color(1,1,1,0.5f);
		}
		setStyleButtonSelectedShop(playbuttonstyle, tex_shop_packs, tex_shop_packs_selected, currentShopCategory == 5);
		if (GUI.Button(rect_button_shop_packs,"",playbuttonstyle)) {
			AudioSource.PlayClipAtPoint(click_clip,transform.position);
			if (PlayerPrefs.GetInt("Everything_Unlocked") != 1) currentShopCategory = 5;
		}
		showLabel(rect_button_shop_packs.x*1.6f, rect_button_shop_packs.y, rect_button_shop_packs.width, rect_button_shop_packs.height, 24, LocaleManager.getLiteral("PACKS"));
		if(PlayerPrefs.GetInt("Everything_Unlocked") == 1){
			GUI.color = new Color(1,1,1,1);
		}
		
		
		// INFO box
		buttonstyle.normal.background = (Texture2D)tex_info;
		// Info buttons open a close-only alert with the item's INFO_ITEM literal.
		if (GUI.Button(new Rect(rect_button_shop_item_1.x + Screen.width*0.275f, rect_button_shop_item_1.y*0.87f, rect_button_shop_item_1.width*0.1f, rect_button_shop_item_1.width*0.1f), "", buttonstyle)) {
			close_button = true;
			createAlerta(LocaleManager.getLiteral(aa));
		}
		buttonstyle.normal.background = (Texture2D)tex_info;
		if (GUI.Button(new Rect(rect_button_shop_item_2.x + Screen.width*0.275f, rect_button_shop_item_2.y*0.87f, rect_button_shop_item_2.width*0.1f, rect_button_shop_item_2.width*0.1f), "", buttonstyle)) {
			close_button = true;
			createAlerta(LocaleManager.getLiteral(bb));
		}
		buttonstyle.normal.background = (Texture2D)tex_info;
		if (GUI.Button(new Rect(rect_button_shop_item_3.x + Screen.width*0.275f, rect_button_shop_item_3.y*0.938f, rect_button_shop_item_3.width*0.1f, rect_button_shop_item_3.width*0.1f), "", buttonstyle)) {
			close_button = true;
			createAlerta(LocaleManager.getLiteral(cc));
		}
		buttonstyle.normal.background = (Texture2D)tex_info;
		if (GUI.Button(new Rect(rect_button_shop_item_4.x + Screen.width*0.275f, rect_button_shop_item_4.y*0.938f, rect_button_shop_item_4.width*0.1f, rect_button_shop_item_4.width*0.1f), "", buttonstyle)) {
			close_button = true;
			createAlerta(LocaleManager.getLiteral(dd));
		}
		
		// buttons
		playbuttonstyle.normal.background = (Texture2D)tex_playbg;
		// Normal, hover and active are all reset to the plain play texture, since
		// setStyleButtonSelectedShop left the last tab's texture in them.
		playbuttonstyle.hover.background = (Texture2D)tex_playbg;
		playbuttonstyle.active.background = (Texture2D)tex_playbg;
		
		string flurryTitle = null;
		string flurryParams = null;
		
		// Item products by tab: solutions 4, 8, 9, 10; speed controls 5, 11, 12, 13; skips 7, 14,
		// 15, 16; level packs 17 to 20; packs 21 to 24. The levels tab instead opens the world
		// purchase screen for world 1, 2 or 3, or the unlock-all screen for item 4. Each choice is
		// logged under its product name.
		if (GUI.Button(rect_button_shop_item_1,"",playbuttonstyle)) { // IaP 1
			AudioSource.PlayClipAtPoint(click_clip,transform.position);
			// go to google play for levels purchase
			if (currentShopCategory == 0) {
				flurryTitle = "Shop-GoToMarket";
				flurryParams = "Params#"+inApp.getNameProduct(4);
				
				flurryManager.LogFlurryEventWithParams(flurryTitle, flurryParams);
				
				inApp.purchase(4);
			}else if (currentShopCategory == 1) {
				flurryTitle = "Shop-GoToMarket";
				flurryParams = "Params#"+inApp.getNameProduct(5);
				
				flurryManager.LogFlurryEventWithParams(flurryTitle, flurryParams);
				
				inApp.purchase(5);
			}else if (currentShopCategory == 2) {
				flurryTitle = "Shop-GoToMarket";
				flurryParams = "Params#"+inApp.getNameProduct(7);
				
				flurryManager.LogFlurryEventWithParams(flurryTitle, flurryParams);
				
				inApp.purchase(7);
			}else if (currentShopCategory == 3) {
				flurryTitle = "Shop-GoToMarket";
				flurryParams = "Params#"+inApp.getNameProduct(1);
				
				flurryManager.LogFlurryEventWithParams(flurryTitle, flurryParams);
				
				world_selected_to_purchase = 1;
				last_state = 12;
				state = 7;
				time_start = Time.realtimeSinceStartup;
			}else if (currentShopCategory == 4) {
				flurryTitle = "Shop-GoToMarket";
				flurryParams = "Params#"+inApp.getNameProduct(17);
				
				flurryManager.LogFlurryEventWithParams(flurryTitle, flurryParams);
				
				inApp.purchase(17);
			}else if (currentShopCategory == 5) {
				flurryTitle = "Shop-GoToMarket";
				flurryParams = "Params#"+inApp.getNameProduct(21);
				
				flurryManager.LogFlurryEventWithParams(flurryTitle, flurryParams);
				
				inApp.purchase(21);
			}
		}
		buttonstyle.normal.background = (Texture2D)tex_coins;
		showLabel(rect_button_shop_item_1.x * (1.08f), rect_button_shop_item_1.y * (1.3f), rect_button_shop_item_1.width * 0.8f, rect_button_shop_item_1.height * 0.4f, 26, a);
		if(currentShopCategory == 3){
			// Prices are drawn in orange; showLabel resets the colour after each call.
			default_color = new Color(1,0.5647059f,0);
			showLabel(rect_button_shop_item_1.x-(Screen.width*0.029f), rect_button_shop_item_1.y * (1.3f), rect_button_shop_item_1.width, rect_button_shop_item_1.height, 24, ""+p1);
			GUI.Box(new Rect(rect_button_shop_item_1.x+(Screen.width*0.2f), rect_button_shop_item_1.y+(Screen.height*0.16f), rect_button_shop_item_1.width*0.16f, rect_button_shop_item_1.height*0.3f),"",buttonstyle);
		}else{
			default_color = new Color(1,0.5647059f,0);
			showLabel(rect_button_shop_item_1.x, rect_button_shop_item_1.y * (1.3f), rect_button_shop_item_1.width, rect_button_shop_item_1.height, 24, ""+p1);
		}
		
		if (GUI.Button(rect_button_shop_item_2,"",playbuttonstyle)) { //IaP 2
			AudioSource.PlayClipAtPoint(click_clip,transform.position);
			// go to google play for levels purchase
			if (currentShopCategory == 0) {
				flurryTitle = "Shop-GoToMarket";
				flurryParams = "Params#"+inApp.getNameProduct(8);
				
				flurryManager.LogFlurryEventWithParams(flurryTitle, flurryParams);
				
				inApp.purchase(8);
			}else if (currentShopCategory == 1) {
				flurryTitle = "Shop-GoToMarket";
				flurryParams = "Params#"+inApp.getNameProduct(11);
				
				flurryManager.LogFlurryEventWithParams(flurryTitle, flurryParams);
				
				inApp.purchase(11);
			}else if (currentShopCategory == 2) {
				flurryTitle = "Shop-GoToMarket";
				flurryParams = "Params#"+inApp.getNameProduct(14);
				
				flurryManager.LogFlurryEventWithParams(flurryTitle, flurryParams);
				
				inApp.purchase(14);
			}else if (currentShopCategory == 3) {
				flurryTitle = "Shop-GoToMarket";
				flurryParams = "Params#"+inApp.getNameProduct(2);
				
				flurryManager.LogFlurryEventWithParams(flurryTitle, flurryParams);
				
				world_selected_to_purchase = 2;
				last_state = 12;
				state = 7;
				time_start = Time.realtimeSinceStartup;
			}else if (currentShopCategory == 4) {
				flurryTitle = "Shop-GoToMarket";
				flurryParams = "Params#"+inApp.getNameProduct(18);
				
				flurryManager.LogFlurryEventWithParams(flurryTitle, flurryParams);
				
				inApp.purchase(18);
			}else if (currentShopCategory == 5) {
				flurryTitle = "Shop-GoToMarket";
				flurryParams = "Params#"+inApp.getNameProduct(22);
				
				flurryManager.LogFlurryEventWithParams(flurryTitle, flurryParams);
				
				inApp.purchase(22);
			}
		}
		buttonstyle.normal.background = (Texture2D)tex_coins;
		showLabel(rect_button_shop_item_2.x * (1.04f), rect_button_shop_item_2.y * (1.3f), rect_button_shop_item_2.width * 0.8f, rect_button_shop_item_2.height * 0.4f, 26, b);
		if(currentShopCategory == 3){
			default_color = new Color(1,0.5647059f,0);
			showLabel(rect_button_shop_item_2.x-(Screen.width*0.029f), rect_button_shop_item_2.y * (1.3f), rect_button_shop_item_2.width, rect_button_shop_item_2.height, 24, ""+p2);
			GUI.Box(new Rect(rect_button_shop_item_2.x+(Screen.width*0.2f), rect_button_shop_item_2.y+(Screen.height*0.16f), rect_button_shop_item_2.width*0.16f, rect_button_shop_item_2.height*0.3f),"",buttonstyle);
		}else{
			default_color = new Color(1,0.5647059f,0);
			showLabel(rect_button_shop_item_2.x, rect_button_shop_item_2.y * (1.3f), rect_button_shop_item_2.width, rect_button_shop_item_2.height, 24, ""+p2);
		}
		
		if (GUI.Button(rect_button_shop_item_3,"",playbuttonstyle)) {//IaP 3
			AudioSource.PlayClipAtPoint(click_clip,transform.position);
			// go to google play for levels purchase
			if (currentShopCategory == 0) {
				flurryTitle = "Shop-GoToMarket";
				flurryParams = "Params#"+inApp.getNameProduct(9);
				
				flurryManager.LogFlurryEventWithParams(flurryTitle, flurryParams);
				
				inApp.purchase(9);
			}else if (currentShopCategory == 1) {
				flurryTitle = "Shop-GoToMarket";
				flurryParams = "Params#"+inApp.getNameProduct(12);
				
				flurryManager.LogFlurryEventWithParams(flurryTitle, flurryParams);
				
				inApp.purchase(12);
			}else if (currentShopCategory == 2) {
				flurryTitle = "Shop-GoToMarket";
				flurryParams = "Params#"+inApp.getNameProduct(15);
				
				flurryManager.LogFlurryEventWithParams(flurryTitle, flurryParams);
				
				inApp.purchase(15);
			}else if (currentShopCategory == 3) {
				flurryTitle = "Shop-GoToMarket";
				flurryParams = "Params#"+inApp.getNameProduct(3);
				
				flurryManager.LogFlurryEventWithParams(flurryTitle, flurryParams);
				
				world_selected_to_purchase = 3;
				last_state = 12;
				state = 7;
				time_start = Time.realtimeSinceStartup;
			}else if (currentShopCategory == 4) {
				flurryTitle = "Shop-GoToMarket";
				flurryParams = "Params#"+inApp.getNameProduct(19);
				
				flurryManager.LogFlurryEventWithParams(flurryTitle, flurryParams);
				
				inApp.purchase(19);
			}else if (currentShopCategory == 5) {
				flurryTitle = "Shop-GoToMarket";
				flurryParams = "Params#"+inApp.getNameProduct(23);
				
				flurryManager.LogFlurryEventWithParams(flurryTitle, flurryParams);
				
				inApp.purchase(23);
			}
		}
		buttonstyle.normal.background = (Texture2D)tex_coins;
		showLabel(rect_button_shop_item_3.x * (1.08f), rect_button_shop_item_3.y * (1.14f), rect_button_shop_item_3.width * 0.8f, rect_button_shop_item_3.height * 0.4f, 26, c);
		if(currentShopCategory == 3){
			GUI.Box(new Rect(rect_button_shop_item_3.x+(Screen.width*0.2f), rect_button_shop_item_3.y+(Screen.height*0.16f), rect_button_shop_item_3.width*0.16f, rect_button_shop_item_3.height*0.3f),"",buttonstyle);
			default_color = new Color(1,0.5647059f,0);
			showLabel(rect_button_shop_item_3.x-(Screen.width*0.029f), rect_button_shop_item_3.y*(1.15f), rect_button_shop_item_3.width, rect_button_shop_item_3.height, 24, ""+p3);
		}else{
			default_color = new Color(1,0.5647059f,0);
			showLabel(rect_button_shop_item_3.x, rect_button_shop_item_3.y*(1.15f), rect_button_shop_item_3.width, rect_button_shop_item_3.height, 24, ""+p3);
		}
		
		if (GUI.Button(rect_button_shop_item_4,"",playbuttonstyle)) { // IaP 4
			AudioSource.PlayClipAtPoint(click_clip,transform.position);
			// go to google play for levels purchase
			if (currentShopCategory == 0) {
				inApp.purchase(10);
				
				flurryTitle = "Shop-GoToMarket";
				flurryParams = "Params#"+inApp.getNameProduct(10);
				flurryManager.LogFlurryEventWithParams(flurryTitle, flurryParams);
				
			}else if (currentShopCategory == 1) {
				flurryTitle = "Shop-GoToMarket";
				flurryParams = "Params#"+inApp.getNameProduct(13);
				
				flurryManager.LogFlurryEventWithParams(flurryTitle, flurryParams);
				
				inApp.purchase(13);
			}else if (currentShopCategory == 2) {
				flurryTitle = "Shop-GoToMarket";
				flurryParams = "Params#"+inApp.getNameProduct(16);
				
				flurryManager.LogFlurryEventWithParams(flurryTitle, flurryParams);
				
				inApp.purchase(16);
			}else if (currentShopCategory == 3) {
				flurryTitle = "Shop-GoToMarket";
				flurryParams = "Params#"+inApp.getNameProduct(6);
				
				flurryManager.LogFlurryEventWithParams(flurryTitle, flurryParams);
				
				// Unlock-all from the shop opens screen 11 with the menu as its back target.
				last_state = 2;
				state = 11;
				time_start = Time.realtimeSinceStartup;
			}else if (currentShopCategory == 4) {
				flurryTitle = "Shop-GoToMarket";
				flurryParams = "Params#"+inApp.getNameProduct(20);
				
				flurryManager.LogFlurryEventWithParams(flurryTitle, flurryParams);
				
				inApp.purchase(20);
			}else if (currentShopCategory == 5) {
				flurryTitle = "Shop-GoToMarket";
				flurryParams = "Params#"+inApp.getNameProduct(24);
				
				flurryManager.LogFlurryEventWithParams(flurryTitle, flurryParams);
				
				inApp.purchase(24);
			}
		}
		buttonstyle.normal.background = (Texture2D)tex_coins;
		showLabel(rect_button_shop_item_4.x * (1.04f), rect_button_shop_item_4.y * (1.13f), rect_button_shop_item_4.width * 0.8f, rect_button_shop_item_4.height * 0.4f, 26, d);
		if(currentShopCategory == 3){
			GUI.Box(new Rect(rect_button_shop_item_4.x+(Screen.width*0.202f), rect_button_shop_item_4.y+(Screen.height*0.16f), rect_button_shop_item_4.width*0.16f, rect_button_shop_item_4.height*0.3f),"",buttonstyle);
			default_color = new Color(1,0.5647059f,0);
			showLabel(rect_button_shop_item_4.x-(Screen.width*0.029f), rect_button_shop_item_4.y * (1.15f), rect_button_shop_item_4.width, rect_button_shop_item_4.height, 24, ""+p4);
		}else{
			default_color = new Color(1,0.5647059f,0);
			showLabel(rect_button_shop_item_4.x, rect_button_shop_item_4.y * (1.15f), rect_button_shop_item_4.width, rect_button_shop_item_4.height, 24, ""+p4);
		}
		
		
		tex_get_free = (Texture)Resources.Load("Buttons/unlock_era");
		
		default_anchor = TextAnchor.MiddleCenter;
		showLabel(Screen.width*0.44f, Screen.height*0.105f, Screen.width*0.5f, Screen.height*0.1f, 25, LocaleManager.getLiteral("YOU_HAVE_STARS", "stars", ""+LevelSelection.num_coins));
		levelbuttonstyle.normal.background = (Texture2D)tex_coins;
		GUI.Button(new Rect(Screen.width*0.79f, Screen.height*0.095f, Screen.width*0.05f,Screen.width*0.05f), "", levelbuttonstyle);
		
		// Lite build only: a free-coins button that opens the offer wall and is logged as coming
		// from the shop.
		if(GlobalData.isLite){
			levelbuttonstyle.normal.background = (Texture2D)tex_get_free;
			
			if (GUI.Button(new Rect(Screen.width*0.43f,Screen.height*0.76f,Screen.width*0.32f,Screen.width*0.32f*tex_get_free.height/tex_get_free.width),"",levelbuttonstyle)) {
				AudioSource.PlayClipAtPoint(click_clip,transform.position);
				
				TapjoyPlugin.ShowOffers();
				
				TapjoyPlugin.SetUserID(SystemInfo.deviceUniqueIdentifier);
				
				flurryTitle = "Shop-GoToTapjoy";
				flurryParams = "Params#Shop";
				
				flurryManager.LogFlurryEventWithParams(flurryTitle, flurryParams);
			}
			showLabel(Screen.width*0.405f,Screen.height*0.77f,Screen.width*0.32f,Screen.width*0.32f*tex_get_free.height/tex_get_free.width,34,LocaleManager.getLiteral("GET_FREE"));
			
			levelbuttonstyle.normal.background = (Texture2D)tex_coins;
			GUI.Button(new Rect(Screen.width*0.635f, Screen.height*0.8f, Screen.width*0.05f,Screen.width*0.05f), "", levelbuttonstyle);
		}
			
		buttonstyle.normal.background = auxBg;
	}
	
	/// <summary>
	/// Sets normal, hover and active to the same texture so a tab does not change on hover or
	/// press; the selected texture marks the current tab.
	/// </summary>
	public virtual void  setStyleButtonSelectedShop ( GUIStyle style, Texture tbb, Texture tbba, bool active  )
	{
		if (active) {
			style.normal.background = (Texture2D)tbba;
			style.active.background = (Texture2D)tbba;
			style.hover.background = (Texture2D)tbba;
		}
		else {
			style.normal.background = (Texture2D)tbb;
			style.active.background = (Texture2D)tbb;
			style.hover.background = (Texture2D)tbb;
		}
	}

	/// <summary>
	/// Unlock offer for the next world: coin balance, era price, an unlock button using the same
	/// coin-or-purchase-screen rule, and back and play buttons that both move on to the next world.
	/// </summary>
	public virtual void  drawProposeUnlock ( )
	{
		default_anchor = TextAnchor.UpperCenter;
		showLabel(Screen.width*0.22f,Screen.height*0.2f,Screen.width*0.5f,Screen.height*0.2f,30,LocaleManager.getLiteral("YOU_HAVE_STARS", "stars", ""+LevelSelection.num_coins));
		
		rect_star = new Rect(Screen.width*0.57f,Screen.height*0.2f,Screen.width*0.06f,Screen.width*0.06f);
		levelbuttonstyle.normal.background = (Texture2D)tex_coins;
		GUI.Button(rect_star,"",levelbuttonstyle);
		
		default_anchor = TextAnchor.UpperCenter;
		showLabel(Screen.width*0.2f,Screen.height*0.4f,Screen.width*0.6f,Screen.height*0.3f,20,LocaleManager.getLiteral("YOU_CAN_UNLOCK", "price",""+LevelSelection.era_unlock_price));
		
		levelbuttonstyle.normal.background = (Texture2D)tex_unlock;
		if (GUI.Button(new Rect(Screen.width*0.25f,Screen.height*0.56f,Screen.width*0.5f,Screen.width*0.5f*tex_unlock.height/tex_unlock.width),"",levelbuttonstyle)) {
			AudioSource.PlayClipAtPoint(click_clip,transform.position);
			
			if (LevelSelection.num_coins >= LevelSelection.era_unlock_price) {
				alerta_buttons = true;
				alerta_waiting = true;
				
				is_buying_country_by_tapjoy = true;
				
				createAlerta(LocaleManager.getLiteral("UNLOCK_ERA_COINS", "coins", ""+LevelSelection.num_coins, "price", ""+LevelSelection.era_unlock_price));
			}
			else {
				last_state = 4;
				state = 7;
				time_start = Time.realtimeSinceStartup;
			}
		}
		showLabel(Screen.width*0.25f,Screen.height*0.56f,Screen.width*0.5f,Screen.width*0.5f*tex_unlock.height/tex_unlock.width,42,LocaleManager.getLiteral("UNLOCK_ERA"));
		
		buttonstyle.normal.background = (Texture2D)tex_backbutton;
		if (GUI.Button(rect_button_back,"",buttonstyle)) {
			AudioSource.PlayClipAtPoint(click_clip,transform.position);
			time_start = Time.realtimeSinceStartup;
			state = 3;
			last_state = 3;
			// Both buttons move the carousel target from the current world to the next, and
			// last_state 3 makes the carousel appear without the fade.
			scrollOffset = -currentWorld*(bw_w+bm);
			scrollCurrent = -currentWorld*(bw_w+bm);
			currentWorld++;
			scrollDest = -currentWorld*(bw_w+bm);
			unlocking_level = currentWorld;
		}
		
		float w = Screen.width*0.1f;
		float m = Screen.height*0.05f;
		Rect r = new Rect(Screen.width-m-w, Screen.height-m-w, w, w);
		buttonstyle.normal.background = (Texture2D)tex_play;
		if (GUI.Button(r,"",buttonstyle)) {
			AudioSource.PlayClipAtPoint(click_clip,transform.position);
			time_start = Time.realtimeSinceStartup;
			state = 3;
			last_state = 3;
			scrollOffset = -currentWorld*(bw_w+bm);
			scrollCurrent = -currentWorld*(bw_w+bm);
			currentWorld++;
			scrollDest = -currentWorld*(bw_w+bm);
			unlocking_level = currentWorld;
		}
	}
	
	public virtual IEnumerator  StartDownload ( )
	{
		// Era bundle download: checks whether a copy for this build number is already stored, gets
		// the matching URL for the stored copy or the server, and waits for it.
		string file = LevelSelection.getEraFilename(currentWorld);
		isAssetCached = mobileIntegration.persistentDownloadExists(file, 
		                                                          LevelSelection.buildNumber);
		
		string url = mobileIntegration.getAssetDownloadURL(file, 
		                                                   isAssetCached, 
		                                                   LevelSelection.buildNumber);
		
		download = new WWW(url);
		yield return download;

		// On success, the bundle is kept in the static assetBundle and, if it came from the
		// server, its bytes are stored for next time; the request is then disposed and cleared. On
		// error only the message is logged.
		if (download.error == null) {
			assetBundle = download.assetBundle;
            
			if (!isAssetCached) 
				mobileIntegration.savePersistentAsset(file, 
					download.bytes,
                    LevelSelection.buildNumber);
            
            download.Dispose();
            download = null; 
		}
        else Debug.Log(download.error);
	}

	public virtual void  OnGUIDownload ( )
	{
		// With no request, it starts StartDownload; otherwise it shows the progress, a wait
		// message or the error.
		if (download == null) {
			StartCoroutine(StartDownload());
		}
		else {
			int progress = (int)(download.progress*100);
			if (download.error == null) {
				if (!isAssetCached) {
						if (progress < 100) showLabel(Screen.width*0.2f,Screen.height*0.4f,Screen.width*0.6f,Screen.height*0.2f,42,"Downloading "+progress+"%");
						else showLabel(Screen.width*0.2f,Screen.height*0.4f,Screen.width*0.6f,Screen.height*0.2f,42,"Done! Wait a moment please...");
				}
				else showLabel(Screen.width*0.2f,Screen.height*0.4f,Screen.width*0.6f,Screen.height*0.2f,42,"Loading. Wait a moment please...");
			} 
			else showLabel(Screen.width*0.2f,Screen.height*0.4f,Screen.width*0.6f,Screen.height*0.2f,42,"Some error occurred while downloading.");
			
		}
	}
	
	// In-App methods
	
	public static bool allWorldsUnlocked()
	{
		// True when the unlock-all product is owned or every world passes isWorldUnlocked, which
		// as a side effect also stores each unlock it finds.
		if(isAllUnlocked()){
			return true;
		}else{
			int countAllWorlds = 0;
			for(int j = 0; j<LevelSelection.LevelCount.Length; j++){
				
				if(isWorldUnlocked(j)){
					countAllWorlds++;
				}
				
			}
			
			if(countAllWorlds == LevelSelection.LevelCount.Length){
				return true;
			}
			else{
				return false;
			}
		}
	}
	
	public static void goToPurchaseFullVersion()
	{		
		// Static entry from gameplay: opens the unlock-all screen on the next menu load, with a
		// continue button that resumes play.
		state = 11;
		last_state = 4;
		last_level_show_info_purchase = true;
	}
	
	public static void goToShop()
	{		
		// Static entry from gameplay into the shop; the flag makes its close button resume play
		// through loadNextLevel.
		state = 12;
		last_state = 4; // this is always in game play mode selection levels
		
		last_level_show_info_purchase = true;
	}
	
	public virtual void  didCompleteTransaction ( string productID  )
	{
		// Credits a completed purchase into PlayerPrefs. Packages add their GlobalData counts to
		// the solutionsLeft, slowMotionsLeft or skipsLeft counter; unlimited products set the
		// counter to 9999 and raise their flag. Level packs add one small package of each and
		// unlock their worlds, and the ultimate pack unlocks everything. Unknown ids are only
		// logged.
		string flurryTitle = "Shop-ItemBought";
		string flurryParams = "Params#"+productID;
		
		flurryManager.LogFlurryEventWithParams(flurryTitle, flurryParams);
		
		// when buying an item in shop
		if(productID == "tt_iap_solution"){
			PlayerPrefs.SetInt("solutionsLeft", PlayerPrefs.GetInt("solutionsLeft")+GlobalData.numInAppsSolutionsPackage);
		}else if(productID == "tt_iap_slowmotion"){
			PlayerPrefs.SetInt("slowMotionsLeft", PlayerPrefs.GetInt("slowMotionsLeft")+GlobalData.numInAppsSlowMotionsPackage);
		}else if(productID == "tt_iap_skip_level"){
			PlayerPrefs.SetInt("skipsLeft", PlayerPrefs.GetInt("skipsLeft")+GlobalData.numInAppsSkipsPackage);
		}else if(productID == "tt_iap_solution_20"){
			PlayerPrefs.SetInt("solutionsLeft", PlayerPrefs.GetInt("solutionsLeft")+GlobalData.numInAppsSolutionsPackageMedium);
		}else if(productID == "tt_iap_solution_45"){
			PlayerPrefs.SetInt("solutionsLeft", PlayerPrefs.GetInt("solutionsLeft")+GlobalData.numInAppsSolutionsPackageLarge);
		}else if(productID == "tt_iap_solution_unlimited"){
			PlayerPrefs.SetInt("solutionsLeft", 9999);
			PlayerPrefs.SetInt("solutionsUnlimited", 1);
		}else if(productID == "tt_iap_slowmotion_20"){
			PlayerPrefs.SetInt("slowMotionsLeft", PlayerPrefs.GetInt("slowMotionsLeft")+GlobalData.numInAppsSlowMotionsPackageMedium);
		}else if(productID == "tt_iap_slowmotion_45"){
			PlayerPrefs.SetInt("slowMotionsLeft", PlayerPrefs.GetInt("slowMotionsLeft")+GlobalData.numInAppsSlowMotionsPackageLarge);
		}else if(productID == "tt_iap_slowmotion_unlimited"){
			PlayerPrefs.SetInt("slowMotionsLeft", 9999);
			PlayerPrefs.SetInt("slowMotionsUnlimited", 1);
		}else if(productID == "tt_iap_skip_level_20"){
			PlayerPrefs.SetInt("skipsLeft", PlayerPrefs.GetInt("skipsLeft")+GlobalData.numInAppsSkipsPackageMedium);
		}else if(productID == "tt_iap_skip_level_45"){
			PlayerPrefs.SetInt("skipsLeft", PlayerPrefs.GetInt("skipsLeft")+GlobalData.numInAppsSkipsPackageLarge);
		}else if(productID == "tt_iap_skip_level_unlimited"){
			PlayerPrefs.SetInt("skipsLeft", 9999);
			PlayerPrefs.SetInt("skipsUnlimited", 1);
		}else if(productID == "tt_iap_uk_level_pack_i"){
			PlayerPrefs.SetInt("solutionsLeft", PlayerPrefs.GetInt("solutionsLeft")+GlobalData.numInAppsSolutionsPackage);
			PlayerPrefs.SetInt("slowMotionsLeft", PlayerPrefs.GetInt("slowMotionsLeft")+GlobalData.numInAppsSlowMotionsPackage);
			PlayerPrefs.SetInt("skipsLeft", PlayerPrefs.GetInt("skipsLeft")+GlobalData.numInAppsSkipsPackage);
			PlayerPrefs.SetInt("World_1_Unlocked", 1);
		}else if(productID == "tt_iap_aussie_level_pack_i"){
			PlayerPrefs.SetInt("solutionsLeft", PlayerPrefs.GetInt("solutionsLeft")+GlobalData.numInAppsSolutionsPackage);
			PlayerPrefs.SetInt("slowMotionsLeft", PlayerPrefs.GetInt("slowMotionsLeft")+GlobalData.numInAppsSlowMotionsPackage);
			PlayerPrefs.SetInt("skipsLeft", PlayerPrefs.GetInt("skipsLeft")+GlobalData.numInAppsSkipsPackage);
			PlayerPrefs.SetInt("World_2_Unlocked", 1);
		}else if(productID == "tt_iap_germany_level_pack_i"){
			PlayerPrefs.SetInt("solutionsLeft", PlayerPrefs.GetInt("solutionsLeft")+GlobalData.numInAppsSolutionsPackage);
			PlayerPrefs.SetInt("slowMotionsLeft", PlayerPrefs.GetInt("slowMotionsLeft")+GlobalData.numInAppsSlowMotionsPackage);
			PlayerPrefs.SetInt("skipsLeft", PlayerPrefs.GetInt("skipsLeft")+GlobalData.numInAppsSkipsPackage);
			PlayerPrefs.SetInt("World_3_Unlocked", 1);
		}else if(productID == "tt_iap_3_countries_level_pack_i"){
			PlayerPrefs.SetInt("solutionsLeft", PlayerPrefs.GetInt("solutionsLeft")+GlobalData.numInAppsSolutionsPackage);
			PlayerPrefs.SetInt("slowMotionsLeft", PlayerPrefs.GetInt("slowMotionsLeft")+GlobalData.numInAppsSlowMotionsPackage);
			PlayerPrefs.SetInt("skipsLeft", PlayerPrefs.GetInt("skipsLeft")+GlobalData.numInAppsSkipsPackage);
			PlayerPrefs.SetInt("World_1_Unlocked", 1);
			PlayerPrefs.SetInt("World_2_Unlocked", 1);
			PlayerPrefs.SetInt("World_3_Unlocked", 1);
		}else if(productID == "tt_iap_value_pack"){
			// solo suma 
			PlayerPrefs.SetInt("solutionsLeft", PlayerPrefs.GetInt("solutionsLeft")+GlobalData.numInAppsSolutionsPackage);
			PlayerPrefs.SetInt("slowMotionsLeft", PlayerPrefs.GetInt("slowMotionsLeft")+GlobalData.numInAppsSlowMotionsPackage);
			PlayerPrefs.SetInt("skipsLeft", PlayerPrefs.GetInt("skipsLeft")+GlobalData.numInAppsSkipsPackage);
			
		}else if(productID == "tt_iap_extra_value_pack"){
			// sumar mitjans
			PlayerPrefs.SetInt("solutionsLeft", PlayerPrefs.GetInt("solutionsLeft")+GlobalData.numInAppsSolutionsPackageMedium);
			PlayerPrefs.SetInt("slowMotionsLeft", PlayerPrefs.GetInt("slowMotionsLeft")+GlobalData.numInAppsSlowMotionsPackageMedium);
			PlayerPrefs.SetInt("skipsLeft", PlayerPrefs.GetInt("skipsLeft")+GlobalData.numInAppsSkipsPackageMedium);
		}else if(productID == "tt_iap_super_value_pack"){
			// sumar grans
			PlayerPrefs.SetInt("solutionsLeft", PlayerPrefs.GetInt("solutionsLeft")+GlobalData.numInAppsSolutionsPackageLarge);
			PlayerPrefs.SetInt("slowMotionsLeft", PlayerPrefs.GetInt("slowMotionsLeft")+GlobalData.numInAppsSlowMotionsPackageLarge);
			PlayerPrefs.SetInt("skipsLeft", PlayerPrefs.GetInt("skipsLeft")+GlobalData.numInAppsSkipsPackageLarge);
		}else if(productID == "tt_iap_ultimate_value_pack_i"){
			PlayerPrefs.SetInt("World_1_Unlocked", 1);
			PlayerPrefs.SetInt("World_2_Unlocked", 1);
			PlayerPrefs.SetInt("World_3_Unlocked", 1);
			PlayerPrefs.SetInt("solutionsUnlimited", 1);
			PlayerPrefs.SetInt("slowMotionsUnlimited", 1);
			PlayerPrefs.SetInt("skipsUnlimited", 1);
			
			PlayerPrefs.SetInt("Everything_Unlocked", 1);
			
			PlayerPrefs.SetInt("solutionsLeft", 99999);
			PlayerPrefs.SetInt("slowMotionsLeft", 99999);
			PlayerPrefs.SetInt("skipsLeft", 99999);
		}
		
		// Lets the shop choose its default tab again, so a tab that has just been maxed out is no
		// longer preselected.
		setCurrentShopCategory = false;
	}
}

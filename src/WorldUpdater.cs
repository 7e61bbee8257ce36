/*
 * Runs one puzzle level. Start resets the per-level counters, each GUI pass checks whether the
 * trains finished, derailed or missed their money and passenger targets, and one static state
 * value picks which screen is drawn: start, in play, pause, finish or solution replay. Static
 * fields keep the state, load flags and tutorial text across Application.LoadLevel reloads of the
 * same scene, so a button sets state, reloads, and the new Start reads it back. Solutions, speed
 * controls and skips are spent from PlayerPrefs counters or bought through a purchase alert;
 * Update turns the alert's answer into inApp.purchase calls, and CheckInApps credits purchases
 * once they are consumed. Scene changes wait in load flags until any advert plugin menu closes,
 * and the analytics timed events that Start opens are closed on a win, a failure or on leaving.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;
[System.Serializable]
public class WorldUpdater : MonoBehaviour {

	//Variables para la configuracion del nivel
	
	public int minClicks;
	/// <summary>
	/// Start copies this into num_tnt_restantes. A positive value also sets has_tnt, which turns on
	/// the bomb counter in the HUD.
	/// </summary>
	public int numTNT;
	/// <summary>
	/// checkFinal needs gold_earned to reach at least this value for a win. At zero the money test
	/// always passes and showHUD leaves out the money counter.
	/// </summary>
	public int targetMoney;
	/// <summary>
	/// Static tap counter that Start zeroes. Both star formulas compare it with minClicks, and it
	/// goes into the fail analytics parameters.
	/// </summary>
	[System.NonSerialized]
	[HideInInspector]
	public static int num_clicks;
	/// <summary>
	/// Bombs left, shown by showHUD next to the bomb icon. Start sets it from numTNT.
	/// </summary>
	[System.NonSerialized]
	[HideInInspector]
	public static int num_tnt_restantes;
	[System.NonSerialized]
	public static float time_last_bomb;
	/// <summary>
	/// checkFinal compares it with targetMoney, and the HUD shows it as gold_earned/targetMoney.
	/// Start zeroes it.
	/// </summary>
	[System.NonSerialized]
	[HideInInspector]
	public static float gold_earned;
	/// <summary>
	/// Four per-type targets, indexed the same way as passengers_earned and tex_passengers. A zero
	/// entry means that passenger type is neither required by checkFinal nor shown in the HUD.
	/// </summary>
	public int[] targetPassengers = new int[4];
	/// <summary>
	/// Start zeroes the four entries one by one. The array is static, so one copy is shared by
	/// every instance and outlives scene reloads.
	/// </summary>
	[System.NonSerialized]
	[HideInInspector]
	public static int[] passengers_earned = new int[4];
	
	/// <summary>
	/// Reused by drawRectTutorial, which rewrites all four fields on every call instead of building
	/// a new rect.
	/// </summary>
	private Rect tutorial_img_rect;
	
	//Estado del sistema en el que más o menos estás
	/*
		0 = estado inicial
		1 = en partida
		2 = pausado
		3 = soluciones
	*/				
	// 4 = loading
	private bool has_tnt;
	/// <summary>
	/// Set when the solution purchase alert opens. Update waits for alerta_result before it buys,
	/// and the alert's no button clears it; is_buying_slow_motion and is_buying_skip below follow
	/// the same pattern for their items.
	/// </summary>
	private bool is_buying_solution;
	private bool is_buying_slow_motion;
	private bool is_buying_skip;
	/// <summary>
	/// Set in showAlertaWindow: true for the unlimited button, false for the pack button. Update
	/// reads it to choose which product id it passes to inApp.purchase.
	/// </summary>
	private bool unlimited_purchase;
	private float moveSpeed = 3;//variable para mover la cámara

	
	[HideInInspector]
	public bool finish;
	[HideInInspector]
	public int finish_result;
	/// <summary>
	/// Static latch set once checkFinal reports an outcome. After that OnGUI stops re-checking and
	/// draws the finish menu in every pass. Start clears it for each new attempt.
	/// </summary>
	[System.NonSerialized]
	public static bool finished;
	/// <summary>
	/// Last result of checkFinal: 0 while running, 1 on failure, 2 on a win. drawMenuFinish uses it
	/// to choose between the win menu and the fail menu.
	/// </summary>
	[System.NonSerialized]
	public static int end;
	
	/// <summary>
	/// Every object tagged Player, collected once in Start. checkFinal reads the TrainMovement of
	/// each entry, so the outcome depends only on objects that existed when Start ran.
	/// </summary>
	private GameObject[] respawns;
	private GameObject txt;
	private GUIStyle textstyle;
	private GUIStyle butstyle;
	public GUIStyle tutstyle;
	
	// Rects
	private Rect rect_title;
	private Rect rect_tut;
	private Rect rect_tutplay;
	private Rect rect_button_levels;
	private Rect rect_button_restart;
	private Rect rect_button_play;
	private Rect rect_button_next;
	private Rect rect_button_pause;
	private Rect rect_button_lupa;
	
	// Images
	private Texture tex_levels;
	private Texture tex_restart;
	private Texture tex_next;
	private Texture tex_play;
	private Texture tex_pause;
	private Texture tex_star;
	private Texture tex_star_empty;
	private Texture tex_bomb;
	private Texture tex_gold;
	private Texture tex_barrel;
	private Texture tex_bg;
	
	private Texture tex_ready;
	private Texture tex_ready3;
	private Rect rect_bg;
	private Rect rect_bg2;
	private Rect rect_bg3;
	private Rect rect_play2;
	private Rect rect_play3;
	private Rect rect_Slow; 
	private Rect rect_Slow_Level; 
	private Rect rect_button_skip; 
	
	private Texture[] tex_passengers;
	private Texture tex_purchase;
	private Texture tex_solution;
	private Texture tex_slow_motion;
	private Texture tex_playbg;
	private Texture tex_pausebg;
	private Texture tex_selector_min;
	private Texture tex_selector_plus;
	
	//Variables para controlar los estados del ready set go
	[System.NonSerialized]
	public static float start_time;
	/// <summary>
	/// Base time for the 2-second blink cycle of the tap-to-start label in drawInitialState.
	/// start_time, set in Start and again on the start tap, delays the in-play pause button by half
	/// a second.
	/// </summary>
	[System.NonSerialized]
	public static float start_time_tap;
	/// <summary>
	/// Seconds into the current blink cycle, recomputed on every drawInitialState pass.
	/// </summary>
	private float time_tap;
	/// <summary>
	/// The finish menu is drawn on every GUI pass, so this makes the star save, the TapjoyPlugin
	/// award and the win or fail analytics run only once per attempt.
	/// </summary>
	private bool finish_done;
	/// <summary>
	/// Base time for the 13-second show, fade and restart cycle of the start-screen solution offer.
	/// </summary>
	[System.NonSerialized]
	public static float start_time_solution;
	private float time_solution;
	/// <summary>
	/// Base time for the 12-second cycle of the start-screen speed-control offer.
	/// </summary>
	[System.NonSerialized]
	public static float start_time_slowmotion;
	private float time_slowmotion;
	/// <summary>
	/// Static, so it survives Application.LoadLevel of this scene. Restart paths set it to 0 and
	/// solution buttons set it to 3 just before they reload, and Start reads it to choose between a
	/// fresh attempt and a replay. OnGUI sets it to 4 while an alert or a load is pending.
	/// </summary>
	[System.NonSerialized]
	public static int state;
	
	//Variables para los sonidos
	private AudioClip click_clip;
	private AudioClip ding_clip;
	private AudioClip yahoo_clip;
	private AudioClip try_again_clip;
	/// <summary>
	/// Makes the win or try-again clip play only once. As an instance field it starts false after
	/// every reload.
	/// </summary>
	private bool is_yahoo;
	
	private GUIStyle buttonstyle;
	
	/// <summary>
	/// Real time of the win, set together with the win clip. The star animation in drawMenuFinish
	/// counts from it.
	/// </summary>
	private float time_finish;
	
	/// <summary>
	/// Makes mobileIntegration.hideAd run once per screen. Paths that leave a screen set it back to
	/// false, so the next screen hides the banner again.
	/// </summary>
	private bool bannerHidden;
	
	// Variables para FPS
	private int frames;
	/// <summary>
	/// frames counts Update calls since lastInterval. Once updateInterval seconds of real time have
	/// passed, the count is copied here and restarts, so fps holds the frame count of the last full
	/// interval.
	/// </summary>
	private int fps;
	private float updateInterval = 1.0f;
	private double lastInterval;
	
	/// <summary>
	/// Taken from the Main Camera in Start. The replay skip paths stop its playback with
	/// SetIsPlayingsolution(false), and Start calls PlaySolution on it when state is 3.
	/// </summary>
	SolutionRecorder solutionRecorder;
	
	private Rect rect_button_buy_solutions;
	private Rect rect_button_buy_slow_motions;
	private Rect rect_button_full_version;
	private Rect rect_button_current_world;
	
	private Rect rect_button_buy_solutions_start;
	private Rect rect_button_buy_slow_motions_start;
	
	// Alerta
	[System.NonSerialized]
	public static bool alerta_visible = false; // Alerta visible
	/// <summary>
	/// Text of the current alert. The static alerta_visible flag stops OnGUI from drawing the level
	/// screens while it is true and lets showAlerta draw the alert on top.
	/// </summary>
	private string alerta_text;
	private bool alerta_buttons; // Si es una alerta de comprar soluciones o slow motions
	private bool alerta_result; // Duelve true o false dependiendo de los botones a los que des
	private bool alerta_waiting = false; // si se está esperando para mostrar la respuesta
	private bool waiting_result = false;
	
	private Texture tex_no;
	private Rect rect_next;
	private Rect rect_5_purchase; 
	private Rect rect_unlimited_purchase;
	private Rect rect_no;
	
	/// <summary>
	/// Labels for the pack and unlimited buttons. showAlertaWindow rebuilds them on every pass from
	/// whichever item is being bought.
	/// </summary>
	private string literal_5 = string.Empty;
	private string literal_unlimited = string.Empty;
	
	/// <summary>
	/// Assigned a tenth of the screen width in Start and used as both sides of the alert's next and
	/// no buttons.
	/// </summary>
	private float bw; // ButtonWidth
	[System.NonSerialized]
	private static float bm = 0; // ButtonMargin
	private float bh; // ButtonHeight
	private float bm2; // ButtonWidth
	/// <summary>
	/// Speed percent. After Start it stays between -40 and 40 in steps of 10, and OnGUI maps it to
	/// a Time.timeScale between 0.6 and 1.4. Start replaces the -35 initial value with the stored
	/// level value or with 0.
	/// </summary>
	private float currentSpeedSelectorValue = -35;
	/// <summary>
	/// Only compared with currentSpeedSelectorValue in OnGUI. The time scale is recomputed on every
	/// in-play pass in which the two differ.
	/// </summary>
	private float previousSpeedSelectorValue = -36;
	private GUIStyle sliderGUIStyle;
	private GUIStyle sliderButtonGUIStyle;
	private Rect rectSliderSpeed;
	 public GUISkin customSkin;
	
	//Interfaz para gestionar playerprefs
	private PlayerPrefsManager playerPrefsManager;
	
	//flurry
	private FlurryManager flurryManager;
	/// <summary>
	/// Screen code set by the button helpers: 1 on a win, 2 in pause, 3 on a failure. getWhere
	/// turns it into the analytics tag.
	/// </summary>
	private int where = 0;
	
	//Scene
	[System.NonSerialized]
	public static AsyncOperation async  = null;
	/// <summary>
	/// async is non-null once a scene load has started; OnGUI then shows only the loading label and
	/// Update does nothing. load_async asks for a load of intro_level, which OnGUI serves once any
	/// advert menu has closed.
	/// </summary>
	[System.NonSerialized]
	private static bool load_async = false;
	/// <summary>
	/// Request to move on through GoToNextLevel. OnGUI serves it the same way as load_async and
	/// clears it once it has run.
	/// </summary>
	[System.NonSerialized]
	private static bool load_next = false;
	/// <summary>
	/// Set together with load_next by a skip. It keeps the level UI hidden and the loading label up
	/// until the scene changes.
	/// </summary>
	[System.NonSerialized]
	public static bool skipLevel = false;
	/// <summary>
	/// Set together with load_next by the win menu's next button. It has the same effect on OnGUI
	/// and drawLoading as skipLevel.
	/// </summary>
	[System.NonSerialized]
	public static bool nextLevel = false;
	
	//Prime31 Appoxee
	[System.NonSerialized]
	public static GameObject appoxee;
	private AppoxeeInbox appoxeeInboxScript;
	
	//Advert Plugin
    [System.NonSerialized]
	public static GameObject advertPlugin;
	private AdvertPlugin advertPluginScript;
	/// <summary>
	/// Guards the start-screen ShowAdvert call so it fires once per show_advert_plugin request.
	/// Leaving buttons clear it.
	/// </summary>
	[System.NonSerialized]
	public static bool advert_was_showed = false;
	/// <summary>
	/// Set by buttons that leave the current screen. While it is true and the plugin exists, OnGUI
	/// holds the load requests until the plugin's advert menu closes. Start clears it.
	/// </summary>
	[System.NonSerialized]
	private static bool show_advert_plugin = false;
	/// <summary>
	/// Cleared in Start, on pause and on resume, so each pause screen or finish screen shows at
	/// most one banner ad.
	/// </summary>
	[System.NonSerialized]
	public static bool paused_onetime = false; //Controla si se ha intentando llamar a un anuncio durante la pausa.
	
	//Tutorial help
	[System.NonSerialized]
	private static bool get_info_tutorial_help = false;
	/// <summary>
	/// Locale key of the start-screen help text. drawInitialState sets it to TUTORIAL_HELP or
	/// TUTORIAL_HELP_2 before it is used.
	/// </summary>
	public string alert_text_tutorialh = "TUTORIAL_HELP";
	/// <summary>
	/// Makes the help text get created only once per level load, even though drawInitialState runs
	/// on every pass.
	/// </summary>
	private bool started_tutorialh = false;
	/// <summary>
	/// Starts true, so the first pause pass or in-play pass hides any tutorial text still up.
	/// drawInitialState sets it again after it posts help.
	/// </summary>
	private bool destroy_tutorialh = true;
	/// <summary>
	/// Tries count for this level as read by showTutorialHelp. It is cached until
	/// get_info_tutorial_help is cleared in Start.
	/// </summary>
	[System.NonSerialized]
	private static int tries_help = 1;
	/// <summary>
	/// True while the start-screen help text is up. It is cleared together with destroy_tutorialh
	/// when that text is hidden.
	/// </summary>
	[System.NonSerialized]
	public static bool tutorial_help = false;
	/// <summary>
	/// Static toggle that flips on each showing of the help text, so the two help keys alternate
	/// across reloads.
	/// </summary>
	[System.NonSerialized]
	private static bool aux_alternate_text_tutorialh = false;

	//Times per min Apps
	[System.NonSerialized]
	[HideInInspector]
	public static float timeToCheckinApps = 3;
	[System.NonSerialized]
	[HideInInspector]
	public static float timeLeftToCheckInApps = 3;
	
	//Variables
	private int speed_taps = 0;
	/// <summary>
	/// Applied to GUI.depth at the top of every OnGUI pass.
	/// </summary>
	[System.NonSerialized]
	public static int guiDepth = 0;
	/// <summary>
	/// flurryLevelCompletedCalled and flurryLevelFailedCalled record whether the two timed events
	/// opened in Start have ended. Each event is therefore ended exactly once, either by the
	/// outcome or by EndFlurryTimedEvents.
	/// </summary>
	private bool flurryLevelCompletedCalled = false;
	private bool flurryLevelFailedCalled = false;
	/// <summary>
	/// True once a speed control has been spent on the start screen during this load. It keeps the
	/// selector on screen instead of the timed offer. Start clears it.
	/// </summary>
	[System.NonSerialized]
	private static bool speedControlUnlockedInToStart = false;
	/// <summary>
	/// TapjoyPlugin points granted for this win. The finish menu shows them under the stars when
	/// the value is nonzero. Start resets it to 0.
	/// </summary>
	[System.NonSerialized]
	private static int award = 0;
	/// <summary>
	/// Locale key that explains a failure, shown on the fail menu. An empty string means no reason
	/// is shown.
	/// </summary>
	[System.NonSerialized]
	private static string error_cause = string.Empty;
	/// <summary>
	/// Public static state for the tutorial panel. createTutorialText fills these fields and
	/// showTutorialText draws them, so no instance is needed to post text.
	/// </summary>
	[System.NonSerialized]
	public static string tutorial_text;
	[System.NonSerialized]
	public static Rect tutorial_rect;
	[System.NonSerialized]
	public static Texture tutorial_tex;
	/// <summary>
	/// Real time at which the current text was posted. showTutorialText may hide the text once five
	/// seconds have passed since then.
	/// </summary>
	[System.NonSerialized]
	public static float tutorial_time;
	[System.NonSerialized]
	public static bool tutorial_on;
	[System.NonSerialized]
	public static Texture tutorial_img;
	[System.NonSerialized]
	public static Rect tutorial_img_rect2;

    /// <summary>
    /// Zeroes the speed tap counter before Start runs; Start zeroes it again.
    /// </summary>
    public void Awake() {
		speed_taps = 0;		
	}
	
	// Use this for initialization
	public void Start () {
		// These statics survive the Application.LoadLevel calls that restart the level, so Start
		// resets them here; without this, each attempt would inherit the previous attempt's finish
		// latch, ad flag, error text and award.
		tutorial_on = false;
		finished = false;
		paused_onetime = false;
		// A replay request (state 3) made before the reload is kept. Any other value starts a
		// fresh attempt on the start screen.
		if (state != 3)
			state = 0;
		error_cause = string.Empty;
		award = 0;
		Application.targetFrameRate = 60;
		
		bannerHidden = false;
		
		//Cambio el fieldOfView para que se ajuste al aspect ratio del dispositivo
		float factor = (float)Screen.width/Screen.height; // 1 a ...
		// Fits the field of view to the aspect ratio, because Mathf.Lerp clamps its t to 0..1. At
		// 16:9 (factor 1.7777) t is 0 and the FOV is 14. At 4:3 (factor 1.3333) t is -2.25 ×
		// -0.4444 = 1.0 and the FOV is 18. Anything wider than 16:9 gives a negative t, which
		// clamps to 14.
		float factor2 = ((-2.25f)*(factor - 1.7777f));
		camera.fieldOfView = Mathf.Lerp(14,18,factor2);
		
		//Advert Plugin variables
		advert_was_showed = false;
		tex_bg = (Texture) Resources.Load("Textures/pause_bg");
		// The pause backdrop spans 90% of the width with a 5% margin on each side, keeps the
		// texture's aspect ratio and is centred vertically. On a screen 1280 px wide, for example,
		// the box starts at x = 64 and is 1152 px wide.
		float margin = 0.05f;
		float w = Screen.width*(1-2*margin);
		float h = w*tex_bg.height/tex_bg.width;    
		rect_bg = new Rect(Screen.width*margin, (Screen.height-h)/2, w, h);
		
		num_clicks = 0;
		num_tnt_restantes = numTNT;
		gold_earned = 0;
		passengers_earned[0] = 0;
		passengers_earned[1] = 0;
		passengers_earned[2] = 0;
		passengers_earned[3] = 0;
		
		//Precargamos los sonidos
		click_clip = (AudioClip)Resources.Load("Audio/click", typeof(AudioClip));
		ding_clip = (AudioClip)Resources.Load("Audio/Rails/Start", typeof(AudioClip));
		yahoo_clip = (AudioClip)Resources.Load("Audio/WinLoose/Level complete con yahoo", typeof(AudioClip));
		// The parity of the scene index picks the clip: even indices load Try again1 and odd
		// indices load Try again2.
		try_again_clip = (AudioClip)Resources.Load("Audio/WinLoose/Try again"+(Application.loadedLevel%2+1), typeof(AudioClip));
		
		//Si la música está desactivada en los playerPrefs, desactivar el volumen
		int game_audio = PlayerPrefs.GetInt("GameAudio", 1);
		// GameAudio defaults to 1, so sound stays on unless 0 has been stored.
		if (game_audio == 0)
		{
			AudioListener.volume = 0;
			AudioListener.pause = true;
		}
		else
		{
			AudioListener.volume = 1;
			AudioListener.pause = false;
		}
		
		// Skipped during a replay, which keeps the time scale that the solution button set.
		// Otherwise the clocks for the start-screen animations start now, and the world stays
		// frozen until the player taps.
		if (state != 3)
		{
			//Variables para controlar la animación de READY SET GO
			start_time = Time.realtimeSinceStartup;
			start_time_tap = Time.realtimeSinceStartup;
			start_time_solution = Time.realtimeSinceStartup;
			start_time_slowmotion = Time.realtimeSinceStartup;
		
			Time.timeScale = 0;
		}
		
		//Botones de la pantalla de pausa
		rect_title = new Rect(Screen.width*0.1f, Screen.height*0.2f, Screen.width*0.8f, Screen.height*0.4f);
		rect_button_levels = new Rect(Screen.width*0.2f, Screen.height*0.68f, Screen.width*0.1f, Screen.width*0.1f);
		rect_button_restart = new Rect(Screen.width*0.36f, Screen.height*0.68f, Screen.width*0.1f, Screen.width*0.1f);
		rect_button_play = new Rect(Screen.width*0.52f, Screen.height*0.68f, Screen.width*0.1f, Screen.width*0.1f);
		rect_button_next = new Rect(Screen.width*0.68f, Screen.height*0.68f, Screen.width*0.1f, Screen.width*0.1f);
		// The pause button uses a margin based on the height for both x and y, and its side is 7%
		// of the width.
		rect_button_pause = new Rect(Screen.height*0.02f, Screen.height*0.02f, Screen.width*0.07f, 
			Screen.width*0.07f);
		rect_button_lupa = new Rect(Screen.width*0.65f, Screen.height*0.6f, Screen.width*0.1f, Screen.width*0.1f);
		
		rect_tutplay = new Rect(Screen.width*0.45f, Screen.height*0.7f, Screen.width*0.1f, Screen.width*0.1f);
		rect_tut = new Rect(Screen.width*0.1f, Screen.height*0.1f, Screen.width*0.8f, Screen.height*0.8f);
		
		rect_Slow = new Rect(Screen.width*0.65f, Screen.height*0.46f, Screen.width*0.1f, Screen.width*0.1f);
		rect_Slow_Level = new Rect(Screen.width*0.86f, Screen.height*0.06f,  Screen.width*0.085f, Screen.width*0.085f);
		
		tex_levels = (Texture) Resources.Load("Buttons/backlevels");
		tex_restart = (Texture) Resources.Load("Buttons/reload");
		tex_next = (Texture) Resources.Load("Buttons/next");
		tex_play = (Texture) Resources.Load("Buttons/play");
		tex_pause = (Texture) Resources.Load("Buttons/pause");
		tex_star = (Texture) Resources.Load("Buttons/star");
		tex_star_empty = (Texture) Resources.Load("Buttons/star_empty");
		tex_bomb = (Texture) Resources.Load("Buttons/bomb");
		tex_gold = (Texture) Resources.Load("Buttons/gold");
		tex_barrel = (Texture) Resources.Load("Buttons/barrel");
		tex_ready = (Texture) Resources.Load("Textures/ready_bg");
		tex_ready3 = (Texture) Resources.Load("Textures/ready_bg3");
		tex_selector_min = (Texture) Resources.Load("Buttons/selector_min");
		tex_selector_plus = (Texture) Resources.Load("Buttons/selector_plus");
		
		tex_solution = (Texture) Resources.Load("Buttons/solution");
		tex_slow_motion = (Texture) Resources.Load("Buttons/slow_motion");
		tex_playbg = (Texture) Resources.Load("Buttons/playbg");
		
		tex_passengers = new Texture[4];
		tex_passengers[0] = (Texture) Resources.Load("Textures/passenger0");
		tex_passengers[1] = (Texture) Resources.Load("Textures/passenger1");
		tex_passengers[2] = (Texture) Resources.Load("Textures/passenger2");
		tex_passengers[3] = (Texture) Resources.Load("Textures/passenger3");
		
		tex_purchase = (Texture) Resources.Load("Buttons/unlock_era");
		
		
		// READY backdrop, half the screen wide, with the texture's aspect ratio. rect_play3 covers
		// the whole screen and serves as the tap-to-start button.
		rect_bg2 = new Rect(0, 0, Screen.width*0.5f, Screen.width*0.5f*tex_ready.height/tex_ready.width); // Para el READY SET GO
		rect_play2 = new Rect(rect_bg2.width-Screen.width*0.13f, Screen.height*0.017f, Screen.width*0.1f, Screen.width*0.1f);
		rect_play3 = new Rect(0, 0, Screen.width, Screen.height);
		//SOLO PARA EL BOTON
		float buttonWidth = Screen.width*0.3f;
		// Button height follows the aspect ratio of the play background texture at 30% of the
		// screen width. Most of the rows below use 40% of that height.
		float buttonHeight = buttonWidth*tex_playbg.height/tex_playbg.width;
		bm = Screen.height*0.05f; 
		rect_button_skip = new Rect(Screen.width*0.01f, Screen.width*0.01f, 
			buttonWidth, buttonHeight*0.4f);
		rect_button_current_world = new Rect(Screen.width*0.215f - buttonWidth*0.8f/2, Screen.height*0.06f,
			buttonWidth*0.8f, buttonHeight);
		// The solution button ends bm above 48% of the height, and the speed button starts at 48%,
		// so the two stack with a gap of bm.
		rect_button_buy_solutions = new Rect(Screen.width*0.55f, Screen.height*0.48f - (buttonHeight*0.4f+bm), 
			buttonWidth, buttonHeight*0.4f);
		rect_button_buy_slow_motions = new Rect(Screen.width*0.55f, Screen.height*0.48f,
			buttonWidth, buttonHeight*0.4f);
		rect_button_full_version = new Rect(Screen.width*0.16f, Screen.height*0.36f,
			buttonWidth, buttonHeight*0.9f);
			
		rect_button_buy_solutions_start = new Rect(0, Screen.width*0.075f, 
			buttonWidth, buttonHeight*0.4f);
		rect_button_buy_slow_motions_start = new Rect(Screen.width-buttonWidth, Screen.width*0.055f, 
			buttonWidth, buttonHeight*0.4f);
			
		rectSliderSpeed = new Rect(Screen.width* 0.57f, Screen.height*0.55f, 
			buttonWidth* 0.8f, buttonHeight*0.4f);
			
		// The HUD backdrop is right-aligned and 52% of the width wide. Its height comes from the
		// texture's aspect ratio at 50% width, and it is raised by half that height, so only its
		// lower half is on screen.
		float height = Screen.width*0.5f*tex_ready3.height/tex_ready3.width;
		rect_bg3 = new Rect(Screen.width - Screen.width*0.52f, -height*0.5f, 
			Screen.width*0.52f, height);
		
		// Collected once here, so checkFinal only ever sees the trains that exist at this point.
		respawns = GameObject.FindGameObjectsWithTag("Player");
		txt = GameObject.Find("wintext");
		if(txt!=null) txt.active = false;
		
		textstyle = new GUIStyle();
		textstyle.font = (Font) Resources.Load("Fonts/GLAWB");
		textstyle.normal.textColor = Color.white;
		textstyle.alignment = TextAnchor.MiddleCenter;
		
		butstyle = new GUIStyle();
		
		buttonstyle = new GUIStyle();
		buttonstyle.normal.textColor = Color.white;
		buttonstyle.alignment = TextAnchor.MiddleCenter;
		
		// Drives the bomb counter in showHUD; levels with no TNT show no bomb counter.
		if(numTNT > 0)
            has_tnt = true;
        else
            has_tnt = false;

        mobileIntegration.trackPageView(Application.loadedLevelName);
		
		// The recorder on the Main Camera is used both to start a replay and to stop its playback
		// when the replay is skipped.
		solutionRecorder = (SolutionRecorder)GameObject.Find("Main Camera").GetComponent(typeof(SolutionRecorder));
		
		//Cargamos la configuración de unlocks en el playerPrefs
		playerPrefsManager = (PlayerPrefsManager) FindObjectOfType (typeof(PlayerPrefsManager));
		
		// Restores the saved speed percent only for levels where a speed control was bought.
		// Otherwise the level runs at 0, which OnGUI maps to a time scale of 1.0.
		if (playerPrefsManager.GetIsSpeedSelectorBought(MainMenu.currentWorld, MainMenu.currentLevel) != 0)
			currentSpeedSelectorValue = playerPrefsManager.GetCurrentSpeedLevel(MainMenu.currentWorld, MainMenu.currentLevel);
		else 
			currentSpeedSelectorValue = 0;
		
		//Si se pulsa el botón de revisar solución en el final del nivel, muestra la solución
		if(state == 3)
			solutionRecorder.PlaySolution();
		
		// Every analytics call below goes through this component.
		flurryManager = (FlurryManager) GetComponent(typeof(FlurryManager));
		
		/**               ALERT                 **/
		bw = Screen.width*0.1f;
		// bw is the side of the alert's next and no buttons; bm gets the same value it was given
		// above.
		bm = Screen.height*0.05f;
		rect_next = new Rect(Screen.width/2 - bw/2, Screen.height*0.6f , bw , bw);
		rect_no = new Rect(Screen.width*0.81f, Screen.height*0.08f, bw, bw);
		
		// The pack and unlimited purchase buttons are 40% of the width wide and use the texture's
		// aspect ratio. They are stacked so that the first ends, and the second starts, at 68% of
		// the height.
		float buttonWidth5 = Screen.width*0.4f;
		float buttonHeight5 = buttonWidth5*tex_purchase.height/tex_purchase.width;
		rect_5_purchase = new Rect(Screen.width*0.5f - buttonWidth5/2, Screen.height*0.68f - buttonHeight5 , buttonWidth5, buttonHeight5);
		rect_unlimited_purchase = new Rect(Screen.width*0.5f - buttonWidth5/2, Screen.height*0.68f, buttonWidth5, buttonHeight5);
		
		tex_no = (Texture) Resources.Load("Buttons/no");
		
		tex_pausebg = (Texture) Resources.Load("Textures/pause_bg");
		/**=============================**/
		/** 			Scene 		  **/
		async = null;
		// Clears the load requests left over from the scene that was just replaced. These statics
		// survive the reload, and a leftover flag would send this attempt straight into loading.
		skipLevel = false;
		nextLevel = false;
		load_async = false;
		load_next = false;
		show_advert_plugin = false;
		
		//Advert Plugin
	    advertPlugin = GameObject.FindWithTag("advertPlugin");
		// The advert plugin is optional. Every later use of advertPluginScript in this class is
		// guarded by a check that it exists.
		if(advertPlugin)
		advertPluginScript = (AdvertPlugin)advertPlugin.GetComponent("AdvertPlugin");
		
		//Tutorial help
		get_info_tutorial_help = false;
		tutorial_help = false;
		
		if (flurryManager){
			this.print("flurry is true");
		}
		else {
			this.print("flurry is false");
		}
		
		// Opens both timed events for this attempt. drawMenuFinish ends the one that matches the
		// outcome, and EndFlurryTimedEvents ends whichever is still open when the level is left.
		string flurryEvent1 = "Level-Complete-Timed2";
		string flurryParams1 = "Params#"+LocaleManager.getLiteral("NAME_WORLD_" + (MainMenu.currentWorld+1)) +"-Level_"+MainMenu.currentLevel;
		flurryManager.LogFlurryTimedEventWithParams(flurryEvent1,flurryParams1);

		string flurryEvent2 = "Level-Fail";
		string flurryParams2 = "Params#"+LocaleManager.getLiteral("NAME_WORLD_" + (MainMenu.currentWorld+1)) +"-Level_"+MainMenu.currentLevel;
		flurryManager.LogFlurryTimedEventWithParams(flurryEvent2,flurryParams2);
		
		// Per-attempt counters and end-once flags, reset because the instance fields may hold
		// values from Awake or the inspector.
		speed_taps = 0;
		speedControlUnlockedInToStart = false;
		flurryLevelCompletedCalled = false;
		flurryLevelFailedCalled = false;
	}//fin start
	
	/// <summary>
	/// Ends any timed events still open when this object is destroyed, for example on a reload.
	/// flurryManager is fetched again if it was never set.
	/// </summary>
	void OnDestroy(){
		if(flurryManager == null)
			flurryManager = (FlurryManager)GetComponent(typeof(FlurryManager));
		EndFlurryTimedEvents();
	}
	
	/// <summary>
	/// Seeds each in-app key with its default only when the key is missing, so stored counts and
	/// unlocks are kept. The world and unlimited flags start at 0, and the counts start at the
	/// GlobalData initial values.
	/// </summary>
	public static void InitPlayerPrefsInApps(){
		//Variables
		if (!PlayerPrefs.HasKey("solutionsLeft")) 
			PlayerPrefs.SetInt("solutionsLeft", GlobalData.initialSolutionsInApp);
			
		if (!PlayerPrefs.HasKey("slowMotionsLeft"))  
			PlayerPrefs.SetInt("slowMotionsLeft", GlobalData.initialSlowMotionsInApp);
			
		if (!PlayerPrefs.HasKey("skipsLeft"))  
			PlayerPrefs.SetInt("skipsLeft", GlobalData.initialSkipsInApp);
		
		if (!PlayerPrefs.HasKey("solutionsUnlimited")) 
			PlayerPrefs.SetInt("solutionsUnlimited", 0);
			
		if (!PlayerPrefs.HasKey("slowMotionsUnlimited"))  
			PlayerPrefs.SetInt("slowMotionsUnlimited", 0);
			
		if (!PlayerPrefs.HasKey("skipsUnlimited"))  
			PlayerPrefs.SetInt("skipsUnlimited", 0);
		//Worlds
		if (!PlayerPrefs.HasKey("World_1_Unlocked"))  
			PlayerPrefs.SetInt("World_1_Unlocked", 0);
			
		if (!PlayerPrefs.HasKey("World_2_Unlocked"))  
			PlayerPrefs.SetInt("World_2_Unlocked", 0);
			
		if (!PlayerPrefs.HasKey("World_3_Unlocked"))  
			PlayerPrefs.SetInt("World_3_Unlocked", 0);
			
		if (!PlayerPrefs.HasKey("Everything_Unlocked")) 
			PlayerPrefs.SetInt("Everything_Unlocked", 0);
			
			
		timeToCheckinApps = 3;
		timeLeftToCheckInApps = 3;
	}

	public void Update() {
		// All per-frame work is skipped once a scene load has started. The closing brace of this
		// block is the last one before the end of Update.
		if(async == null){
			++frames;
	        float timeNow = Time.realtimeSinceStartup;
	
	        // With updateInterval at 1, this copies the number of frames counted over the last
	        // real second, for example 58, into fps.
	        if (timeNow >= lastInterval + updateInterval)
	        {
	            fps = frames;
	            frames = 0;
	            lastInterval = timeNow;
	        }

        // On Windows builds, Escape quits straight away.
        if (Application.platform == RuntimePlatform.WindowsPlayer) {
			// Quit the application
			if (Input.GetKey(KeyCode.Escape)) Application.Quit();
		}
		
		// Android hardware keys ask to return to level selection from the start screen, from the
		// pause menu or after the level has finished. During play they pause the game instead.
		if(Application.platform == RuntimePlatform.Android
				 && ( Input.GetKeyDown(KeyCode.Home) || Input.GetKeyDown(KeyCode.Escape)|| Input.GetKeyDown(KeyCode.Menu) )){
			if(state == 0){
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				MainMenu.last_state = 4;
				load_async = true;	
			}
			else if(state == 2){
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				MainMenu.last_state = 4;
				load_async = true;	
			}
			else if(!finished){
				Time.timeScale = 0;
				state = 2;
			}
			else {
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				MainMenu.last_state = 4;
				load_async = true;	
			}
				
		}
		
			// Polls every frame for purchases that have been credited. A positive id is logged
			// with its product name.
			int productId = CheckInApps();
			
			if(productId > 0){
				string flurryEvent10 = "Shop-ItemBought";
				string flurryParams10 =  "Params#" + inApp.getNameProduct(productId);
				flurryManager.LogFlurryEventWithParams(flurryEvent10,flurryParams10);
			}
		
		// The purchase alert only records the player's choice. The purchase itself starts here on
		// a later Update, after which the flags are reset and the pause screen comes back.
		string flurryEvent;
		string flurryParams;
		if(is_buying_solution){
			if(alerta_result){
				if(unlimited_purchase){
					flurryEvent = "Level-Solutions-Purchase-Choice";
					flurryParams =  "Params#Unlimited";
					flurryManager.LogFlurryEventWithParams(flurryEvent,flurryParams);
					// The ids passed to inApp.purchase here are the ones CheckInApps credits. For
					// solutions, 4 adds numInAppsSolutionsPackage and 10 sets the unlimited flag;
					// 5 and 13 work the same way for speed controls, and 7 and 16 for skips.
					inApp.purchase(10);
				}
				else{
					flurryEvent = "Level-Solutions-Purchase-Choice";
					flurryParams =  "Params#5x";
					flurryManager.LogFlurryEventWithParams(flurryEvent,flurryParams);
					inApp.purchase(4);
				}
				
				is_buying_solution = false;
				unlimited_purchase = false;
				
				alerta_result = false;
				state = 2;
			}
		}
		
		if(is_buying_slow_motion){
			if(alerta_result){
				if(unlimited_purchase){
					flurryEvent = "Level-SpeedControl-Purchase-Choice";
					flurryParams =  "Params#Unlimited";
					flurryManager.LogFlurryEventWithParams(flurryEvent,flurryParams);
					inApp.purchase(13);
				}
				else{
					flurryEvent = "Level-SpeedControl-Purchase-Choice";
					flurryParams =  "Params#5x";
					flurryManager.LogFlurryEventWithParams(flurryEvent,flurryParams);
					inApp.purchase(5);
				}
				
				is_buying_slow_motion = false;
				unlimited_purchase = false;
				
				alerta_result = false;
				state = 2;
			}
		}
		if(is_buying_skip){
			if(alerta_result){
				if(unlimited_purchase){
					flurryEvent = "Level-Skips-Purchase-Choice";
					flurryParams =  "Params#Unlimited";
					flurryManager.LogFlurryEventWithParams(flurryEvent,flurryParams);
					inApp.purchase(16);
				}
				else{
					flurryEvent = "Level-Skips-Purchase-Choice";
					flurryParams =  "Params#5x";
					flurryManager.LogFlurryEventWithParams(flurryEvent,flurryParams);
					inApp.purchase(7);
				}

				is_buying_skip = false;
				unlimited_purchase = false;
				
				alerta_result = false;
				state = 2;
			}
		}
		}
	}
	
	/// <summary>
	/// Keeps the first cause reported. Later calls are ignored until Start empties error_cause
	/// again.
	/// </summary>
	public static void setErrorCause(string e){
		if(error_cause == string.Empty)
			error_cause = e;
	}
	
	/// <summary>
	/// Returns 0 while the level is still running, 1 on a failure and 2 on a win. A derailment
	/// outranks every other result.
	/// </summary>
	public int checkFinal()
	{
		bool all_trains_finished = true;
		bool any_wagon_derailed = false;
		bool minimum_passengers = true;
		
		foreach (GameObject respawn in respawns)
		{
			// Only non-wagon objects with a color above 0 must finish. A locomotive that finished
			// without finalizado_ok, or any object with descarrilado 1 and tiempo_descarrilado of
			// 3 or more, fails the level.
			TrainMovement script = respawn.GetComponent<TrainMovement>();
			if (script.color > 0 && !script.is_wagon && !script.finalizado)
				all_trains_finished = false;
			if (!script.is_wagon && script.finalizado && !script.finalizado_ok)
				any_wagon_derailed = true;
			if(script.descarrilado == 1 && script.tiempo_descarrilado>=3)
				any_wagon_derailed = true;
		}
		
		// An unmet passenger target writes MISSING_PASSENGERS directly, even while trains are
		// still running. This skips setErrorCause, so it overwrites any cause stored earlier.
		for (int i = 0; i < 4; ++i)
			if (targetPassengers[i] > 0 && passengers_earned[i] < targetPassengers[i])
			{
				error_cause = "MISSING_PASSENGERS";
				minimum_passengers = false;
			}
		
		// Worked example: all trains done, targetMoney 10 and gold_earned 8 returns 1 with
		// NOT_ENOUGH_MONEY, or NOT_ENOUGH_BEER in world 3. With gold 10 but one passenger short,
		// it returns 1 with MISSING_PASSENGERS. With everything met, it returns 2.
		if (any_wagon_derailed)
			return 1;
		else if(all_trains_finished)
			if(gold_earned >= targetMoney)
				if (minimum_passengers)
					return 2;
				else
				{
					error_cause = "MISSING_PASSENGERS";
					return 1;
				}
			else
			{
				if(MainMenu.currentWorld == 3) error_cause = "NOT_ENOUGH_BEER"; else error_cause = "NOT_ENOUGH_MONEY";
				return 1;
			}
		else
			return 0;
	}
	
	/// <summary>
	/// Draws the image at 20% of the backdrop's width, keeping its aspect ratio, centred at 23.5%
	/// across and 31% down rect_bg.
	/// </summary>
	public void drawRectTutorial(Texture tut_img)
	{
		float w = rect_bg.width*0.2f;
		float h = w*tut_img.height/tut_img.width;
		tutorial_img_rect.x = rect_bg.x + rect_bg.width*0.235f - w/2;
		tutorial_img_rect.y = rect_bg.y + rect_bg.height*0.31f - h/2;
		tutorial_img_rect.width = w;
		tutorial_img_rect.height = h;
		GUI.DrawTexture(tutorial_img_rect, tut_img);
	}
	
	public void OnGUI()
	{
		// Depth and skin are set again on every pass, because each OnGUI call starts from the GUI
		// defaults.
		GUI.depth = guiDepth;
		GUI.skin = customSkin;
		// The level screens are drawn only when no alert is up and no load is pending. Otherwise
		// the else branch below sets state 4 and serves the load requests.
		if (!alerta_visible && async == null && !load_async && !skipLevel && !nextLevel){
			if (state == 0) { // esto es el estado inicial
				// Shows the plugin advert at most once per request when ads are enabled, and hides
				// the banner while it is up.
				if(advertPluginScript && !advert_was_showed && show_advert_plugin && GlobalData.enableAds==1)
		    	{
			    	advertPluginScript.ShowAdvert();
					advert_was_showed = true;
					show_advert_plugin = false;
					mobileIntegration.hideAd();
		    	}
		    
		    	// Each screen is hidden while the plugin's advert menu is showing and drawn as
		    	// usual when there is no plugin.
		    	if(advertPluginScript){
			    	if(!advertPluginScript.getMenuIsShowing())
			    		drawInitialState();
		    	}
		    	else{
			    	drawInitialState();
		    	}
			}
			else if (state == 2) { // esto es el estado de pausa
				
					// Lite or non-genuine builds with ads enabled get one banner per pause,
					// because paused_onetime is cleared only when pausing or resuming.
					if((GlobalData.isLite || GlobalData.notGeniune)){
						if(!paused_onetime && GlobalData.enableAds==1){
							paused_onetime = true;
							mobileIntegration.showAdAndroid();
							mobileIntegration.adsAndroidFailed();
						}
					}
					
						if(advertPluginScript){
					    	if(!advertPluginScript.getMenuIsShowing())
					    		drawMenuPause();
				    	}
				    	else{
					    	drawMenuPause();
				    	}
				
				// The first pause pass hides any tutorial text posted earlier, including the
				// start-screen help.
				if(destroy_tutorialh){
					destroyTutorial();
					destroy_tutorialh = false;
					tutorial_help = false;
				}
			}
			else if (state == 3) { // esto es el estado de la solución
				// Solution replay. It hides the banner once, shows the HUD and a skip button, and
				// when the replay reaches an outcome, SkipSolution reloads the level.
				if(!bannerHidden) {
					bannerHidden = true;
					mobileIntegration.hideAd();
				}

				showHUD();
			
				buttonstyle.normal.background = (Texture2D)tex_playbg;
				// Skipping the replay reloads the level on the start screen with time frozen and
				// stops the recorder's playback.
				if(GUI.Button(rect_button_skip, "", buttonstyle))
				{
					Time.timeScale = 0;
					state = 0;
					Application.LoadLevel(Application.loadedLevelName);
					solutionRecorder.SetIsPlayingsolution(false);
				}
				MainMenu.showLabel(rect_button_skip.x, rect_button_skip.y, rect_button_skip.width, rect_button_skip.height, 30, LocaleManager.getLiteral("SKIP_SOLUTION"));
				end = checkFinal();
				if (end > 0){
					StartCoroutine(SkipSolution());
				}
			    
			}
			/* ESTADO INICIAL, NORMAL, GANAS EL NIVEL O PIERDES*/
			else {
				// Seconds since the start tap. The pause button appears only after half a second.
				float time_start = Time.realtimeSinceStartup - start_time;
				
				if(destroy_tutorialh){
					destroyTutorial();
					destroy_tutorialh = false;
					tutorial_help = false;
				}
				
				if(!bannerHidden) {
					bannerHidden = true;
					mobileIntegration.hideAd();
				}
				// Maps the speed percent -40..40 linearly to a time scale of 0.6..1.4, because
				// (v+40)/80 runs from 0 to 1. For example, -40 gives 0.6, 0 gives 1.0 and 20 gives
				// 1.2. This runs in every in-play pass, so the timeScale of 1 set on resume is
				// replaced by the chosen speed on the next pass.
				if (currentSpeedSelectorValue!= previousSpeedSelectorValue){
					float levelDimension = (currentSpeedSelectorValue+40)/80;
					float speed = 0.6f + 0.8f * levelDimension;
					Time.timeScale = speed;
				}
				// Until an outcome is latched, checkFinal runs on every pass, and the pause
				// button, the HUD and the in-level speed selector are drawn.
				if(!finished)
				{
					end = checkFinal();
			    	if (end > 0) finished = true;
				
					// The win clip also starts the star animation clock. A failure plays the
					// try-again clip instead. Each plays once, guarded by is_yahoo.
					if (end == 2){
						if (!is_yahoo)
						{
							AudioSource.PlayClipAtPoint(yahoo_clip, transform.position);
							is_yahoo = true;
							time_finish = Time.realtimeSinceStartup;
						}
					}
					else if (end > 0 && !is_yahoo)
					{
						AudioSource.PlayClipAtPoint(try_again_clip, transform.position);
						is_yahoo = true;
					}
					
					// Pausing freezes time and logs the current speed percent with the pause
					// event.
					if(time_start > 0.5f)
						if(GUI.Button(rect_button_pause,tex_pause, butstyle))
						{
							AudioSource.PlayClipAtPoint(click_clip, transform.position);
							Time.timeScale = 0;
							state = 2;
							paused_onetime = false;
							
							string flurryEvent3 = "Level-Pause";
							string flurryParams3 =  "Params#"+LocaleManager.getLiteral("NAME_WORLD_" + (MainMenu.currentWorld+1)) +"-Level_"+MainMenu.currentLevel+"-Speed-"+currentSpeedSelectorValue;
							flurryManager.LogFlurryEventWithParams(flurryEvent3,flurryParams3);
						}
				
					showHUD();
					
					showButtonSlowIntoLevel();
				}
		    
		    	// The finish screen shows one banner in lite or non-genuine builds and is hidden
		    	// while the plugin's advert menu is up.
		    	if(finished){
		    		if((GlobalData.isLite || GlobalData.notGeniune)){
						if(!paused_onetime && GlobalData.enableAds==1){
		    				paused_onetime = true;
							mobileIntegration.showAdAndroid();
							mobileIntegration.adsAndroidFailed();
						}
					}
		    		
		    		if(advertPluginScript){
				    	if(!advertPluginScript.getMenuIsShowing())
				    		drawMenuFinish();
			    	}
			    	else{
				    	drawMenuFinish();
			    	}
		    	}
		    	else {
		    		// During play, tutorial text hides itself five seconds after it was posted.
		    		showTutorialText(true);
		    	}
		    		
			}
				
				
		}
		else {
			
			// Replaces the screen state while an alert or a load is pending. The purchase alert
			// sets it back to 2 when it is answered, and Start sets it again after a reload.
			state = 4;
			
			// With an advert pending, loads start only after the plugin's menu closes. Without
			// one, the level-menu load or the move to the next level starts straight away.
			if(advertPluginScript && show_advert_plugin)
		    {
		    	if(!advertPluginScript.getMenuIsShowing())
		    	{
			    	if(load_async)
					{
						// Timed events are ended before leaving, because this scene's object is
						// about to be replaced.
						EndFlurryTimedEvents();
						async = Application.LoadLevelAsync("intro_level");
						load_async = false;
					}
					else if(load_next)
					{
						EndFlurryTimedEvents();
						GoToNextLevel();
						load_next = false;
					}
					
		    		drawLoading(async);
		    	}
		    	
		    }
		    else
		    {
		    	if(load_async)
				{
					EndFlurryTimedEvents();
					async = Application.LoadLevelAsync("intro_level");
					load_async = false;
				}
				else if(load_next)
				{
					EndFlurryTimedEvents();
					GoToNextLevel();
					load_next = false;
				}
				
		    	drawLoading(async);
		    	
		    }
        }
        
        showAlerta();
	}
	
	/// <summary>
	/// Shows LOADING while the async load runs. It also shows it while a skip or a move to the next
	/// level is pending with no async operation.
	/// </summary>
	public virtual void drawLoading(AsyncOperation async){
		if(async != null)
		{
			if(!async.isDone)
			{
				MainMenu.default_anchor = TextAnchor.MiddleCenter;
				MainMenu.showLabel(0,Screen.height*0.4f, Screen.width, Screen.height*0.1f, 60, LocaleManager.getLiteral("LOADING"));
			}
		}
		else if(skipLevel || nextLevel)
		{
			MainMenu.default_anchor = TextAnchor.MiddleCenter;
			MainMenu.showLabel(0,Screen.height*0.4f, Screen.width, Screen.height*0.1f, 60, LocaleManager.getLiteral("LOADING"));
        }

	}
	
	/// <summary>
	/// Start screen: a pause button, the timed solution and speed-control offers (in world 0 only
	/// above level 6, in every level of the other worlds), the optional help text, the blinking
	/// tap-to-start prompt and the HUD.
	/// </summary>
	public virtual void drawInitialState()
	{
		if(!bannerHidden) {
			bannerHidden = true;
			mobileIntegration.hideAd();
		}

		// Pausing from the start screen keeps time frozen and opens the pause menu.
		if(GUI.Button(rect_button_pause,tex_pause, butstyle))
		{
			AudioSource.PlayClipAtPoint(click_clip, transform.position);
			Time.timeScale = 0;
			state = 2;
			paused_onetime = false;
		}
		
		if((MainMenu.currentWorld==0 && MainMenu.currentLevel>6) || MainMenu.currentWorld!=0)
		{
			time_solution = Time.realtimeSinceStartup - start_time_solution;
			// The offer repeats every 13 s. It runs with show set to true from 1 to 8 s and with
			// show false from 8 to 13 s, then the clock restarts. A click only acts while show is
			// true.
			if (time_solution > 1 && time_solution <= 8)
				showSolutionToStart(true);
			else if (time_solution > 8 && time_solution <= 13)
				showSolutionToStart(false);
			else if (time_solution > 13)
				start_time_solution = Time.realtimeSinceStartup;
			
			// Once a speed control has been spent here, the selector stays up without the cycle.
			// Otherwise the offer runs with show set to true up to 7 s and with show false up to
			// 12 s, then restarts.
			if(speedControlUnlockedInToStart)
				showSlowMotionToStart(true);
			else{
				time_slowmotion = Time.realtimeSinceStartup - start_time_slowmotion;
				if (time_slowmotion <= 7)
					showSlowMotionToStart(true);
				else if (time_slowmotion > 7 && time_slowmotion <= 12)
					showSlowMotionToStart(false);
				else if (time_slowmotion > 12)
					start_time_slowmotion = Time.realtimeSinceStartup;
			}
		}
	
		GUI.color = new Color(1,1,1,1);
		// showTutorialHelp is true on tries 4, 7, 10 and so on. The text is created once per load
		// and alternates between the two help keys from one showing to the next.
		if(showTutorialHelp()){
			if(!started_tutorialh){
				print("aux_alternate_text_tutorialh "+aux_alternate_text_tutorialh);
				if(aux_alternate_text_tutorialh)
					alert_text_tutorialh = "TUTORIAL_HELP_2"; //vuelve otra vez a primero
				else 
					alert_text_tutorialh = "TUTORIAL_HELP";
				
				createTutorialText(LocaleManager.getLiteral(alert_text_tutorialh));
				started_tutorialh = true;
				destroy_tutorialh = true;
				
				tutorial_help = true;
				aux_alternate_text_tutorialh = !aux_alternate_text_tutorialh;
				print("aux_alternate_text_tutorialh "+aux_alternate_text_tutorialh);
			}
			
			showTutorialText(false);
		}
		
		// The label blinks with a 2-second period: it is off for the first second and on for the
		// second. The full-screen tap button works in both halves.
		time_tap = Time.realtimeSinceStartup - start_time_tap;
		if (time_tap <= 1)
			showTapToStart(false);
		else if (time_tap > 1 && time_tap <= 2)
			showTapToStart(true);
		else
			start_time_tap = Time.realtimeSinceStartup;
		
		showHUD();
	}
	
	/// <summary>
	/// Pause menu: world and level titles, the shop, solution, speed and skip buttons, and resume,
	/// level selection and restart.
	/// </summary>
	public virtual void drawMenuPause()
	{
		showBG();
		
		MainMenu.default_anchor = TextAnchor.MiddleCenter;
		
		MainMenu.showLabel(Screen.width*0.5f-Screen.width*0.2f, Screen.height*0.1f, Screen.width*0.4f, Screen.height*0.2f, 70, LocaleManager.getLiteral("PAUSED"));
		showTextureCurrentWorld(MainMenu.currentWorld);
		
		MainMenu.default_anchor = TextAnchor.MiddleCenter;
		MainMenu.showLabel(rect_button_current_world.x*7.4f, Screen.height*0.14f, rect_button_current_world.width, 
			Screen.height*0.1f, 36, LocaleManager.getLiteral("NIVEL_NUMBER", "nivel", ""+MainMenu.currentLevel));
		
		showButtonShop(2);
		showButtonSolution(2);
		showButtonSlow(2);
		
		// Resume sets timeScale to 1, and OnGUI reapplies the chosen speed on the next in-play
		// pass.
		if(GUI.Button(rect_button_play, tex_play, butstyle))
		{
			AudioSource.PlayClipAtPoint(click_clip, transform.position);
			Time.timeScale = 1;
			state = 1;
			bannerHidden = false;
			advert_was_showed = false;
			paused_onetime = false;
			
			string flurryEvent3 = "Level-Continue";
			string flurryParams3 =  "Params#"+LocaleManager.getLiteral("NAME_WORLD_" + (MainMenu.currentWorld+1)) +"-Level_"+MainMenu.currentLevel;
			flurryManager.LogFlurryEventWithParams(flurryEvent3,flurryParams3);
		}
		// Leaving for level selection resets the tries count, which restarts the help-text cycle,
		// and holds the load until the advert closes.
		if(GUI.Button(rect_button_levels, tex_levels, butstyle))
		{
			AudioSource.PlayClipAtPoint(click_clip, transform.position);
			
			PlayerPrefs.SetInt("TriesLevel_"+MainMenu.currentWorld+"_"+MainMenu.currentLevel, 1);
			PlayerPrefs.Save();
			
			string flurryEvent3 = "Level-SelectionMenu";
			string flurryParams3 =  "Params#Pause-"+LocaleManager.getLiteral("NAME_WORLD_" + (MainMenu.currentWorld+1)) +"-Level_"+MainMenu.currentLevel;
			flurryManager.LogFlurryEventWithParams(flurryEvent3,flurryParams3);
			
			MainMenu.last_state = 4;
			advert_was_showed = false;
			load_async = true;
			show_advert_plugin = true;
			
			if(advertPluginScript && GlobalData.enableAds==1)
			{
				advertPluginScript.ShowAdvert();
				mobileIntegration.hideAd();
			}
		}
		// Restart sets state 0 before reloading, so the next Start runs a fresh attempt. The lines
		// after LoadLevel still run in this pass and raise the tries count.
		if(GUI.Button(rect_button_restart, tex_restart, butstyle))
		{
			AudioSource.PlayClipAtPoint(click_clip, transform.position);
			bannerHidden = false;
			advert_was_showed = false;
			show_advert_plugin = true;
			state = 0;
			Application.LoadLevel(Application.loadedLevelName);
			int current_tries = PlayerPrefs.GetInt("TriesLevel_"+MainMenu.currentWorld+"_"+MainMenu.currentLevel, 1);
			PlayerPrefs.SetInt("TriesLevel_"+MainMenu.currentWorld+"_"+MainMenu.currentLevel, current_tries+1);
			PlayerPrefs.Save();
			
			string flurryEvent3 = "Level-Retry";
			string flurryParams3 =  "Params#Pause-"+LocaleManager.getLiteral("NAME_WORLD_" + (MainMenu.currentWorld+1)) +"-Level_"+MainMenu.currentLevel;
			flurryManager.LogFlurryEventWithParams(flurryEvent3,flurryParams3);
		}
		showButtonSkip(2);

	}//End drawMenuPause
	
	/// <summary>
	/// Finish menu for the latched outcome. On a win it animates and stores the stars, grants
	/// TapjoyPlugin points in lite builds and offers level selection, retry and next. On a failure
	/// it shows the cause along with the solution, speed, shop, retry and skip buttons.
	/// </summary>
	public virtual void drawMenuFinish()
	{
		
		showBG();
		
		showTextureCurrentWorld(MainMenu.currentWorld);
		
		MainMenu.default_anchor = TextAnchor.MiddleCenter;
		MainMenu.showLabel(rect_button_current_world.x*7.4f, Screen.height*0.14f, rect_button_current_world.width, 
			Screen.height*0.1f, 36, LocaleManager.getLiteral("NIVEL_NUMBER", "nivel", ""+MainMenu.currentLevel));
		// Shop button on the win screen, tagged 1 for analytics.
		if(end == 2)
		{
			
			MainMenu.default_anchor = TextAnchor.MiddleCenter;
			MainMenu.showLabel(Screen.width*0.5f-Screen.width*0.3f, Screen.height*0.1f, Screen.width*0.6f, Screen.height*0.2f, 60, LocaleManager.getLiteral("LEVEL_COMPLETE"));
			
			showButtonShop(1);
			
			if(GUI.Button(rect_button_levels, tex_levels, butstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				
				PlayerPrefs.SetInt("TriesLevel_"+MainMenu.currentWorld+"_"+MainMenu.currentLevel, 1);
				PlayerPrefs.Save();
				
				string flurryEvent3 = "Level-SelectionMenu";
				string flurryParams3 =  "Params#LevelComplete-"+LocaleManager.getLiteral("NAME_WORLD_" + (MainMenu.currentWorld+1)) +"-Level_"+MainMenu.currentLevel;
				flurryManager.LogFlurryEventWithParams(flurryEvent3,flurryParams3);
				
				MainMenu.last_state = 4;
				advert_was_showed = false;
				show_advert_plugin = true;
				load_async = true;
				
				if(advertPluginScript && GlobalData.enableAds==1)
				{
					advertPluginScript.ShowAdvert();
					mobileIntegration.hideAd();
				}
				
			}
			//Cálculo de estrellas recibidas
			int earned_stars = 3 - (num_clicks - minClicks);
			// Stars earned: 3 - (num_clicks - minClicks), clamped to 0..3. With minClicks 4, five
			// taps give 2 stars, seven or more give 0, and three taps would give 4, clamped to 3.
			if (earned_stars < 0)
				earned_stars = 0;
			if (earned_stars > 3)
				earned_stars = 3;
			
			int i;
			float distance = Screen.width*0.09f;
			float button_time_appear = 0.5f;
			float w = 0;
			for (i = 0; i < 3; ++i) {
				// Star i appears 0.5·i seconds after the win and grows from zero to full size over
				// half a second. The (1-w)/2 offset keeps its centre fixed while it grows.
				if (Time.realtimeSinceStartup - time_finish >= button_time_appear*i) {
					w = (Time.realtimeSinceStartup - time_finish - button_time_appear*i)/button_time_appear;
					if (w > 1) w = 1;
					Rect rect_button_estrella = new Rect(Screen.width/2 + i*(distance*1.5f) + distance*(1-w)/2, 
						Screen.height*0.4f + distance*(1-w)/2, distance*w, distance*w);
					if (i < earned_stars)
					{
						buttonstyle.normal.background = (Texture2D)tex_star;
						GUI.Button(rect_button_estrella, "", buttonstyle);
					}
					else
					{
						buttonstyle.normal.background = (Texture2D)tex_star_empty;
						GUI.Button(rect_button_estrella, "", buttonstyle);
					}
				}
			}
			if (!finish_done)
			{
				// The stored value is 1 + stars, so 0 means the level was never completed and 1 to
				// 4 mean 0 to 3 stars. Only a first completion or a better result is written.
				int previous_stars = PlayerPrefs.GetInt("LevelComplete_"+MainMenu.currentWorld+"_"+MainMenu.currentLevel, 0); // 0 1 2 3
				if (previous_stars == 0)
				{
					PlayerPrefs.SetInt("LevelComplete_"+MainMenu.currentWorld+"_"+MainMenu.currentLevel, 1+earned_stars);
					PlayerPrefs.Save();
					
					//Si estás pagado y consigues estrellas, das puntos a tapjoy
					if(GlobalData.isLite)
					{
						// First completion in lite builds: 3 stars grant 50 points, 2 grant 25, 1
						// grants 10, and 0 stars grant none.
						if(earned_stars == 3)
				        {
				        	TapjoyPlugin.AwardTapPoints(50);
							TapjoyPlugin.SetUserID(SystemInfo.deviceUniqueIdentifier);
							award = 50;
				        }
				        else if(earned_stars == 2)
				        {
							TapjoyPlugin.AwardTapPoints(25);
							TapjoyPlugin.SetUserID(SystemInfo.deviceUniqueIdentifier);
							award = 25;
				        }
				        else if(earned_stars == 1)
				        {
							TapjoyPlugin.AwardTapPoints(10);
							TapjoyPlugin.SetUserID(SystemInfo.deviceUniqueIdentifier);
							award = 10;
				        }
					}
				}
				else if (previous_stars < 1+earned_stars)
				{
					// The improvement branch grants the difference from what the earlier record
					// would have paid. For example, a stored 2 (1 star, 10 points) raised to 4 (3
					// stars) gives newRecordStars 2: 50 are awarded and 10 spent, so award shows
					// 40.
					PlayerPrefs.SetInt("LevelComplete_"+MainMenu.currentWorld+"_"+MainMenu.currentLevel, 1+earned_stars);
					PlayerPrefs.Save();
					int current_stars = PlayerPrefs.GetInt("LevelComplete_"+MainMenu.currentWorld+"_"+MainMenu.currentLevel, 0);
					//Si estás pagado y consigues estrellas, das puntos a tapjoy
					if(GlobalData.isLite)
					{
						// New stored value minus old stored value, which equals the number of
						// stars gained.
						int newRecordStars = current_stars - previous_stars;
				        if(current_stars == 2)
				        {
				        	TapjoyPlugin.AwardTapPoints(10);
							TapjoyPlugin.SetUserID(SystemInfo.deviceUniqueIdentifier);
							award = 10;
				        }
				        else if(current_stars == 3)
				        {
				        	if(newRecordStars == 2)
					        {
					        	TapjoyPlugin.AwardTapPoints(25);
								TapjoyPlugin.SetUserID(SystemInfo.deviceUniqueIdentifier);
								award = 25;
					        }
					        else if(newRecordStars == 1)
					        {
					        	TapjoyPlugin.AwardTapPoints(25);
								TapjoyPlugin.SetUserID(SystemInfo.deviceUniqueIdentifier);
								
								TapjoyPlugin.SpendTapPoints(10);
								TapjoyPlugin.SetUserID(SystemInfo.deviceUniqueIdentifier);
								award = 15;
					        }
				        }
				        else if(current_stars == 4)
				        {
				        	if(newRecordStars == 3)
					        {
					        	TapjoyPlugin.AwardTapPoints(50);
						        TapjoyPlugin.SetUserID(SystemInfo.deviceUniqueIdentifier);
						        award = 50;
					        }
					        else if(newRecordStars == 2)
					        {
					        	TapjoyPlugin.AwardTapPoints(50);
						        TapjoyPlugin.SetUserID(SystemInfo.deviceUniqueIdentifier);
						        
						        TapjoyPlugin.SpendTapPoints(10);
							    TapjoyPlugin.SetUserID(SystemInfo.deviceUniqueIdentifier);
							    
							    award = 40;
					        }
					        else if(newRecordStars == 1)
					        {
					        	TapjoyPlugin.AwardTapPoints(50);
						        TapjoyPlugin.SetUserID(SystemInfo.deviceUniqueIdentifier);
						        
						        TapjoyPlugin.SpendTapPoints(25);
							    TapjoyPlugin.SetUserID(SystemInfo.deviceUniqueIdentifier);
							    
							    award = 25;
					        }
				        }
					}
				}
				
				// Ends the completion timed event with the star count. The flag stops
				// EndFlurryTimedEvents from ending it again with the exit parameters.
				if(!flurryLevelCompletedCalled)
				{
					string flurryEventLCT = "Level-Complete-Timed2";
					string flurryParamsLCT =  "Params#"+LocaleManager.getLiteral("NAME_WORLD_" + (MainMenu.currentWorld+1)) +"-Level-"+MainMenu.currentLevel+"-Stars-"+earned_stars;
					flurryManager.EndTimeEventWithParams(flurryEventLCT,flurryParamsLCT);
					flurryLevelCompletedCalled = true;
				}
				
				// Logged once with stars, speed taps and the final speed percent, each prefixed by
				// the world name and level.
				string flurryEvent9 = "Level-Completed";
				string flurryParams9 =  "Stars#"+LocaleManager.getLiteral("NAME_WORLD_" + (MainMenu.currentWorld+1)) +"-Level-"+MainMenu.currentLevel+"-Stars-"+earned_stars
					+"#SpeedTaps#"+LocaleManager.getLiteral("NAME_WORLD_" + (MainMenu.currentWorld+1)) +"-Level-"+MainMenu.currentLevel+"-SpeedTaps-"+speed_taps
					+"#Speed#"+LocaleManager.getLiteral("NAME_WORLD_" + (MainMenu.currentWorld+1)) +"-Level-"+MainMenu.currentLevel+"-Speed-"+currentSpeedSelectorValue;
				flurryManager.LogFlurryEventWithParams(flurryEvent9,flurryParams9);
				
				finish_done = true;
			}
			
			// Shown on every pass after a win that granted points. The value comes from this
			// attempt only, because Start resets award.
			if(award != 0){
				MainMenu.default_anchor = TextAnchor.UpperCenter;
				MainMenu.showLabel(0, rect_bg.yMin+rect_bg.height*0.22f, 
					Screen.width, rect_bg.height*0.5f, 28, LocaleManager.getLiteral("LEVEL_AWARD", "award", ""+award));
			}
			
			if(GUI.Button(rect_button_restart, tex_restart, butstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				int current_tries = PlayerPrefs.GetInt("TriesLevel_"+MainMenu.currentWorld+"_"+MainMenu.currentLevel, 1);
				PlayerPrefs.SetInt("TriesLevel_"+MainMenu.currentWorld+"_"+MainMenu.currentLevel, current_tries+1);
				PlayerPrefs.Save();
				current_tries = PlayerPrefs.GetInt("TriesLevel_"+MainMenu.currentWorld+"_"+MainMenu.currentLevel, 1);
				
				string flurryEvent3 = "Level-Retry";
				string flurryParams3 =  "Params#Complete-"+LocaleManager.getLiteral("NAME_WORLD_" + (MainMenu.currentWorld+1)) +"-Level_"+MainMenu.currentLevel;
				flurryManager.LogFlurryEventWithParams(flurryEvent3,flurryParams3);
				
				bannerHidden = false;
				advert_was_showed = false;
				show_advert_plugin = true;
				state = 0;
				Application.LoadLevel(Application.loadedLevelName);
			}
			
			// Next only raises the flags. OnGUI calls GoToNextLevel once any advert menu has
			// closed.
			if(GUI.Button(rect_button_next, tex_next,butstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				
				advert_was_showed = false;
				
				nextLevel = true;
				show_advert_plugin = true;
				load_next = true;
				
				if(advertPluginScript && GlobalData.enableAds==1)
				{
					advertPluginScript.ShowAdvert();
					mobileIntegration.hideAd();
				}
				
				string flurryEvent4 = "Level-Begin";
				string flurryParams4 =  "Params#Next-"+LocaleManager.getLiteral("NAME_WORLD_" + (MainMenu.currentWorld+1)) +"-Level_"+MainMenu.currentLevel;
				flurryManager.LogFlurryEventWithParams(flurryEvent4,flurryParams4);
			}
		}
		
		else if (end == 1)
		{
			// Failure menu with the try-again title and, when one is set, the error cause as a
			// subtitle.
			MainMenu.default_anchor = TextAnchor.MiddleCenter;
			MainMenu.showLabel(Screen.width*0.5f-Screen.width*0.2f, Screen.height*0.1f, Screen.width*0.4f, Screen.height*0.2f, 60, LocaleManager.getLiteral("TRY_AGAIN"));
			// Fail analytics run once per attempt. The timed Level-Fail event is ended here with
			// the tap count, unless it has already been ended.
			if (!finish_done)
			{
				string flurryEvent = "Level-Fail-"+LocaleManager.getLiteral("NAME_WORLD_" + (MainMenu.currentWorld+1));
				string flurryParams =  "Params#Level_"+MainMenu.currentLevel+"-Taps-"+num_clicks+"-Speed-"+currentSpeedSelectorValue;
				flurryManager.LogFlurryEventWithParams(flurryEvent,flurryParams);
				
			
				
				if(!flurryLevelFailedCalled)
				{
					string flurryEventLCT = "Level-Fail";
					string flurryParamsLCT =  "Params#" + LocaleManager.getLiteral("NAME_WORLD_" + (MainMenu.currentWorld+1)) + "-Level_"+MainMenu.currentLevel+"-Fail-NumTaps-" + num_clicks;
					flurryManager.EndTimeEventWithParams(flurryEventLCT,flurryParamsLCT);
					flurryLevelFailedCalled = true;
				}
				finish_done = true;
			}
			
			// error_cause holds a locale key, which is resolved to text just before it is drawn.
			if(error_cause != string.Empty){
				MainMenu.default_anchor = TextAnchor.UpperCenter;
				MainMenu.showLabel(0, rect_bg.yMin+rect_bg.height*0.22f, 
					Screen.width, rect_bg.height*0.5f, 28, LocaleManager.getLiteral(error_cause));
			}
			showButtonSolution(3);
			showButtonSlow(3);
			showButtonShop(3);
			
			// Same as the pause menu's level button, but tagged Retry for analytics.
			if(GUI.Button(rect_button_levels, tex_levels, butstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				
				PlayerPrefs.SetInt("TriesLevel_"+MainMenu.currentWorld+"_"+MainMenu.currentLevel, 1);
				PlayerPrefs.Save();
				
				MainMenu.last_state = 4;
				
				string flurryEvent3 = "Level-SelectionMenu";
				string flurryParams3 =  "Params#Retry-"+LocaleManager.getLiteral("NAME_WORLD_" + (MainMenu.currentWorld+1)) +"-Level_"+MainMenu.currentLevel;
				flurryManager.LogFlurryEventWithParams(flurryEvent3,flurryParams3);
				
				advert_was_showed = false;
				show_advert_plugin = true;
				load_async = true;
				
				if(advertPluginScript && GlobalData.enableAds==1)
				{
					advertPluginScript.ShowAdvert();
					mobileIntegration.hideAd();
				}
			}
			if(GUI.Button(rect_button_restart, tex_restart, butstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				int current_tries = PlayerPrefs.GetInt("TriesLevel_"+MainMenu.currentWorld+"_"+MainMenu.currentLevel, 1);
				PlayerPrefs.SetInt("TriesLevel_"+MainMenu.currentWorld+"_"+MainMenu.currentLevel, current_tries+1);
				PlayerPrefs.Save();
				current_tries = PlayerPrefs.GetInt("TriesLevel_"+MainMenu.currentWorld+"_"+MainMenu.currentLevel, 1);
				
				string flurryEvent3 = "Level-Retry";
				string flurryParams3 =  "Params#Retry-"+LocaleManager.getLiteral("NAME_WORLD_" + (MainMenu.currentWorld+1)) +"-Level_"+MainMenu.currentLevel;
				flurryManager.LogFlurryEventWithParams(flurryEvent3,flurryParams3);
				
				bannerHidden = false;
				advert_was_showed = false;
				show_advert_plugin = true;
				state = 0;
				Application.LoadLevel(Application.loadedLevelName);
			}
			
			showButtonSkip(3);
		}
		
	}
	
	/// <summary>
	/// Waits two seconds of scaled time, which runs at 1 during a replay. It then reloads the level
	/// on the start screen with time frozen and stops playback.
	/// </summary>
	public IEnumerator SkipSolution() {
		yield return new WaitForSeconds(2);
		print("Esperando 2 segundos");
		Time.timeScale = 0;
		state = 0;
		Application.LoadLevel(Application.loadedLevelName);
		solutionRecorder.SetIsPlayingsolution(false);
	}
	
	
	
	/// <summary>
	/// At the last level of a world, or in a lite build when the world is locked and its unlocked
	/// levels are used up: full builds or unlocked worlds with index up to 3 load that world's
	/// final scene; otherwise MainMenu.loadNextLevel runs.
	/// </summary>
	public virtual void GoToNextLevel() {
		if((MainMenu.currentLevel >= LevelSelection.LevelCount[MainMenu.currentWorld])
					||((GlobalData.isLite && (!MainMenu.world_unlocked && MainMenu.currentLevel >= LevelSelection.LevelsUnlocked[MainMenu.currentWorld]))))
				{
					if ((!GlobalData.isLite || MainMenu.world_unlocked) && (MainMenu.currentWorld <= 3))
						Application.LoadLevel(LevelSelection.LevelPath[MainMenu.currentWorld] + "final");
					else
						MainMenu.loadNextLevel();
				}
				else
				{
					MainMenu.loadNextLevel();
				}
	}
	
	
	/// <summary>
	/// Lays out the counters from the right edge towards the left. Each block moves
	/// position_at_right left by its own width before drawing: money 0.15, bombs 0.09, each
	/// passenger type 0.11 and stars 0.11. With money and bombs, the money label sits at 0.85, the
	/// bombs at 0.76 and the stars at 0.65.
	/// </summary>
	public virtual void showHUD()
	{
		Rect rect_icon = new Rect(0, 0, 0, 0);
		bool is_numused = true;
		float position_at_right = 1;
		showBG3(1);
		// Money uses the barrel icon in world 3 and the gold icon in every other world.
		if (targetMoney > 0)
		{
			if (is_numused)
			{
				position_at_right -= 0.15f;
				is_numused = false;
			}
			MainMenu.default_anchor = TextAnchor.UpperLeft;
			MainMenu.showLabel(Screen.width*position_at_right, 0, Screen.width*0.19f, Screen.height*0.2f, 30, ""+gold_earned+"/"+targetMoney);
			rect_icon = new Rect(Screen.width*(position_at_right-0.055f), Screen.width*0, Screen.width*0.05f, Screen.width*0.05f);
			if (MainMenu.currentWorld == 3)
				buttonstyle.normal.background = (Texture2D)tex_barrel;
			else
				buttonstyle.normal.background = (Texture2D)tex_gold;
			
			GUI.Button(rect_icon, "", buttonstyle);
			is_numused = true;
		}
		
		if (has_tnt)
		{
			if (is_numused)
			{
				position_at_right -= 0.09f;
				is_numused = false;
			}
			MainMenu.default_anchor = TextAnchor.UpperLeft;
			MainMenu.showLabel(Screen.width*position_at_right, 0, Screen.width*0.1f, Screen.height*0.2f, 30, ""+num_tnt_restantes);
			rect_icon = new Rect(Screen.width*(position_at_right-0.065f), -Screen.width*0.01f, Screen.width*0.06f, Screen.width*0.06f);
			buttonstyle.normal.background = (Texture2D)tex_bomb;
			GUI.Button(rect_icon, "", buttonstyle);
			is_numused = true;
		}
		
		// Each required passenger type gets its own label and icon. The icon keeps a 150:230
		// width-to-height ratio.
		for (int i = 0; i < 4; ++i)
		{
			if (targetPassengers[i] > 0)
			{
				if (is_numused)
				{
					position_at_right -= 0.11f;
					is_numused = false;
				}
				MainMenu.default_anchor = TextAnchor.UpperLeft;
				MainMenu.showLabel(Screen.width*position_at_right, 0, Screen.width*0.1f, Screen.height*0.2f, 30, ""+passengers_earned[i]+"/"+targetPassengers[i]);
				rect_icon = new Rect(Screen.width*(position_at_right-0.04f), Screen.width*0.002f, 
					Screen.width*0.045f*150/230, Screen.width*0.045f);
				buttonstyle.normal.background = (Texture2D)tex_passengers[i];
				GUI.Button(rect_icon, "", buttonstyle);
				is_numused = true;
			}
		}
		// Always true here, because every block above leaves is_numused set, and it starts set
		// when no block drew.
		if (is_numused)
		{
			position_at_right -= 0.11f;
			is_numused = false;
		}
		// Same star formula as the finish menu, so the HUD predicts the stars at the current tap
		// count: 3 + (minClicks - num_clicks), clamped to 0..3.
		int stars = 3 + (minClicks - num_clicks);
		if (stars < 0) stars = 0;
		if (stars > 3) stars = 3;
		MainMenu.default_anchor = TextAnchor.UpperLeft;
		MainMenu.showLabel(Screen.width*position_at_right, 0, Screen.width*0.1f, Screen.height*0.2f, 30, ""+stars);
		rect_icon = new Rect(Screen.width*(position_at_right-0.045f), Screen.width*0.004f, Screen.width*0.04f, Screen.width*0.04f);
		buttonstyle.normal.background = (Texture2D)tex_star;
		GUI.Button(rect_icon, "", buttonstyle);
	}
	/// <summary>
	/// Draws the shared pause and finish backdrop in rect_bg.
	/// </summary>
	public void showBG()
	{
		buttonstyle.normal.background = (Texture2D)tex_bg;
		GUI.Box(rect_bg, "", buttonstyle);
	}
	
	/// <summary>
	/// Draws the READY backdrop tinted black at 75% of alpha, then leaves GUI.color white at that
	/// alpha, because GUI.color carries over to every control drawn later.
	/// </summary>
	public void showBG2(float alpha)
	{
		GUI.color = new Color(0,0,0, 0.75f*alpha);
		buttonstyle.normal.background = (Texture2D)tex_ready;
		GUI.Box(rect_bg2, "", buttonstyle);
		GUI.color = new Color(1,1,1, alpha);
	}
	
	/// <summary>
	/// Same as showBG2 for the HUD backdrop, at 55% of alpha.
	/// </summary>
	public void showBG3(float alpha)
	{
		GUI.color = new Color(0,0,0, 0.55f*alpha);
		buttonstyle.normal.background = (Texture2D)tex_ready3;
		GUI.Box(rect_bg3, "", buttonstyle);
		GUI.color = new Color(1,1,1, alpha);
	}
	
	/// <summary>
	/// Any tap on the full-screen button starts the level: it plays the ding, unfreezes time,
	/// enters state 1 and restarts start_time for the pause-button delay.
	/// </summary>
	public virtual void showTapToStart(bool showLabel)
	{
		if(GUI.Button(rect_play3, "", butstyle))
		{
			AudioSource.PlayClipAtPoint(ding_clip, transform.position);
			Time.timeScale = 1;
			state = 1;
			start_time = Time.realtimeSinceStartup;
		}
		
		if(showLabel){
			MainMenu.default_color = Color.white;
			MainMenu.default_anchor = TextAnchor.LowerLeft;
			MainMenu.showLabel(Screen.width*0.1f, Screen.width*0.03f, Screen.width*0.5f, 0, 40, LocaleManager.getLiteral("TAP_TO_START") + " " + LocaleManager.getLiteral("NIVEL_NUMBER", "nivel", ""+MainMenu.currentLevel));
		}
	}
	
	/// <summary>
	/// Offers a solution only if this level's solution has not been bought. It either spends one
	/// stored solution and reloads in replay state, or, when none are left, opens the purchase
	/// alert with time frozen.
	/// </summary>
	public virtual void showSolutionToStart(bool show)
	{
		if(playerPrefsManager.GetIsSolutionBought(MainMenu.currentWorld, MainMenu.currentLevel) == 0)
		{
			float fade_time;
			float r;
			if (show)
			{
				// fade_time counts from second 1 of the cycle, so r = fade_time-1 is 0 at second 2
				// and 1 at second 3. The fade-out goes from 1 at second 8 to 0 at second 9.
				fade_time = Time.realtimeSinceStartup - (start_time_solution + 1);
				r = 0;
				if (fade_time >= 2) r = 1;
				else r = fade_time-1;
			}
			else
			{
				fade_time = Time.realtimeSinceStartup - (start_time_solution + 8);
				r = 1;
				if (fade_time < 1) r -= fade_time;
				else r = 0;
			}
			GUI.color = new Color(1,1,1,r);
			GUI.matrix = Matrix4x4.identity;
			
			// Spending a solution marks it bought for this level, so from then on the pause and
			// fail menus offer it as a free review.
			if (PlayerPrefs.GetInt("solutionsLeft") > 0) 
			{
				
				buttonstyle.normal.background = (Texture2D)tex_playbg;
	            if(GUI.Button(rect_button_buy_solutions_start, "", buttonstyle))
				{
					// A click during the fade-out is ignored, because only the show(true) phase
					// acts.
					if(show)
					{
						AudioSource.PlayClipAtPoint(click_clip, transform.position);
						
			            PlayerPrefs.SetInt("solutionsLeft", PlayerPrefs.GetInt("solutionsLeft") - 1);
			            playerPrefsManager.SetIsSolutionBought(MainMenu.currentWorld, MainMenu.currentLevel, 1);
			            
			            Time.timeScale = 1;
						state = 3;
						bannerHidden = false;
						advert_was_showed = false;
						Application.LoadLevel(Application.loadedLevelName);
						
						string flurryEvent3 = "Level-SolutionShow";
						string flurryParams3 =  "Params#"+"Start"+"-"+LocaleManager.getLiteral("NAME_WORLD_" + (MainMenu.currentWorld+1)) +"-Level_"+MainMenu.currentLevel;
						flurryManager.LogFlurryEventWithParams(flurryEvent3,flurryParams3);
					}
         		}
                MainMenu.showLabel(rect_button_buy_solutions_start.x, rect_button_buy_solutions_start.y, rect_button_buy_solutions_start.width, rect_button_buy_solutions_start.height, 30, LocaleManager.getLiteral("SHOW_SOLUTION"));
				
       		}
       		else 
       		{
	        	buttonstyle.normal.background = (Texture2D)tex_playbg;
	            if(GUI.Button(rect_button_buy_solutions_start, "", buttonstyle))
				{
					if(show)
					{
						string flurryEvent3 = "Level-Solution-Purchase-Message";
						string flurryParams3 =  "Params#"+LocaleManager.getLiteral("NAME_WORLD_" + (MainMenu.currentWorld+1)) +"-Level_"+MainMenu.currentLevel;
						flurryManager.LogFlurryEventWithParams(flurryEvent3,flurryParams3);
						
						AudioSource.PlayClipAtPoint(click_clip, transform.position);
						alerta_buttons = true;
						is_buying_solution = true;
						Time.timeScale = 0;
						createAlerta(LocaleManager.getLiteral("NO_MORE_SOLUTIONS"));
					}
            	}
            	MainMenu.showLabel(rect_button_buy_solutions_start.x, rect_button_buy_solutions_start.y, rect_button_buy_solutions_start.width, rect_button_buy_solutions_start.height, 30, LocaleManager.getLiteral("SHOW_SOLUTION"));
			}
		}
	}
	
	/// <summary>
	/// Offers a speed control on the start screen until one is bought for this level. Once one is
	/// spent here, it draws the small speed selector instead.
	/// </summary>
	public virtual void showSlowMotionToStart(bool show)
	{
		MainMenu.default_anchor = TextAnchor.MiddleCenter;
		// A speed control bought in an earlier attempt hides both the offer and the selector here,
		// because speedControlUnlockedInToStart starts false after each load.
		if (playerPrefsManager.GetIsSpeedSelectorBought(MainMenu.currentWorld, MainMenu.currentLevel) == 0 && !speedControlUnlockedInToStart)
		{
			float fade_time;
			float r;
			if (show)
			{
				// r = fade_time-1 is 0 at 1 s and 1 at 2 s. The fade-out runs from 7 s to 8 s.
				fade_time = Time.realtimeSinceStartup - start_time_slowmotion;
				r = 0;
				if (fade_time >= 2) r = 1;
				else r = fade_time-1;
			}
			else
			{
				fade_time = Time.realtimeSinceStartup - (start_time_slowmotion + 7);
				r = 1;
				if (fade_time < 1) r -= fade_time;
				else r = 0;
			}
			GUI.color = new Color(1,1,1,r);
			GUI.matrix = Matrix4x4.identity;
			
			// Spending one marks the speed selector bought for this level and switches this screen
			// to the selector.
			if (PlayerPrefs.GetInt("slowMotionsLeft") > 0) {
				buttonstyle.normal.background = (Texture2D)tex_playbg;
	            if(GUI.Button(rect_button_buy_slow_motions_start, "", buttonstyle))
				{
					if(show)
					{
						AudioSource.PlayClipAtPoint(click_clip, transform.position);
						
						PlayerPrefs.SetInt("slowMotionsLeft", PlayerPrefs.GetInt("slowMotionsLeft") - 1);
						playerPrefsManager.SetIsSpeedSelectorBought(MainMenu.currentWorld, MainMenu.currentLevel, 1);
						
						string flurryEvent3 = "Level-SpeedControl";
						string flurryParams3 =  "Params#"+"Start"+"-"+LocaleManager.getLiteral("NAME_WORLD_" + (MainMenu.currentWorld+1)) +"-Level_"+MainMenu.currentLevel;
						flurryManager.LogFlurryEventWithParams(flurryEvent3,flurryParams3);
						speedControlUnlockedInToStart = true;
					}
				}
                MainMenu.showLabel(rect_button_buy_slow_motions_start.x, rect_button_buy_slow_motions_start.y, rect_button_buy_slow_motions_start.width, rect_button_buy_slow_motions_start.height, 30, LocaleManager.getLiteral("CONTROL_SPEED"));
			}
			else {
				buttonstyle.normal.background = (Texture2D)tex_playbg;
	            if(GUI.Button(rect_button_buy_slow_motions_start, "", buttonstyle))
				{
					if(show)
					{
						string flurryEvent3 = "Level-Speed-Purchase-Message";
						string flurryParams3 =  "Params#"+LocaleManager.getLiteral("NAME_WORLD_" + (MainMenu.currentWorld+1)) +"-Level_"+MainMenu.currentLevel;
						flurryManager.LogFlurryEventWithParams(flurryEvent3,flurryParams3);
						
						AudioSource.PlayClipAtPoint(click_clip, transform.position);
						alerta_buttons = true;
						is_buying_slow_motion = true;
						Time.timeScale = 0;
						createAlerta(LocaleManager.getLiteral("NO_MORE_SLOW_MOTIONS"));
					}
            	}
            	MainMenu.showLabel(rect_button_buy_slow_motions_start.x, rect_button_buy_slow_motions_start.y, rect_button_buy_slow_motions_start.width, rect_button_buy_slow_motions_start.height, 30, LocaleManager.getLiteral("CONTROL_SPEED"));
			}
		}
		else if(speedControlUnlockedInToStart) {
			// Minus acts only from -30 upwards and plus only up to 30, so the value stays within
			// -40..40 in steps of 10. Taps here are not added to speed_taps.
			GUI.color = new Color(1,1,1,1);
			int incrementValue = 10;
			currentSpeedSelectorValue = playerPrefsManager.GetCurrentSpeedLevel(MainMenu.currentWorld, MainMenu.currentLevel);
			
			buttonstyle.normal.background = (Texture2D)tex_selector_min;
            if(GUI.Button(new Rect(rect_Slow_Level.x*0.94f, rect_Slow_Level.y*1.5f, rect_Slow_Level.width*0.7f, rect_Slow_Level.height*0.7f), "", buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				// The new value is stored per level, and OnGUI applies it once play starts.
				if(currentSpeedSelectorValue>=-30){
					currentSpeedSelectorValue -= incrementValue;
					playerPrefsManager.SetCurrentSpeedLevel(MainMenu.currentWorld, MainMenu.currentLevel, (int)currentSpeedSelectorValue);
				}
        	}
            MainMenu.showLabel(rect_Slow_Level.x, rect_Slow_Level.y, rect_Slow_Level.width, rect_Slow_Level.height, 28, currentSpeedSelectorValue+"%");
			
			buttonstyle.normal.background = (Texture2D)tex_selector_plus;
            if(GUI.Button(new Rect(rect_Slow_Level.x*1.09f, rect_Slow_Level.y*1.5f, rect_Slow_Level.width*0.7f, rect_Slow_Level.height*0.7f), "", buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				if(currentSpeedSelectorValue<=30){
					currentSpeedSelectorValue += incrementValue;
					playerPrefsManager.SetCurrentSpeedLevel(MainMenu.currentWorld, MainMenu.currentLevel, (int)currentSpeedSelectorValue);
				}
        	}
		}
	}
	
	/// <summary>
	/// Loads the world's button texture on every call, then draws it with the world name.
	/// </summary>
	public virtual void showTextureCurrentWorld(int world)
	{
		Texture tex = (Texture) Resources.Load("Worlds/"+LevelSelection.LevelButton[world]);
		buttonstyle.normal.background = (Texture2D)tex;
		GUI.Button(rect_button_current_world, "", buttonstyle);
		
		MainMenu.default_anchor = TextAnchor.MiddleCenter;
		MainMenu.showLabel(rect_button_current_world.x*0.65f, Screen.height*0.075f, rect_button_current_world.width, 
			Screen.height*0.1f, 36, LocaleManager.getLiteral("NAME_WORLD_"+(world+1)));
	}
	
	/// <summary>
	/// Three cases. A solution already bought for this level replays for free. Otherwise one stored
	/// solution is spent and replayed. With none left, the purchase alert opens with time frozen.
	/// </summary>
	public virtual void showButtonSolution(int w)
	{
		where = w;
		MainMenu.default_anchor = TextAnchor.MiddleCenter;
		// The free replay reloads in state 3 with timeScale 1, which Start keeps for the replay.
		if (playerPrefsManager.GetIsSolutionBought(MainMenu.currentWorld, MainMenu.currentLevel) != 0)
		{
			buttonstyle.normal.background = (Texture2D)tex_playbg;
            if(GUI.Button(rect_button_buy_solutions, "", buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				Time.timeScale = 1;
				state = 3;
				bannerHidden = false;
				advert_was_showed = false;
				Application.LoadLevel(Application.loadedLevelName);
				
				string flurryEvent3 = "Level-SolutionReview";
				string flurryParams3 =  "Params#"+getWhere(where)+"-"+LocaleManager.getLiteral("NAME_WORLD_" + (MainMenu.currentWorld+1)) +"-Level_"+MainMenu.currentLevel;
				flurryManager.LogFlurryEventWithParams(flurryEvent3,flurryParams3);
			}
			
			// Some platform builds use the VIEW_SOLUTION label instead of REVIEW_SOLUTION.
			if(GlobalData.isAmazon || GlobalData.isBigFishPC || GlobalData.isPCVersion)
				MainMenu.showLabel(rect_button_buy_solutions.x, rect_button_buy_solutions.y, rect_button_buy_solutions.width, rect_button_buy_solutions.height, 30, LocaleManager.getLiteral("VIEW_SOLUTION"));
			else
				MainMenu.showLabel(rect_button_buy_solutions.x, rect_button_buy_solutions.y, rect_button_buy_solutions.width, rect_button_buy_solutions.height, 30, LocaleManager.getLiteral("REVIEW_SOLUTION"));
		}
		else if (PlayerPrefs.GetInt("solutionsLeft") > 0) {
			// Spending a solution takes one from solutionsLeft and marks it bought, so later
			// visits replay it for free.
			buttonstyle.normal.background = (Texture2D)tex_playbg;
            if(GUI.Button(rect_button_buy_solutions, "", buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				PlayerPrefs.SetInt("solutionsLeft", PlayerPrefs.GetInt("solutionsLeft") - 1);
                playerPrefsManager.SetIsSolutionBought(MainMenu.currentWorld, MainMenu.currentLevel, 1);
                
				Time.timeScale = 1;
				state = 3;
				bannerHidden = false;
				advert_was_showed = false;
				Application.LoadLevel(Application.loadedLevelName);
				
				string flurryEvent3 = "Level-SolutionShow";
				string flurryParams3 =  "Params#"+getWhere(where)+"-"+LocaleManager.getLiteral("NAME_WORLD_" + (MainMenu.currentWorld+1)) +"-Level_"+MainMenu.currentLevel;
				flurryManager.LogFlurryEventWithParams(flurryEvent3,flurryParams3);
			}
			MainMenu.showLabel(rect_button_buy_solutions.x, rect_button_buy_solutions.y, rect_button_buy_solutions.width, rect_button_buy_solutions.height, 30, LocaleManager.getLiteral("SHOW_SOLUTION"));
			
			// Unlimited owners see +99 instead of the large stored count.
			if(PlayerPrefs.GetInt("solutionsUnlimited") == 1)
				MainMenu.showLabel(rect_button_buy_solutions.x*1.22f, rect_button_buy_solutions.y*1.05f, 
					rect_button_buy_solutions.width, rect_button_buy_solutions.height, 20, 
					LocaleManager.getLiteral("LEFT_SOLUTIONS", "solutions_left", "+99"));
			else
				MainMenu.showLabel(rect_button_buy_solutions.x*1.21f, rect_button_buy_solutions.y*1.05f, 
					rect_button_buy_solutions.width, rect_button_buy_solutions.height, 20, 
					LocaleManager.getLiteral("LEFT_SOLUTIONS", "solutions_left", ""+PlayerPrefs.GetInt("solutionsLeft")));
		}
		else {
			// With no solutions left, a click opens the purchase alert. Update then buys the
			// choice and returns to the pause screen.
			buttonstyle.normal.background = (Texture2D)tex_playbg;
            if(GUI.Button(rect_button_buy_solutions, "", buttonstyle))
			{
				string flurryEvent3 = "Level-Solution-Purchase-Message";
				string flurryParams3 =  "Params#"+LocaleManager.getLiteral("NAME_WORLD_" + (MainMenu.currentWorld+1)) +"-Level_"+MainMenu.currentLevel;
				flurryManager.LogFlurryEventWithParams(flurryEvent3,flurryParams3);
				
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				alerta_buttons = true;
				is_buying_solution = true;
				Time.timeScale = 0;
				createAlerta(LocaleManager.getLiteral("NO_MORE_SOLUTIONS"));
			}
			MainMenu.showLabel(rect_button_buy_solutions.x, rect_button_buy_solutions.y, rect_button_buy_solutions.width, rect_button_buy_solutions.height, 30, LocaleManager.getLiteral("SHOW_SOLUTION"));
		}
	}
	
	
	/// <summary>
	/// Three cases. A skip already bought for this level is reused for free. Otherwise one stored
	/// skip is spent. With none left, the purchase alert opens. It is drawn over the next button's
	/// rect.
	/// </summary>
	public virtual void showButtonSkip(int w)
	{
		where = w;
		MainMenu.default_anchor = TextAnchor.MiddleCenter;
		// Both skip paths mark the level as completed when it never was, reset the tries count and
		// hold the move to the next level until the advert closes.
		if (playerPrefsManager.GetIsSkipBought(MainMenu.currentWorld, MainMenu.currentLevel) != 0)
		{
			buttonstyle.normal.background = (Texture2D)tex_next;
            if(GUI.Button(rect_button_next, "", buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				
				// A skipped level counts as completed with 0 stars (stored 1) only when it was
				// never completed, so an earlier better result is kept.
				int current_previous_stars = PlayerPrefs.GetInt("LevelComplete_"+MainMenu.currentWorld+"_"+MainMenu.currentLevel, 0);
				if(current_previous_stars == 0)
				{
					PlayerPrefs.SetInt("LevelComplete_"+MainMenu.currentWorld+"_"+MainMenu.currentLevel, 1);
					current_previous_stars = 1;
					PlayerPrefs.Save();
				}
				
				PlayerPrefs.SetInt("TriesLevel_"+MainMenu.currentWorld+"_"+MainMenu.currentLevel, 1);
				PlayerPrefs.Save();
				
				string flurryEvent3 = "Level-Skip";
				string flurryParams3 =  "Params#"+getWhere(where)+"-"+LocaleManager.getLiteral("NAME_WORLD_" + (MainMenu.currentWorld+1)) +"-Level_"+MainMenu.currentLevel;
				flurryManager.LogFlurryEventWithParams(flurryEvent3,flurryParams3);
				
				skipLevel = true;
				advert_was_showed = false;
				show_advert_plugin = true;
				load_next = true;
				
				if(advertPluginScript && GlobalData.enableAds==1)
				{
					advertPluginScript.ShowAdvert();
					mobileIntegration.hideAd();
				}
				
			}
			MainMenu.showLabel(rect_button_next.x-rect_button_next.width/2, rect_button_next.y+rect_button_next.height*0.6f, 
				rect_button_next.width*2, rect_button_next.height*0.5f, 22, LocaleManager.getLiteral("SKIP_LEVEL"));
				
	    }
		else if (PlayerPrefs.GetInt("skipsLeft") > 0) {
			// Spending a skip marks it bought for this level, so a later visit skips for free.
			buttonstyle.normal.background = (Texture2D)tex_next;
            if(GUI.Button(rect_button_next, "", buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				
				PlayerPrefs.SetInt("skipsLeft", PlayerPrefs.GetInt("skipsLeft") - 1);
                playerPrefsManager.SetIsSkipBought(MainMenu.currentWorld, MainMenu.currentLevel, 1);
                
                int current_previous_stars = PlayerPrefs.GetInt("LevelComplete_"+MainMenu.currentWorld+"_"+MainMenu.currentLevel, 0);
				if(current_previous_stars == 0)
				{
					PlayerPrefs.SetInt("LevelComplete_"+MainMenu.currentWorld+"_"+MainMenu.currentLevel, 1);
					current_previous_stars = 1;
					PlayerPrefs.Save();
				}
				
				PlayerPrefs.SetInt("TriesLevel_"+MainMenu.currentWorld+"_"+MainMenu.currentLevel, 1);
				PlayerPrefs.Save();
				
				string flurryEvent3 = "Level-Skip";
				string flurryParams3 =  "Params#"+getWhere(where)+"-"+LocaleManager.getLiteral("NAME_WORLD_" + (MainMenu.currentWorld+1)) +"-Level_"+MainMenu.currentLevel;
				flurryManager.LogFlurryEventWithParams(flurryEvent3,flurryParams3);
				
				skipLevel = true;
				advert_was_showed = false;
				show_advert_plugin = true;
				load_next = true;
				
				if(advertPluginScript && GlobalData.enableAds==1)
				{
					advertPluginScript.ShowAdvert();
					mobileIntegration.hideAd();
				}
			}
			// Unlimited owners see +99 in the label instead of the stored count.
			if(PlayerPrefs.GetInt("skipsUnlimited") == 1)
				MainMenu.showLabel(rect_button_next.x-rect_button_next.width/2, rect_button_next.y+rect_button_next.height*0.6f, 
					rect_button_next.width*2, rect_button_next.height*0.5f, 22, LocaleManager.getLiteral("SPEND_SKIP", "skips_left", "+99"));
			else
				MainMenu.showLabel(rect_button_next.x-rect_button_next.width/2, rect_button_next.y+rect_button_next.height*0.6f, 
					rect_button_next.width*2, rect_button_next.height*0.5f, 22, LocaleManager.getLiteral("SPEND_SKIP", "skips_left", ""+PlayerPrefs.GetInt("skipsLeft")));
				
			
		}
		else {
			// With no skips left, a click opens the purchase alert for skips, with time frozen.
			buttonstyle.normal.background = (Texture2D)tex_next;
            if(GUI.Button(rect_button_next, "", buttonstyle))
			{
				string flurryEvent3 = "Level-Skips-Purchase-Message";
				string flurryParams3 =  "Params#"+LocaleManager.getLiteral("NAME_WORLD_" + (MainMenu.currentWorld+1)) +"-Level_"+MainMenu.currentLevel;
				flurryManager.LogFlurryEventWithParams(flurryEvent3,flurryParams3);
				
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				alerta_buttons = true;
				is_buying_skip = true;
				Time.timeScale = 0;
				createAlerta(LocaleManager.getLiteral("NO_MORE_SKIPS"));
			}
			MainMenu.showLabel(rect_button_next.x-rect_button_next.width/2, rect_button_next.y+rect_button_next.height*0.6f, 
					rect_button_next.width*2, rect_button_next.height*0.5f, 22, LocaleManager.getLiteral("SKIP_LEVEL"));
			
		}
	}
	
	/// <summary>
	/// Pause and fail version of the speed control. When it is bought, it shows a labelled minus
	/// and plus selector; when stored controls remain, it spends one to unlock; with none left, it
	/// opens the purchase alert.
	/// </summary>
	public virtual void showButtonSlow(int w)
	{
		where = w;
		int incrementValue = 10;
		MainMenu.default_anchor = TextAnchor.MiddleCenter;
		
		// The selector reloads the stored value on each pass, so the displayed percent always
		// matches the saved level value.
		if (playerPrefsManager.GetIsSpeedSelectorBought(MainMenu.currentWorld, MainMenu.currentLevel) != 0)
		{
			currentSpeedSelectorValue = playerPrefsManager.GetCurrentSpeedLevel(MainMenu.currentWorld, MainMenu.currentLevel);
			
			buttonstyle.normal.background = (Texture2D)tex_selector_min;
            if(GUI.Button(new Rect(rect_Slow.x*0.88f, rect_Slow.y*1.04f, rect_Slow.width*0.8f, rect_Slow.height*0.8f), "", buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				// Bounds: minus acts from -30 upwards and plus up to 30, keeping the value within
				// -40..40. Each accepted tap counts towards speed_taps.
				if(currentSpeedSelectorValue>=-30){
					currentSpeedSelectorValue -= incrementValue;
					speed_taps += 1;
					playerPrefsManager.SetCurrentSpeedLevel(MainMenu.currentWorld, MainMenu.currentLevel, (int)currentSpeedSelectorValue);
				}
        	}
        	MainMenu.showLabel(rect_Slow.x*0.955f, rect_Slow.y*0.85f, 
					rect_Slow.width*1.6f, rect_Slow.height, 22, LocaleManager.getLiteral("CHOOSE_SPEED"));
            MainMenu.showLabel(rect_Slow.x, rect_Slow.y, rect_Slow.width, rect_Slow.height, 30, currentSpeedSelectorValue+"%");
			
			buttonstyle.normal.background = (Texture2D)tex_selector_plus;
            if(GUI.Button(new Rect(rect_Slow.x*1.15f, rect_Slow.y*1.04f, rect_Slow.width*0.8f, rect_Slow.height*0.8f), "", buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				if(currentSpeedSelectorValue<=30){
					currentSpeedSelectorValue += incrementValue;
					speed_taps += 1;
					playerPrefsManager.SetCurrentSpeedLevel(MainMenu.currentWorld, MainMenu.currentLevel, (int)currentSpeedSelectorValue);
				}
			}
		}
		else if (PlayerPrefs.GetInt("slowMotionsLeft") > 0) {
			// Unlocking spends one control and only marks it bought. The selector appears on the
			// next pass, and the speed applies once play resumes.
			buttonstyle.normal.background = (Texture2D)tex_playbg;
            if(GUI.Button(rect_button_buy_slow_motions, "", buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				
				PlayerPrefs.SetInt("slowMotionsLeft", PlayerPrefs.GetInt("slowMotionsLeft") - 1);
                playerPrefsManager.SetIsSpeedSelectorBought(MainMenu.currentWorld, MainMenu.currentLevel, 1);
                
                string flurryEvent3 = "Level-SpeedControl";
				string flurryParams3 =  "Params#"+getWhere(where)+"-"+LocaleManager.getLiteral("NAME_WORLD_" + (MainMenu.currentWorld+1)) +"-Level_"+MainMenu.currentLevel;
				flurryManager.LogFlurryEventWithParams(flurryEvent3,flurryParams3);

			}
			MainMenu.showLabel(rect_button_buy_slow_motions.x, rect_button_buy_slow_motions.y, rect_button_buy_slow_motions.width, rect_button_buy_slow_motions.height, 30, LocaleManager.getLiteral("CONTROL_SPEED"));
			
			if(PlayerPrefs.GetInt("slowMotionsUnlimited") == 1)
				MainMenu.showLabel(rect_button_buy_slow_motions.x*1.22f, rect_button_buy_slow_motions.y*1.05f, 
					rect_button_buy_slow_motions.width, rect_button_buy_slow_motions.height, 20, 
					LocaleManager.getLiteral("LEFT_SELECTORS", "selectors_left", "+99"));
			else
				MainMenu.showLabel(rect_button_buy_slow_motions.x*1.21f, rect_button_buy_slow_motions.y*1.05f, 
					rect_button_buy_slow_motions.width, rect_button_buy_slow_motions.height, 20, 
					LocaleManager.getLiteral("LEFT_SELECTORS", "selectors_left", ""+PlayerPrefs.GetInt("slowMotionsLeft")));
		}
		else {
			buttonstyle.normal.background = (Texture2D)tex_playbg;
            if(GUI.Button(rect_button_buy_slow_motions, "", buttonstyle))
			{
				string flurryEvent3 = "Level-Speed-Purchase-Message";
				string flurryParams3 =  "Params#"+LocaleManager.getLiteral("NAME_WORLD_" + (MainMenu.currentWorld+1)) +"-Level_"+MainMenu.currentLevel;
				flurryManager.LogFlurryEventWithParams(flurryEvent3,flurryParams3);
				
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				alerta_buttons = true;
				is_buying_slow_motion = true;
				Time.timeScale = 0;
				createAlerta(LocaleManager.getLiteral("NO_MORE_SLOW_MOTIONS"));
			}
            MainMenu.showLabel(rect_button_buy_slow_motions.x, rect_button_buy_slow_motions.y, rect_button_buy_slow_motions.width, rect_button_buy_slow_motions.height, 30, LocaleManager.getLiteral("CONTROL_SPEED"));
		}
		
	}
	
	
	/// <summary>
	/// In-play speed selector, drawn only once a speed control is bought for this level. Changes
	/// take effect on the next OnGUI pass through the time-scale mapping.
	/// </summary>
	public virtual void showButtonSlowIntoLevel()
	{
		int incrementValue = 10;
		MainMenu.default_anchor = TextAnchor.MiddleCenter;
		
		if (playerPrefsManager.GetIsSpeedSelectorBought(MainMenu.currentWorld, MainMenu.currentLevel) != 0)
		{
			currentSpeedSelectorValue = playerPrefsManager.GetCurrentSpeedLevel(MainMenu.currentWorld, MainMenu.currentLevel);
			
			buttonstyle.normal.background = (Texture2D)tex_selector_min;
            if(GUI.Button(new Rect(rect_Slow_Level.x*0.94f, rect_Slow_Level.y*1.5f, rect_Slow_Level.width*0.7f, rect_Slow_Level.height*0.7f), "", buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				if(currentSpeedSelectorValue>=-30){
					currentSpeedSelectorValue -= incrementValue;
					speed_taps += 1;
					playerPrefsManager.SetCurrentSpeedLevel(MainMenu.currentWorld, MainMenu.currentLevel, (int)currentSpeedSelectorValue);
				}
        	}
            MainMenu.showLabel(rect_Slow_Level.x, rect_Slow_Level.y, rect_Slow_Level.width, rect_Slow_Level.height, 28, currentSpeedSelectorValue+"%");
			
			buttonstyle.normal.background = (Texture2D)tex_selector_plus;
            if(GUI.Button(new Rect(rect_Slow_Level.x*1.09f, rect_Slow_Level.y*1.5f, rect_Slow_Level.width*0.7f, rect_Slow_Level.height*0.7f), "", buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				if(currentSpeedSelectorValue<=30){
					currentSpeedSelectorValue += incrementValue;
					speed_taps += 1;
					playerPrefsManager.SetCurrentSpeedLevel(MainMenu.currentWorld, MainMenu.currentLevel, (int)currentSpeedSelectorValue);
				}
			}
			
		}
	}
	
	
	/// <summary>
	/// Shop button. When everything is unlocked it is drawn at half alpha and does nothing.
	/// Otherwise it decrements MainMenu.currentLevel, calls MainMenu.goToShop and loads intro_level
	/// asynchronously.
	/// </summary>
	public virtual void showButtonShop(int w)
	{
		where = w;
		MainMenu.default_anchor = TextAnchor.MiddleCenter;
		
		buttonstyle.normal.background = (Texture2D)tex_playbg;
        // GUI.color is lowered only in the unlocked case, so it is restored only in that case at
        // the end.
        if(PlayerPrefs.GetInt("Everything_Unlocked")==1)
        {
			GUI.color = new Color(1,1,1,0.5f);
        }
        if(GUI.Button(rect_button_full_version, "", buttonstyle))
		{
			AudioSource.PlayClipAtPoint(click_clip, transform.position);
			if(PlayerPrefs.GetInt("Everything_Unlocked")!=1){
				// Setting async makes OnGUI show only the loading label and makes Update skip its
				// work from now on.
				MainMenu.currentLevel--;
				MainMenu.goToShop();
				async = Application.LoadLevelAsync("intro_level");
			}
		}
		MainMenu.showLabel(rect_button_full_version.x, rect_button_full_version.y, rect_button_full_version.width, rect_button_full_version.height, 46, LocaleManager.getLiteral("SHOP"));
		
		buttonstyle.normal.background = (Texture2D)tex_gold;
		GUI.Button(new Rect(rect_button_full_version.x*2.4f, rect_button_full_version.y*1.14f, 
			rect_button_full_version.width*0.26f, rect_button_full_version.height*0.72f), "", buttonstyle);
		
        if(PlayerPrefs.GetInt("Everything_Unlocked")==1)
        {
			GUI.color = new Color(1,1,1,1);
        }
	}
	
	/// <summary>
	/// Same layout as the shop button, for the full-version purchase. It is dimmed and inactive
	/// once all worlds are unlocked, and its label depends on whether the build is a paid version.
	/// </summary>
	public virtual void showButtonFullVersion(int w)
	{
		where = w;
		MainMenu.default_anchor = TextAnchor.MiddleCenter;
		
		if(MainMenu.allWorldsUnlocked())
        {
			GUI.color = new Color(1,1,1,0.5f);
        }
		buttonstyle.normal.background = (Texture2D)tex_playbg;
        if(GUI.Button(rect_button_full_version, "", buttonstyle))
		{
			AudioSource.PlayClipAtPoint(click_clip, transform.position);
			
			if(!MainMenu.allWorldsUnlocked()){
				MainMenu.goToPurchaseFullVersion();
				async = Application.LoadLevelAsync("intro_level");
			}
		}
		if(GlobalData.isPaidAndroidVersion || GlobalData.isPaidIOSVersion)
			MainMenu.showLabel(rect_button_full_version.x, rect_button_full_version.y, rect_button_full_version.width, rect_button_full_version.height, 28, LocaleManager.getLiteral("MORE_LEVELS"));
		else
			MainMenu.showLabel(rect_button_full_version.x, rect_button_full_version.y, rect_button_full_version.width, rect_button_full_version.height, 28, LocaleManager.getLiteral("FULL_VERSION"));
		
		buttonstyle.normal.background = (Texture2D)tex_gold;
		GUI.Button(new Rect(rect_button_full_version.x*2.4f, rect_button_full_version.y*1.14f, 
			rect_button_full_version.width*0.26f, rect_button_full_version.height*0.72f), "", buttonstyle);
		
        if(MainMenu.allWorldsUnlocked())
        {
			GUI.color = new Color(1,1,1,1);
        }
	}
	
	
	
	/// <summary>
	/// Any other code returns null, which string concatenation turns into an empty tag.
	/// </summary>
	public static string getWhere(int w){
		switch (w) {
			case 1:
				return "Complete";
            case 2:
				return "Paused";
            case 3:
				return "Fail";
			default:
				return null;
		}
	}
		
	/// <summary>
	/// Default layout: no image, a panel 80% of the width wide, 10% from the left, with its bottom
	/// edge at 96% of the height.
	/// </summary>
	public static void createTutorialText(string t)
	{
		createTutorialText(t, null);
	}

	/// <summary>
	/// The panel's bottom edge sits at posY times the screen height: y = posY·H - h, where h keeps
	/// the texture's aspect ratio at the requested width.
	/// </summary>
	public static void createTutorialText(string t, Texture i, float posX, float posY, float width)
	{
		// The texture and panel rect are computed only while tutorial_tex is null. Because both
		// are static, later calls with another posX, posY or width keep the first layout.
		if(tutorial_tex == null)
		{
			tutorial_tex = (Texture) Resources.Load("Textures/tutorial_bg");
			float h = tutorial_tex.height*Screen.width*width/tutorial_tex.width;
			tutorial_rect = new Rect(Screen.width*posX, Screen.height*posY-h, Screen.width*width, h);
		}

		// The image is as tall as the panel, keeps its own aspect ratio, starts 1% of the panel
		// width in from the left edge and rises 20% of the panel height above the panel's top.
		if(i != null)
		{
			tutorial_img_rect2 = new Rect(
				tutorial_rect.xMin+tutorial_rect.width*0.01f, tutorial_rect.yMin-tutorial_rect.height*0.2f, 
				tutorial_rect.height*1.0f*i.width/i.height, tutorial_rect.height*1.0f);
			tutorial_img = i;
		}
		else
		{
			tutorial_img = null;
		}

		// Posting text restarts the five-second timer, and it turns the panel on even if it was
		// hidden.
		tutorial_text = t;
		tutorial_time = Time.realtimeSinceStartup;
		tutorial_on = true;
	}

	public static void createTutorialText(string t, Texture i)
	{
		createTutorialText(t, i, 0.1f, 0.96f, 0.8f);
	}

	/// <summary>
	/// Only turns the panel off; the text and image stay for the next showing.
	/// </summary>
	public static void destroyTutorial()
	{
		tutorial_on = false;
	}

	/// <summary>
	/// Draws the panel while tutorial_on is set. With hide true it switches off five seconds after
	/// posting, yet still draws in the pass that turns it off.
	/// </summary>
	public static void showTutorialText(bool hide)
	{
		if(tutorial_on)
		{
			float time = Time.realtimeSinceStartup - tutorial_time;
			// With hide false, as on the start screen, the panel stays up until destroyTutorial
			// runs.
			if (time > 5)
				if (hide)
					tutorial_on = false;
			GUI.DrawTexture(tutorial_rect, tutorial_tex);
			if(tutorial_img != null)
			{
				MainMenu.showLabel(tutorial_rect.x+tutorial_rect.width*0.1f, tutorial_rect.y, tutorial_rect.width*0.9f, tutorial_rect.height, 34, tutorial_text);
				GUI.DrawTexture(tutorial_img_rect2, tutorial_img);
			}
			else
				MainMenu.showLabel(tutorial_rect.x, tutorial_rect.y, tutorial_rect.width, tutorial_rect.height, 34, tutorial_text);
		}
	}
	
	/// <summary>
	/// Returns 1 to 3 for a world unlocked through MainMenu, consuming that notice. Otherwise it
	/// returns the id of one consumed purchase after crediting its PlayerPrefs counts and flags, or
	/// -1 when there is none.
	/// </summary>
	public static int CheckInApps(){
		// Setting the notice back to None makes each world unlock report only once.
		if(MainMenu.worldRecentlyUnlocked == "World_1_Unlocked"){
            MainMenu.worldRecentlyUnlocked = "None";
            return 1;
        }
        else if(MainMenu.worldRecentlyUnlocked == "World_2_Unlocked"){
            MainMenu.worldRecentlyUnlocked = "None";
            return 2;
        }
        else if(MainMenu.worldRecentlyUnlocked == "World_3_Unlocked"){
            MainMenu.worldRecentlyUnlocked = "None";
            return 3;
        }
        else if(inApp.consumePurchaseIfPurchased(4)){
        	// Each call credits at most one purchase, checked in this fixed order, so a second
        	// pending purchase waits for a later call.
        	PlayerPrefs.SetInt("solutionsLeft", PlayerPrefs.GetInt("solutionsLeft") + GlobalData.numInAppsSolutionsPackage);
            return 4;
        }
        
        else if(inApp.consumePurchaseIfPurchased(5)){
        	PlayerPrefs.SetInt("slowMotionsLeft", PlayerPrefs.GetInt("slowMotionsLeft") + GlobalData.numInAppsSlowMotionsPackage);
            return 5;
        }
        
        else if(inApp.consumePurchaseIfPurchased(7)){
        	PlayerPrefs.SetInt("skipsLeft", PlayerPrefs.GetInt("skipsLeft") + GlobalData.numInAppsSkipsPackage);
            return 7;
        }
        
        else if(inApp.consumePurchaseIfPurchased(8)){
        	PlayerPrefs.SetInt("solutionsLeft", PlayerPrefs.GetInt("solutionsLeft") + GlobalData.numInAppsSolutionsPackageMedium);
            return 8;
        }
        
        else if(inApp.consumePurchaseIfPurchased(9)){
        	PlayerPrefs.SetInt("solutionsLeft", PlayerPrefs.GetInt("solutionsLeft") + GlobalData.numInAppsSolutionsPackageLarge);
            return 9;
        }
        
        else if(inApp.consumePurchaseIfPurchased(10)){
        	// Unlimited products store 99999 as the count and set the unlimited flag, which the
        	// buttons show as +99.
        	PlayerPrefs.SetInt("solutionsLeft", 99999);
        	PlayerPrefs.SetInt("solutionsUnlimited", 1);
            return 10;
        }
        
        else if(inApp.consumePurchaseIfPurchased(11)){
        	PlayerPrefs.SetInt("slowMotionsLeft", PlayerPrefs.GetInt("slowMotionsLeft") + GlobalData.numInAppsSlowMotionsPackageMedium);
            return 11;
        }
        else if(inApp.consumePurchaseIfPurchased(12)){
        	PlayerPrefs.SetInt("slowMotionsLeft", PlayerPrefs.GetInt("slowMotionsLeft") + GlobalData.numInAppsSlowMotionsPackageLarge);
            return 12;
        }
        else if(inApp.consumePurchaseIfPurchased(13)){
        	PlayerPrefs.SetInt("slowMotionsLeft", 99999);
        	PlayerPrefs.SetInt("slowMotionsUnlimited", 1);
            return 13;
        }
        
        else if(inApp.consumePurchaseIfPurchased(14)){
        	PlayerPrefs.SetInt("skipsLeft", PlayerPrefs.GetInt("skipsLeft") + GlobalData.numInAppsSkipsPackageMedium);
            return 14;
        }
        else if(inApp.consumePurchaseIfPurchased(15)){
        	PlayerPrefs.SetInt("skipsLeft", PlayerPrefs.GetInt("skipsLeft") + GlobalData.numInAppsSkipsPackageLarge);
            return 15;
        }
        else if(inApp.consumePurchaseIfPurchased(16)){
        	PlayerPrefs.SetInt("skipsLeft", 99999);
        	PlayerPrefs.SetInt("skipsUnlimited", 1);
            return 16;
        }
        
        else if(inApp.consumePurchaseIfPurchased(17)){
        	// Ids 17 to 20 add one regular package of each item and unlock world 1, world 2, world
        	// 3 or all three.
        	PlayerPrefs.SetInt("solutionsLeft", PlayerPrefs.GetInt("solutionsLeft") + GlobalData.numInAppsSolutionsPackage);
        	PlayerPrefs.SetInt("slowMotionsLeft", PlayerPrefs.GetInt("slowMotionsLeft") + GlobalData.numInAppsSlowMotionsPackage);
        	PlayerPrefs.SetInt("skipsLeft", PlayerPrefs.GetInt("skipsLeft") + GlobalData.numInAppsSkipsPackage);
        	PlayerPrefs.SetInt("World_1_Unlocked", 1);
            return 17;
        }
        else if(inApp.consumePurchaseIfPurchased(18)){
        	PlayerPrefs.SetInt("solutionsLeft", PlayerPrefs.GetInt("solutionsLeft") + GlobalData.numInAppsSolutionsPackage);
        	PlayerPrefs.SetInt("slowMotionsLeft", PlayerPrefs.GetInt("slowMotionsLeft") + GlobalData.numInAppsSlowMotionsPackage);
        	PlayerPrefs.SetInt("skipsLeft", PlayerPrefs.GetInt("skipsLeft") + GlobalData.numInAppsSkipsPackage);
        	PlayerPrefs.SetInt("World_2_Unlocked", 1);
            return 18;
        }
        else if(inApp.consumePurchaseIfPurchased(19)){
        	PlayerPrefs.SetInt("solutionsLeft", PlayerPrefs.GetInt("solutionsLeft") + GlobalData.numInAppsSolutionsPackage);
        	PlayerPrefs.SetInt("slowMotionsLeft", PlayerPrefs.GetInt("slowMotionsLeft") + GlobalData.numInAppsSlowMotionsPackage);
        	PlayerPrefs.SetInt("skipsLeft", PlayerPrefs.GetInt("skipsLeft") + GlobalData.numInAppsSkipsPackage);
        	PlayerPrefs.SetInt("World_3_Unlocked", 1);
            return 19;
        }
        else if(inApp.consumePurchaseIfPurchased(20)){
        	PlayerPrefs.SetInt("solutionsLeft", PlayerPrefs.GetInt("solutionsLeft") + GlobalData.numInAppsSolutionsPackage);
        	PlayerPrefs.SetInt("slowMotionsLeft", PlayerPrefs.GetInt("slowMotionsLeft") + GlobalData.numInAppsSlowMotionsPackage);
        	PlayerPrefs.SetInt("skipsLeft", PlayerPrefs.GetInt("skipsLeft") + GlobalData.numInAppsSkipsPackage);
        	PlayerPrefs.SetInt("World_1_Unlocked", 1);
        	PlayerPrefs.SetInt("World_2_Unlocked", 1);
        	PlayerPrefs.SetInt("World_3_Unlocked", 1);
            return 20;
        }
        
        else if(inApp.consumePurchaseIfPurchased(21)){
        	PlayerPrefs.SetInt("solutionsLeft", PlayerPrefs.GetInt("solutionsLeft") + GlobalData.numInAppsSolutionsPackage);
        	PlayerPrefs.SetInt("slowMotionsLeft", PlayerPrefs.GetInt("slowMotionsLeft") + GlobalData.numInAppsSlowMotionsPackage);
        	PlayerPrefs.SetInt("skipsLeft", PlayerPrefs.GetInt("skipsLeft") + GlobalData.numInAppsSkipsPackage);
            return 21;
        }
        else if(inApp.consumePurchaseIfPurchased(22)){
        	PlayerPrefs.SetInt("solutionsLeft", PlayerPrefs.GetInt("solutionsLeft") + GlobalData.numInAppsSolutionsPackageMedium);
        	PlayerPrefs.SetInt("slowMotionsLeft", PlayerPrefs.GetInt("slowMotionsLeft") + GlobalData.numInAppsSlowMotionsPackageMedium);
        	PlayerPrefs.SetInt("skipsLeft", PlayerPrefs.GetInt("skipsLeft") + GlobalData.numInAppsSkipsPackageMedium);
            return 22;
        }
        else if(inApp.consumePurchaseIfPurchased(23)){
        	PlayerPrefs.SetInt("solutionsLeft", PlayerPrefs.GetInt("solutionsLeft") + GlobalData.numInAppsSolutionsPackageLarge);
        	PlayerPrefs.SetInt("slowMotionsLeft", PlayerPrefs.GetInt("slowMotionsLeft") + GlobalData.numInAppsSlowMotionsPackageLarge);
        	PlayerPrefs.SetInt("skipsLeft", PlayerPrefs.GetInt("skipsLeft") + GlobalData.numInAppsSkipsPackageLarge);
            return 23;
        }
        
        else if(inApp.consumePurchaseIfPurchased(24)){//all
        	// Id 24 unlocks every world, sets all unlimited flags and Everything_Unlocked, and
        	// fills every count with 99999.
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
            return 24;
        }
		// No notice and no consumed purchase.
		return -1;
	}
	
	/// <summary>
	/// Only shows the alert. The caller sets alerta_buttons and the is_buying flag beforehand, and
	/// OnGUI hides the level screens while the alert is visible.
	/// </summary>
	public virtual void createAlerta(string text)
	{
		alerta_text = text;
		alerta_visible = true;
	}
	
	/// <summary>
	/// alerta_result and the is_buying flags are left untouched here, because Update reads them
	/// afterwards to start the purchase.
	/// </summary>
	public virtual void closeAlerta()
	{
		alerta_visible = false;
		alerta_buttons = false;
	}
	
	/// <summary>
	/// Draws the alert at the end of every OnGUI pass, over the backdrop. The text box has a 20%
	/// margin: it spans 60% of the width from 20% across, and runs from 15% down for 40% of the
	/// height.
	/// </summary>
	public virtual void showAlerta()
	{
		if(alerta_visible)
		{
			GUI.enabled = true;
			//Dibujamos en el centro un BG para la alerta
			
			buttonstyle.normal.background = (Texture2D)tex_pausebg;
			GUI.Box(rect_bg, "", buttonstyle);
			GUI.color = new Color(1,1,1,1);
				
			float margin = 0.2f;
			MainMenu.showLabel(Screen.width*margin, Screen.height*(margin*0.75f), 
				Screen.width*(1-2*margin), Screen.height*(1-3*margin), 40, alerta_text);
			
				
			buttonstyle.normal.background = null;
			showAlertaWindow();
		}
	}
	
	/// <summary>
	/// A plain alert has a single next button that closes it. A purchase alert offers a package,
	/// the unlimited version or no.
	/// </summary>
	public virtual void showAlertaWindow()
	{
		if(!alerta_buttons)
		{
			
			buttonstyle.normal.background = (Texture2D)tex_next;
			if(GUI.Button(rect_next , "" , buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				closeAlerta();
			}
		}
		else
		{
			// The pack label uses the GlobalData package size of the item being bought, followed
			// by the item's name.
			if(is_buying_solution){
				literal_5 = ""+GlobalData.numInAppsSolutionsPackage+" x "+LocaleManager.getLiteral("SOLUTIONS");
				literal_unlimited = LocaleManager.getLiteral("UNLIMITED")+" "+ LocaleManager.getLiteral("SOLUTIONS");
			}
			else if(is_buying_slow_motion){
				literal_5 = ""+GlobalData.numInAppsSlowMotionsPackage+" x "+LocaleManager.getLiteral("SPEED_CONTROLS");
				literal_unlimited = LocaleManager.getLiteral("UNLIMITED")+" "+ LocaleManager.getLiteral("SPEED_CONTROLS");
			}
			else if(is_buying_skip){
				literal_5 = ""+GlobalData.numInAppsSkipsPackage+" "+LocaleManager.getLiteral("SKIPS");
				literal_unlimited = LocaleManager.getLiteral("UNLIMITED")+" "+ LocaleManager.getLiteral("SKIPS");
			}
			buttonstyle.normal.background = (Texture2D)tex_purchase; //5 solutions
			// Both buy buttons only record the choice and close the alert; Update then calls
			// inApp.purchase with the matching id.
			if(GUI.Button(rect_5_purchase , "" , buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				
				alerta_result = true;
				unlimited_purchase = false;
				
				closeAlerta();
			}
			MainMenu.showLabel(rect_5_purchase.x, rect_5_purchase.y, rect_5_purchase.width, rect_5_purchase.height, 40, literal_5);
			
			buttonstyle.normal.background = (Texture2D)tex_purchase; //Unlimited solutions
			if(GUI.Button(rect_unlimited_purchase , "" , buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				
				alerta_result = true;
				unlimited_purchase = true;
				
				closeAlerta();
			}
			MainMenu.showLabel(rect_unlimited_purchase.x, rect_unlimited_purchase.y, rect_unlimited_purchase.width, rect_unlimited_purchase.height, 40, literal_unlimited);
			
			buttonstyle.normal.background = (Texture2D)tex_no; //no
			
			// Declining clears the item's flag and returns to the pause screen. Time stays frozen,
			// as the alert left it.
			if(GUI.Button(rect_no , "" , buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				alerta_result = false;
				
				closeAlerta();
				if(is_buying_solution){
					is_buying_solution = false;
					state = 2;
				}
				else if(is_buying_slow_motion){
					is_buying_slow_motion = false;
					state = 2;
				}
				else if(is_buying_skip){
					is_buying_skip = false;
					state = 2;
				}
			}
		}
	}
	
	/// <summary>
	/// Credits a purchase reported by its product id string and logs it. Packs add the GlobalData
	/// package sizes, unlimited ids set the flag and a large count, level packs also unlock worlds,
	/// and an id that matches none of these is only logged.
	/// </summary>
	public virtual void didCompleteTransaction(string productID)
    {
		string flurryEvent10 = "Shop-ItemBought";
		string flurryParams10 =  "Params#"+productID;
		flurryManager.LogFlurryEventWithParams(flurryEvent10,flurryParams10);
		
		// The checks are separate ifs, but each compares against a different id, so at most one
		// branch runs.
		if(productID == "tt_iap_solution")
            PlayerPrefs.SetInt("solutionsLeft", PlayerPrefs.GetInt("solutionsLeft") + GlobalData.numInAppsSolutionsPackage);
            
		if(productID == "tt_iap_slowmotion")
			PlayerPrefs.SetInt("slowMotionsLeft", PlayerPrefs.GetInt("slowMotionsLeft") + GlobalData.numInAppsSlowMotionsPackage);
			
		if(productID == "tt_iap_skip_level")
            PlayerPrefs.SetInt("skipsLeft", PlayerPrefs.GetInt("skipsLeft") + GlobalData.numInAppsSkipsPackage);
            
		if(productID == "tt_iap_solution_20")
            PlayerPrefs.SetInt("solutionsLeft", PlayerPrefs.GetInt("solutionsLeft") + GlobalData.numInAppsSolutionsPackageMedium);
            
		if(productID == "tt_iap_solution_45")
            PlayerPrefs.SetInt("solutionsLeft", PlayerPrefs.GetInt("solutionsLeft") + GlobalData.numInAppsSolutionsPackageLarge);
            
		if(productID == "tt_iap_solution_unlimited")
    	{
    		PlayerPrefs.SetInt("solutionsLeft", 9999);
    		PlayerPrefs.SetInt("solutionsUnlimited", 1);
    	}
    	if(productID == "tt_iap_slowmotion_20")
            PlayerPrefs.SetInt("slowMotionsLeft", PlayerPrefs.GetInt("slowMotionsLeft") + GlobalData.numInAppsSlowMotionsPackageMedium);
		if(productID == "tt_iap_slowmotion_45")
            PlayerPrefs.SetInt("slowMotionsLeft", PlayerPrefs.GetInt("slowMotionsLeft") + GlobalData.numInAppsSlowMotionsPackageLarge);
		
		if(productID == "tt_iap_slowmotion_unlimited")
    	{
    		PlayerPrefs.SetInt("slowMotionsLeft", 9999);
    		PlayerPrefs.SetInt("slowMotionsUnlimited", 1);
    	}
    	
    	if(productID == "tt_iap_skip_level_20")
        	PlayerPrefs.SetInt("skipsLeft", PlayerPrefs.GetInt("skipsLeft") + GlobalData.numInAppsSkipsPackageMedium);
         if(productID == "tt_iap_skip_level_45")
        	PlayerPrefs.SetInt("skipsLeft", PlayerPrefs.GetInt("skipsLeft") + GlobalData.numInAppsSkipsPackageLarge);
        
        if(productID == "tt_iap_skip_level_unlimited")
    	{
    		PlayerPrefs.SetInt("skipsLeft", 9999);
    		PlayerPrefs.SetInt("skipsUnlimited", 1);
    	}
         
        if(productID == "tt_iap_uk_level_pack_i")
        {
        	PlayerPrefs.SetInt("solutionsLeft", PlayerPrefs.GetInt("solutionsLeft") + GlobalData.numInAppsSolutionsPackage);
        	PlayerPrefs.SetInt("slowMotionsLeft", PlayerPrefs.GetInt("slowMotionsLeft") + GlobalData.numInAppsSlowMotionsPackage);
        	PlayerPrefs.SetInt("skipsLeft", PlayerPrefs.GetInt("skipsLeft") + GlobalData.numInAppsSkipsPackage);
        	PlayerPrefs.SetInt("World_1_Unlocked", 1);
        }
		if(productID == "tt_iap_aussie_level_pack_i")
		{
        	PlayerPrefs.SetInt("solutionsLeft", PlayerPrefs.GetInt("solutionsLeft") + GlobalData.numInAppsSolutionsPackage);
        	PlayerPrefs.SetInt("slowMotionsLeft", PlayerPrefs.GetInt("slowMotionsLeft") + GlobalData.numInAppsSlowMotionsPackage);
        	PlayerPrefs.SetInt("skipsLeft", PlayerPrefs.GetInt("skipsLeft") + GlobalData.numInAppsSkipsPackage);
        	PlayerPrefs.SetInt("World_2_Unlocked", 1);
		}  
        if(productID == "tt_iap_germany_level_pack_i")
        {
        	PlayerPrefs.SetInt("solutionsLeft", PlayerPrefs.GetInt("solutionsLeft") + GlobalData.numInAppsSolutionsPackage);
        	PlayerPrefs.SetInt("slowMotionsLeft", PlayerPrefs.GetInt("slowMotionsLeft") + GlobalData.numInAppsSlowMotionsPackage);
        	PlayerPrefs.SetInt("skipsLeft", PlayerPrefs.GetInt("skipsLeft") + GlobalData.numInAppsSkipsPackage);
        	PlayerPrefs.SetInt("World_3_Unlocked", 1);
        }
        if(productID == "tt_iap_3_countries_level_pack_i")
        {
        	PlayerPrefs.SetInt("solutionsLeft", PlayerPrefs.GetInt("solutionsLeft") + GlobalData.numInAppsSolutionsPackage);
        	PlayerPrefs.SetInt("slowMotionsLeft", PlayerPrefs.GetInt("slowMotionsLeft") + GlobalData.numInAppsSlowMotionsPackage);
        	PlayerPrefs.SetInt("skipsLeft", PlayerPrefs.GetInt("skipsLeft") + GlobalData.numInAppsSkipsPackage);
        	PlayerPrefs.SetInt("World_1_Unlocked", 1);
        	PlayerPrefs.SetInt("World_2_Unlocked", 1);
        	PlayerPrefs.SetInt("World_3_Unlocked", 1);
        }
        if(productID == "tt_iap_value_pack")
        {
        	PlayerPrefs.SetInt("solutionsLeft", PlayerPrefs.GetInt("solutionsLeft") + GlobalData.numInAppsSolutionsPackage);
        	PlayerPrefs.SetInt("slowMotionsLeft", PlayerPrefs.GetInt("slowMotionsLeft") + GlobalData.numInAppsSlowMotionsPackage);
        	PlayerPrefs.SetInt("skipsLeft", PlayerPrefs.GetInt("skipsLeft") + GlobalData.numInAppsSkipsPackage);
        }
        if(productID == "tt_iap_extra_value_pack")
        {
        	PlayerPrefs.SetInt("solutionsLeft", PlayerPrefs.GetInt("solutionsLeft") + GlobalData.numInAppsSolutionsPackageMedium);
        	PlayerPrefs.SetInt("slowMotionsLeft", PlayerPrefs.GetInt("slowMotionsLeft") + GlobalData.numInAppsSlowMotionsPackageMedium);
        	PlayerPrefs.SetInt("skipsLeft", PlayerPrefs.GetInt("skipsLeft") + GlobalData.numInAppsSkipsPackageMedium);
        }
        if(productID == "tt_iap_super_value_pack")
        {
        	PlayerPrefs.SetInt("solutionsLeft", PlayerPrefs.GetInt("solutionsLeft") + GlobalData.numInAppsSolutionsPackageLarge);
        	PlayerPrefs.SetInt("slowMotionsLeft", PlayerPrefs.GetInt("slowMotionsLeft") + GlobalData.numInAppsSlowMotionsPackageLarge);
        	PlayerPrefs.SetInt("skipsLeft", PlayerPrefs.GetInt("skipsLeft") + GlobalData.numInAppsSkipsPackageLarge);
        }
        if(productID == "tt_iap_ultimate_value_pack_i")
        {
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
    }
	
	/// <summary>
	/// Reads the tries count once per level load and caches it. It returns true on tries 4, 7, 10
	/// and so on: for tries 4, (4-1)%3 is 0; for tries 2 or 1, it is false.
	/// </summary>
	public static bool showTutorialHelp(){
		if(!get_info_tutorial_help){
			tries_help = PlayerPrefs.GetInt("TriesLevel_"+MainMenu.currentWorld+"_"+MainMenu.currentLevel,1);
			get_info_tutorial_help = true;
		}
		return tries_help>1 && (tries_help - 1)%3 == 0;
	}
	
	/// <summary>
	/// Ends whichever of the two timed events opened in Start has not ended yet, tagging it as a
	/// level exit. The flags make repeated calls, from OnGUI and OnDestroy, end each event once.
	/// </summary>
	public virtual void EndFlurryTimedEvents(){
		if(!flurryLevelCompletedCalled)
		{
			string flurryEventLCT = "Level-Complete-Timed2";
			string flurryParamsLCT =  "Params#"+LocaleManager.getLiteral("NAME_WORLD_" + (MainMenu.currentWorld+1)) +"-Level_"+MainMenu.currentLevel+"-LevelExit";
			flurryManager.EndTimeEventWithParams(flurryEventLCT,flurryParamsLCT);
			flurryLevelCompletedCalled = true;
		}
		
		if(!flurryLevelFailedCalled)
		{
			string flurryEventLCT = "Level-Fail";
			string flurryParamsLCT =  "Params#" + LocaleManager.getLiteral("NAME_WORLD_" + (MainMenu.currentWorld+1)) + "-Level_"+MainMenu.currentLevel+"-LevelExit-NumTaps-" + num_clicks;
			flurryManager.EndTimeEventWithParams(flurryEventLCT,flurryParamsLCT);
			flurryLevelFailedCalled = true;
		}
	}
}

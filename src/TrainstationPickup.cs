/*
 * Runs a train station that holds queues of colored passengers and boards them onto a matching
 * train. Start finds the child rails and the highlight plane, then spawns the passenger prefabs in
 * rows that turn with the station. When a locomotive of a color with passengers still waiting
 * enters the trigger, the rails are set to brake. Update then boards one passenger every two
 * seconds while the train stands still. A click (OnMouseUp) releases the brake and is recorded by
 * SolutionRecorder. OnGUI draws a bobbing arrow and tutorial text, with one branch for running
 * play and one for when time is stopped.
 */
using UnityEngine;
[System.Serializable]
public class TrainstationPickup : MonoBehaviour {
	public GameObject[] PassengerPrefabs;
	public int[] num_passengers;
	private Transform[] vias;
	private TrainMovement train;
	private HighlightPlane high;
	private GameObject[,] passenger_queue;
	/// <summary>
	/// Indexed by train.color - 1, so train colors 1 to 4 map onto the four rows of
	/// passenger_queue.
	/// </summary>
	private int[]		num_passengers_earned = new int[4];
	private float		time_last_passenger;
	
	public AudioClip 	passenger_clip;
	public AudioClip 	bipbip_clip;

	//FLECHA
	public bool		showFlecha	= false;
	public float	desp_x_arrow = 0.5f;
	public float	desp_y_arrow = 1.4f;
	public string 	Info_tutorial = string.Empty;
	bool			started_tutorial = false;
	bool			destroy_tutorial = true;
	bool			get_tries_tutorial = false;
	static Texture flecha_tex;
	static Texture flecha_tut;
	Rect flecha_rect;
	float flecha_rect_y;
	bool showing_flecha;
	float start_time;
	bool started;
	
	//Tutorial
	static public int guiDepth = 1;
	private int tries=1;
	private int cw=0;
	private int cl=1;
	private int lastColor;
	
	//For solution recording
	SolutionRecorder solutionRecorder;

	//publi 
	public static GameObject advertPlugin;
	private AdvertPlugin advertPluginScript;

	float start_time_time_to_repopulate;
	
	public virtual void  Start (){
		if(showFlecha){
			started = false;
			showing_flecha = false;
			get_tries_tutorial = false;
			
			if(flecha_tex == null) {
				flecha_tex = (Texture) Resources.Load ("Textures/flecha");
				flecha_tut = (Texture) Resources.Load ("Textures/flecha3");
			}
			// The arrow is 12% of the screen width and keeps the texture's aspect ratio. For
			// example, on a 1000 px wide screen with a 64x128 texture it is 120 by 240 px.
			flecha_rect = new Rect(0, 0, Screen.width * 0.12f, (Screen.width * 0.12f) * flecha_tex.height / flecha_tex.width);
			start_time = Time.time;
		}
		
		// The station expects no more than three children tagged "via", because the array has room
		// for only three.
		vias = new Transform[3];
		int count_via = 0;
		time_last_passenger = Time.time;
		foreach (Transform t in transform) {
			if(t.tag == "via"){
				vias[count_via] = t;
				count_via++;
			}else{
				if(t.name == "hilight_plane"){
					high = t.GetComponent<HighlightPlane>();
					high.setDisabled();
				}
			}
		}
		foreach(Transform c in vias) {
			Railway_1x1 via = c.GetComponent<Railway_1x1>();
			via.setSemaforo(null);
			via.setFrenando(false);
		}
		train = null;
		// Four passenger types by three slots, so num_passengers may have at most four entries,
		// each no greater than 3.
		passenger_queue = new GameObject[4, 3];
		for(int passengerType=0 ; passengerType<num_passengers.Length ; passengerType++ ){
			for(int passengerCount=0 ; passengerCount<num_passengers[passengerType] ; passengerCount++){
				var new_passenger = GameObject.Instantiate(PassengerPrefabs[passengerType], new Vector3(0,0,0), 
                    Quaternion.Euler(-90, transform.rotation.eulerAngles.y, 0)) as GameObject;
				// Rows step back 1.5 units and columns are 2 units apart, then both are turned by
				// the station's Y angle. For example, type 1 and count 2 give pos_x = -1 and pos_y
				// = 1, which at 0° places the passenger at x - 1, z + 1.
				var pos_y = (passengerCount * -1.5f) + 4;
				var pos_x = (passengerType * 2) - 3;
				new_passenger.transform.position =
					new Vector3(transform.position.x + pos_x * Mathf.Cos(Mathf.Deg2Rad * transform.rotation.eulerAngles.y) + pos_y * Mathf.Sin(Mathf.Deg2Rad * transform.rotation.eulerAngles.y), 
								1.602107f,
								transform.position.z + pos_y * Mathf.Cos(Mathf.Deg2Rad * transform.rotation.eulerAngles.y) + pos_x * Mathf.Sin(Mathf.Deg2Rad * transform.rotation.eulerAngles.y));
				passenger_queue[passengerType, passengerCount] = new_passenger;
			}
		}
		
		// Needs an object named "Main Camera" that carries a SolutionRecorder, because OnMouseUp
		// calls it without a check.
		solutionRecorder = GameObject.Find("Main Camera").GetComponent(typeof(SolutionRecorder)) as SolutionRecorder;

		advertPlugin = GameObject.FindWithTag("advertPlugin");
		if(advertPlugin) advertPluginScript = advertPlugin.GetComponent("AdvertPlugin") as AdvertPlugin;

		start_time_time_to_repopulate = Time.realtimeSinceStartup;
	}

	public virtual void  OnGUI (){
		GUI.depth = guiDepth;
		
		// Fades the GUI in over the first second after the level starts. At tista = 0.75, alpha =
		// (0.75 - 0.5) * 2 = 0.5.
		float tista = Time.realtimeSinceStartup - WorldUpdater.start_time;
		float alpha = 1;
		if(tista < 1)
			alpha = (tista-0.5f)*2;
		else
			alpha = 1;
		GUI.color = new Color(1,1,1, alpha);
		GUI.matrix = Matrix4x4.identity;
		
		if(Time.timeScale > 0){
			// destroy_tutorial starts true, so the first running frame clears any tutorial text.
			// The stopped-time branch sets it true again after creating its text, so that text is
			// cleared once play resumes.
			if(destroy_tutorial){
				WorldUpdater.destroyTutorial();
				destroy_tutorial = false;
			}
			if(showing_flecha && WorldUpdater.state != 3){
				// Finds the station's screen point once. GUI y runs downward, so the code uses
				// Screen.height - v.y.
				if(!started){
					GameObject camera = GameObject.Find("Main Camera");
					Vector3 v = camera.camera.WorldToScreenPoint( transform.position );
					flecha_rect.x = v.x - flecha_rect.width*desp_x_arrow;
					flecha_rect.y = Screen.height-v.y - flecha_rect.height*desp_y_arrow;
					flecha_rect_y = flecha_rect.y;
					WorldUpdater.createTutorialText(LocaleManager.getLiteral("TUTORIAL_STATION"));
					started = true;
				}
				// Bobs by 1% of screen height. This branch uses Time.time, while the stopped
				// branch uses realtimeSinceStartup, because Time.time does not advance at
				// timeScale 0.
				flecha_rect.y = flecha_rect_y + Screen.height*0.01f*Mathf.Cos(Time.time*10);
				GUI.DrawTexture(flecha_rect, flecha_tex);
			}
		}else if(Info_tutorial != string.Empty && WorldUpdater.state == 0 && WorldUpdater.tutorial_help == false && (!advertPluginScript || !advertPluginScript.getMenuIsShowing())){
			cw = MainMenu.currentWorld;
			cl = MainMenu.currentLevel;
			if(!get_tries_tutorial){
				// Reads the per-level tries count once, and it defaults to 1 if none is stored.
				tries = PlayerPrefs.GetInt("TriesLevel_" + cw + "_" + cl, 1);
				get_tries_tutorial = true;
			}
			if(!started_tutorial){
				GameObject camera = GameObject.Find("Main Camera");
				Vector3 v = camera.camera.WorldToScreenPoint( transform.position );
				flecha_rect.x = v.x - flecha_rect.width*desp_x_arrow;
				flecha_rect.y = Screen.height-v.y - flecha_rect.height*desp_y_arrow;
				flecha_rect_y = flecha_rect.y;
				WorldUpdater.createTutorialText(LocaleManager.getLiteral(Info_tutorial));
				started_tutorial = true;
				destroy_tutorial = true;
			}
			WorldUpdater.showTutorialText(false);
			
			flecha_rect.y = flecha_rect_y + Screen.height*0.01f*Mathf.Cos(Time.realtimeSinceStartup*10);
			GUI.DrawTexture(flecha_rect, flecha_tut);
			
			float tiempo_desde_inicio = Time.realtimeSinceStartup - WorldUpdater.start_time;
			
			// In world 1, level 5, the tutorial text is replaced once four seconds have passed
			// since the level started.
			if(cw == 1 && cl == 5 && tiempo_desde_inicio > 4){
				WorldUpdater.tutorial_text = LocaleManager.getLiteral("TUTORIAL_MODERN_6");
			}
		}
	}

	public virtual void Update(){
		// Boards one passenger only if the train has stopped, has a color, that color still has
		// passengers waiting, and two seconds have passed since the last boarding (or since
		// Start). For example, with num_passengers[1] = 3 and earned 0, slot [1,0] is hidden,
		// earned becomes 1, and slots 1 and 2 move by the -1.5 step.
		if(train != null && train.vel_act == 0 && train.color > 0 && num_passengers_earned[train.color-1] < num_passengers[train.color-1] && Time.time - time_last_passenger > 2){
			AudioSource.PlayClipAtPoint(passenger_clip, transform.position);
			passenger_queue[train.color-1, num_passengers_earned[train.color-1]].SetActiveRecursively(false);
			num_passengers_earned[train.color-1] = num_passengers_earned[train.color-1] + 1;
			for(int c = num_passengers_earned[train.color-1]; c<num_passengers[train.color-1] ; c++){
				iTween.MoveBy(passenger_queue[train.color-1, c], new Vector3(0,-1.5f,0), 1);
			}
			WorldUpdater.passengers_earned[train.color-1] = WorldUpdater.passengers_earned[train.color-1] + 1;
			time_last_passenger = Time.time;
			// When the last passenger of this color boards, the arrow is armed, the beep plays and
			// the highlight blinks.
			if(num_passengers[train.color-1] - num_passengers_earned[train.color-1] == 0){
				if(showFlecha) showing_flecha = true;
				AudioSource.PlayClipAtPoint(bipbip_clip, transform.position);
				high.blink();
			}
		}

		// The flag is reset before the call so the restart acts as exactly one click.
		if(train != null && train.restart_mov){
			train.restart_mov = false;
			OnMouseUp();
		}
	}

	public virtual void stopFlecha (){
		showing_flecha = false;
		WorldUpdater.destroyTutorial();
	}

	public virtual void OnTriggerEnter (Collider other){
		if(other.tag == "Player"){
			var temp_train = other.GetComponent<TrainMovement>();
			// Wagons are ignored. A locomotive is always stored, but it only brakes if its color
			// still has passengers waiting.
			if(temp_train.is_wagon == false){
				train = temp_train;
				if(train.color > 0 && num_passengers_earned[train.color-1] < num_passengers[train.color-1]){
					setFrenando(true);
					train.is_in_station = true;
					high.setEnabled();
				}
			}
		}
	}

	public virtual void OnTriggerExit (Collider other){
		if(other.tag == "Player"){
			var temp_train = other.GetComponent<TrainMovement>();
			// Only the locomotive clears the train and the brake, while any Player collider,
			// wagons included, turns the highlight off.
			if(temp_train.is_wagon == false){
				train = null;
				setFrenando(false);
				temp_train.is_in_station = false;
			}
			high.setDisabled();
		}
	}

	public virtual void OnMouseUp (){
		// Clicks count only with a train present and no recorded solution playing. Otherwise the
		// highlight shows an error.
		if(train != null && !solutionRecorder.IsPlayingSolution()){
			DoOnMouseUp();
			solutionRecorder.AddClick(this.gameObject.name, transform.position, Time.realtimeSinceStartup - WorldUpdater.start_time);
		} else {
			high.setError();
		}
	}
	
	/// <summary>
	/// Carries out a click's effect without recording it.
	/// </summary>
	public virtual void DoOnMouseUp(){
		WorldUpdater.num_clicks++;
		setFrenando(false);
		high.setClick();
		stopFlecha();
	}

	public virtual void setFrenando (bool fr){
		// The brake state goes to every rail the station found.
		foreach(Transform via in vias){
			via.GetComponent<Railway_1x1>().setFrenando(fr);
		}
	}
}

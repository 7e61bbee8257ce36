/*
 * Draws a bobbing arrow texture with localized tutorial text. Start turns a screen fraction and an
 * anchor into a rect whose width is 12% of the screen. Each OnGUI then takes one of two paths.
 * While time runs and showFlecha is set, it shows the alert arrow on a game-time delay. Otherwise,
 * in state 0 with no help or advert menu showing, it shows the tutorial arrow on a real-time
 * delay. Flags kept across frames make each text get created once and destroyed once.
 */
using UnityEngine;
[System.Serializable]
public class TutorialFlechaAlerta : MonoBehaviour {
	public bool showFlecha = false;
	public int delayFlecha = 1;
	public float delayFlecha_tutorial = 1;
	public Texture flecha_tex;
	public float position_x;
	public float position_y;
	public TextAnchor flecha_anchor;
	public string alert_text;
	public bool show_tutorial = true;
	public string alert_text_tutorial;
	Rect flecha_rect;
	float flecha_rect_y;
	bool showing_flecha;
	bool showing_flecha_tutorial;
	float flecha_w;
	float flecha_h;
	float start_time;
	bool started;
	bool started2;
	bool started_tutorial;
	bool destroy_tutorial;
	//Tutorial
	static public int guiDepth = 1;
	private int cw=0;
	private int cl=1;

	//publi 
	public static GameObject advertPlugin;
	private AdvertPlugin advertPluginScript;

	public virtual void  Start (){
		started = false;
		showing_flecha = false;
		started_tutorial = false;
		showing_flecha_tutorial = false;
	
		// position_x and position_y are fractions of the screen size.
		float tmpposition_x = position_x * Screen.width;
		float tmpposition_y = position_y * Screen.height;
	
		flecha_w = Screen.width * 0.12f;
		// Height keeps the texture's aspect ratio, so flecha_tex must be assigned before Start
		// runs.
		flecha_h = flecha_w * flecha_tex.height / flecha_tex.width;
	
		// Shifts the rect so that the point given by the anchor sits at the position. For
		// LowerCenter at (0.5, 0.5) on a 1000x600 screen with a 120x60 arrow, the point is (500,
		// 300) and the rect origin is (440, 240).
		if(flecha_anchor == TextAnchor.LowerCenter){
			tmpposition_x -= flecha_w/2;
			tmpposition_y -= flecha_h;
		}else if(flecha_anchor == TextAnchor.LowerLeft){
			tmpposition_x -= 0;
			tmpposition_y -= flecha_h;
		}else if(flecha_anchor == TextAnchor.LowerRight){
			tmpposition_x -= flecha_w;
			tmpposition_y -= flecha_h;
		}else if(flecha_anchor == TextAnchor.MiddleCenter){
			tmpposition_x -= flecha_w/2;
			tmpposition_y -= flecha_h/2;
		}else if(flecha_anchor == TextAnchor.MiddleLeft){
			tmpposition_x -= 0;
			tmpposition_y -= flecha_h/2;
		}else if(flecha_anchor == TextAnchor.MiddleRight){
			tmpposition_x -= flecha_w;
			tmpposition_y -= flecha_h/2;
		}else if(flecha_anchor == TextAnchor.UpperCenter){
			tmpposition_x -= flecha_w/2;
			tmpposition_y -= 0;
		}else if(flecha_anchor == TextAnchor.UpperLeft){
			tmpposition_x -= 0;
			tmpposition_y -= 0;
		}else if(flecha_anchor == TextAnchor.UpperRight){
			tmpposition_x -= flecha_w;
			tmpposition_y -= 0;
		}
		// The size repeats flecha_w and flecha_h, so it matches the size used for the anchor
		// offset.
		flecha_rect = new Rect(tmpposition_x, tmpposition_y, Screen.width * 0.12f, (Screen.width * 0.12f) * flecha_tex.height / flecha_tex.width);

		// Both flags are armed here, but the alert branch also needs showFlecha.
		showing_flecha = true;
		showing_flecha_tutorial = true;

		advertPlugin = GameObject.FindWithTag("advertPlugin");
		if(advertPlugin) advertPluginScript = advertPlugin.GetComponent("AdvertPlugin") as AdvertPlugin;
	}
	
	
	public virtual void  OnGUI (){
		GUI.depth = guiDepth;
		
		// Same fade-in as the other tutorial scripts: invisible before 0.5 real seconds after
		// level start, fully opaque from 1 second on.
		float tista = Time.realtimeSinceStartup - WorldUpdater.start_time;
		float alpha = 1;
		if(tista < 1)
			alpha = (tista-0.5f)*2;
		else
			alpha = 1;
		GUI.color = new Color(1,1,1, alpha);
		GUI.matrix = Matrix4x4.identity;
		
		// The arrow appears after delayFlecha seconds of game time and stays for 4 seconds. Then
		// showing_flecha stays false and this branch is never taken again.
		if(Time.timeScale > 0 && showFlecha && showing_flecha && WorldUpdater.state != 3){
			// Removes text left by the paused branch once play resumes.
			if(destroy_tutorial){
				WorldUpdater.destroyTutorial();
				destroy_tutorial = false;
			}
			// The delay counts from the first frame this branch runs, not from Start.
			if(!started){
				start_time = Time.time;
				started = true;
			}
			if(Time.time-start_time > delayFlecha){
				if(!started2){
					// Captures the base y once, so the bobbing does not drift.
					flecha_rect_y = flecha_rect.y;
					WorldUpdater.createTutorialText(LocaleManager.getLiteral(alert_text));
					started2 = true;
				}
				flecha_rect.y = flecha_rect_y + Screen.height*0.01f*Mathf.Cos(Time.time*10);
				GUI.DrawTexture(flecha_rect, flecha_tex);
			}
			if(Time.time-start_time > delayFlecha + 4) showing_flecha = false;
		}else if(show_tutorial) if(WorldUpdater.state == 0 && WorldUpdater.tutorial_help == false && (!advertPluginScript || !advertPluginScript.getMenuIsShowing())){
			cw = MainMenu.currentWorld;
			cl = MainMenu.currentLevel;
			float tiempo_desde_inicio = Time.realtimeSinceStartup - WorldUpdater.start_time;
			// Real time is used because this path mostly runs while timeScale is 0, when Time.time
			// stands still.
			if(tiempo_desde_inicio > delayFlecha_tutorial){
				if(!started_tutorial){
					flecha_rect_y = flecha_rect.y;
					// An empty text skips creation, but the flags are still set, so any existing
					// text is destroyed later.
					if(alert_text_tutorial != string.Empty)
						WorldUpdater.createTutorialText(LocaleManager.getLiteral(alert_text_tutorial));
					started_tutorial = true;
					destroy_tutorial = true;
				}
				flecha_rect.y = flecha_rect_y + Screen.height*0.01f*Mathf.Cos(Time.realtimeSinceStartup*10);
				GUI.DrawTexture(flecha_rect, flecha_tex);
			}
			if(alert_text_tutorial != string.Empty)
				WorldUpdater.showTutorialText(false);
		}else if(destroy_tutorial){
			WorldUpdater.destroyTutorial();
			destroy_tutorial = false;
		}
	}
}

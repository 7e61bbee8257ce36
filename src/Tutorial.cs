/*
 * Shows a localized tutorial text while time is stopped, WorldUpdater.state is 0, no help is open
 * and the ad menu is not showing, and clears it once after play resumes. In some world 0 levels
 * the text is replaced after four or five seconds.
 */
using UnityEngine;
[System.Serializable]
public class Tutorial : MonoBehaviour {
	public string Info = string.Empty;
	bool started_tutorial = false;
	bool destroy_tutorial = false;
	int tries = 1;
	bool get_tries_tutorial = false;
	//Tutorial
	static public int guiDepth = 1;
	private int cw = 0;
	private int cl = 1;

	//publi 
	public static GameObject advertPlugin;
	private AdvertPlugin advertPluginScript;

	public virtual void  Start (){
		advertPlugin = GameObject.FindWithTag("advertPlugin");
		if(advertPlugin) advertPluginScript = advertPlugin.GetComponent("AdvertPlugin") as AdvertPlugin;
	}

	public virtual void  OnGUI (){
		GUI.depth = guiDepth;
		
		// Same fade-in as the station: alpha rises from 0 at half a second to 1 at one second.
		float tista = Time.realtimeSinceStartup - WorldUpdater.start_time;
		float alpha = 1;
		if(tista < 1)
			alpha = (tista-0.5f)*2;
		else
			alpha = 1;
		GUI.color = new Color(1,1,1, alpha);
		GUI.matrix = Matrix4x4.identity;
		
		if(Time.timeScale > 0){
			// destroy_tutorial starts false here and is set only after a tutorial has started, so
			// resumed play clears the text just once.
			if(destroy_tutorial){
				WorldUpdater.destroyTutorial();
				destroy_tutorial = false;
			}
		}else if(WorldUpdater.state == 0 && WorldUpdater.tutorial_help == false && (!advertPluginScript || !advertPluginScript.getMenuIsShowing())){
			cw = MainMenu.currentWorld;
			cl = MainMenu.currentLevel;
			if(!get_tries_tutorial){
				tries = PlayerPrefs.GetInt("TriesLevel_" + cw + "_" + cl, 1);
				get_tries_tutorial = true;
			}
			if(!started_tutorial){
				// An empty Info creates no text but still marks the tutorial as started, so the
				// delayed replacements below still apply.
				if(Info != string.Empty)
					WorldUpdater.createTutorialText(LocaleManager.getLiteral(Info));
				started_tutorial = true;
				destroy_tutorial = true;
			}
			float tiempo_desde_inicio = Time.realtimeSinceStartup - WorldUpdater.start_time;
			// Each listed world 0 level swaps in its own text after its delay, which is five
			// seconds for level 18 and four for the rest.
			if(cw == 0 && cl == 7){
				if(tiempo_desde_inicio > 4){
					WorldUpdater.tutorial_text = LocaleManager.getLiteral("TUTORIAL_INDUSTRIAL_14");
				}
			}else if(cw == 0 && cl == 15){
				if(tiempo_desde_inicio > 4){
					WorldUpdater.tutorial_text = LocaleManager.getLiteral("TUTORIAL_INDUSTRIAL_16");
				}
			}else if(cw == 0 && cl == 16){
				if(tiempo_desde_inicio > 4){
					WorldUpdater.tutorial_text = LocaleManager.getLiteral("TUTORIAL_INDUSTRIAL_18");
				}
			}else if(cw == 0 && cl == 18){
				if(tiempo_desde_inicio > 5){
					WorldUpdater.tutorial_text = LocaleManager.getLiteral("TUTORIAL_INDUSTRIAL_21");
				}
			}
			WorldUpdater.showTutorialText(false);
		}
	}
}

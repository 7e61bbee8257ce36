/*
 * Builds every scene in code and registers each builder with Engine under a scene name, so loading
 * that name runs the builder instead of reading a scene file. Register must run before any scene
 * is loaded. It names the menu "intro_level" and gives each world an intro scene plus one scene
 * per level, named by the world's path and the zero-padded level number. Both builders call
 * BuildAdvertPlugin, whose tag check stops a second copy from being built while one exists.
 * BuildLevel lays out a camera, a station with three rails, a train and a line end, all in one
 * colour taken from the level number, and adds a tutorial to levels 1 to 3.
 */
using UnityEngine;

/// <summary>
/// The game's scenes, built in code as the engine would load them: the main menu ("intro_level")
/// and one small layout for every level scene of every world.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// The advert plug-in is given this address as the place to fetch its advert list from.
	/// </summary>
	public const string AdvertListURL = "http://adverts.example/house_adverts.txt";
	/// <summary>When the level's solution taps the station: after its passengers have boarded.</summary>
	public const float SolutionTapTime = 7f;

	public static void Register()
	{
		Engine.RegisterScene("intro_level", BuildMenu);
		// LevelCount.Length sets the number of worlds, so LevelPath and LevelNumbers must each
		// have at least that many entries.
		for (int w = 0; w < LevelSelection.LevelCount.Length; w++)
		{
			// This loop-local copy gives each lambda its own world; a captured w would be the
			// single loop variable, which holds LevelCount.Length once the loop ends.
			int world = w;
			// The intro scene builds the same layout as level 1, tutorial included.
			Engine.RegisterScene(LevelSelection.LevelPath[w] + "intro", () => BuildLevel(world, 1));
			for (int i = 0; i < LevelSelection.LevelCount[w]; i++)
			{
				// number only labels the scene name: 7 gives the suffix "07" and 12 gives "12".
				// BuildLevel gets level, the 1-based position in the world.
				int number = LevelSelection.LevelNumbers[w][i], level = i + 1;
				Engine.RegisterScene(LevelSelection.LevelPath[w] + (number < 10 ? "0" : "") + number, () => BuildLevel(world, level));
			}
		}
	}

	/// <summary>
	/// Unity's Resources.Load gives null when nothing is found at the path, and the cast passes
	/// that null on, so a missing texture arrives as null.
	/// </summary>
	static Texture Load(string path) { return (Texture)Resources.Load(path); }

	static void BuildMenu()
	{
		GameObject menu = new GameObject("MainMenu");
		menu.AddComponent<AudioSource>();
		menu.AddComponent<FlurryManager>();
		menu.AddComponent<MainMenu>().bg_textures = new Texture[] { Load("Textures/menu_bg") };
		new GameObject("PlayerPrefsManager").AddComponent<PlayerPrefsManager>();
		BuildAdvertPlugin();
	}

	/// <summary>The house-advert plug-in, kept across scene loads: built once.</summary>
	static void BuildAdvertPlugin()
	{
		// Any object with this tag ends the call. The tag is set right after creation so that the
		// next scene's call finds it.
		if (GameObject.FindWithTag("advertPlugin")) return;
		GameObject go = new GameObject("AdvertPlugin");
		go.tag = "advertPlugin";
		GameObject display = new GameObject("advert_display");
		// The display is a child object whose renderer shows the advert image.
		display.transform.parent = go.transform;
		display.AddComponent<Renderer>();
		AdvertPlugin plugin = go.AddComponent<AdvertPlugin>();
		plugin.m_advertDisplay = display;
		plugin.m_fetchAdvertDataURL = AdvertListURL;
		plugin.closeBtnRect = new Rect(0.85f, 0.05f, 0.1f, 0.1f);
		plugin.closeBtnTexture = Load("Buttons/no");
		plugin.guiStyle = new GUIStyle();
		// The two default adverts have shares of 0.6 and 0.4, which sum to 1.
		plugin.m_advertDefaults = new AdvertBase[] {
			Advert(go, "Textures/advert_1", "http://www.uplayonline.example/games/1", 0.6f),
			Advert(go, "Textures/advert_2", "http://www.uplayonline.example/games/2", 0.4f)
		};
	}

	/// <summary>
	/// Each advert is another component on the plug-in's own object, so it lives and dies with that
	/// object.
	/// </summary>
	static AdvertBase Advert(GameObject go, string texture, string link, float share)
	{
		AdvertBase advert = go.AddComponent<AdvertBase>();
		advert.m_texture = Load(texture);
		advert.m_link = link;
		advert.m_percentage = share;
		return advert;
	}

	/// <summary>
	/// A train of the station's colour runs through the station, where its three passengers wait,
	/// to the rail where its line ends. Level 1 has the station's arrow tutorial, level 2 a
	/// Tutorial text and level 3 an arrow alert.
	/// </summary>
	static void BuildLevel(int world, int level)
	{
		BuildAdvertPlugin();
		// The colour cycles from 1 to 4 over the levels: level 1 gives 1, level 4 gives 4 and
		// level 5 gives 1 again. The train, the pickup slot, the target slot and the line end all
		// use this value, so they always agree.
		int colour = (level - 1) % 4 + 1;
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<FlurryManager>();
		// The recorded solution is one tap on the object named "station" at SolutionTapTime. That
		// name must match the station created below.
		SolutionRecorder recorder = cam.AddComponent<SolutionRecorder>();
		recorder.solutionObjects = new string[] { "station" };
		recorder.solutionTimes = new float[] { SolutionTapTime };
		WorldUpdater updater = cam.AddComponent<WorldUpdater>();
		updater.minClicks = 1;
		// targetPassengers is indexed from 0 and colour starts at 1, hence colour - 1. The target
		// of 3 equals the passengers the station holds.
		updater.targetPassengers[colour - 1] = 3;
		new GameObject("PlayerPrefsManager").AddComponent<PlayerPrefsManager>();

		// One inactive passenger template for each of the four colour slots, handed to the pickup
		// as PassengerPrefabs.
		GameObject[] prefabs = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			prefabs[i] = new GameObject("passenger" + i);
			prefabs[i].AddComponent<Renderer>().material.mainTexture = Load("Textures/passenger" + i);
			prefabs[i].active = false;
		}

		GameObject station = new GameObject("station");
		station.AddComponent<BoxCollider>().size = new Vector3(4, 2, 6);
		for (int i = 0; i < 3; i++)
		{
			GameObject via = new GameObject("via" + i);
			via.tag = "via";
			via.transform.parent = station.transform;
			// The rails sit at z -2, 0 and 2 and are each 2 long, so together they cover z from -3
			// to 3, the full depth of the station's size-6 collider.
			via.transform.position = new Vector3(0, 0, -2 + 2 * i);
			via.AddComponent<BoxCollider>().size = new Vector3(1, 1, 2);
			via.AddComponent<Railway_1x1>();
		}
		GameObject plane = new GameObject("hilight_plane");
		plane.transform.parent = station.transform;
		plane.AddComponent<Renderer>();
		plane.AddComponent<HighlightPlane>();
		TrainstationPickup pickup = station.AddComponent<TrainstationPickup>();
		pickup.PassengerPrefabs = prefabs;
		// Only the station's colour slot gets passengers; the other three slots stay 0.
		pickup.num_passengers = new int[4];
		pickup.num_passengers[colour - 1] = 3;

		GameObject train = new GameObject("train");
		train.tag = "Player";
		// The train starts 10 units before the station on the z axis, and the line end sits 10
		// units past it.
		train.transform.position = new Vector3(0, 0, -10);
		train.AddComponent<Renderer>();
		train.AddComponent<BoxCollider>().size = new Vector3(1, 1, 2);
		train.AddComponent<TrainMovement>().color = colour;

		GameObject end = new GameObject("line_end");
		end.transform.position = new Vector3(0, 0, 10);
		end.AddComponent<BoxCollider>().size = new Vector3(1, 1, 2);
		// Only this rail gets color_final, and it is set to the level's colour.
		end.AddComponent<Railway_1x1>().color_final = colour;

		// Levels above 3 get no tutorial. Level 1 marks the station itself, while levels 2 and 3
		// put their tutorial on the camera.
		if (level == 1)
		{
			pickup.showFlecha = true;
			pickup.Info_tutorial = "TUTORIAL_INTRO";
		}
		else if (level == 2)
			cam.AddComponent<Tutorial>().Info = "TUTORIAL_PAUSE";
		else if (level == 3)
		{
			TutorialFlechaAlerta alert = cam.AddComponent<TutorialFlechaAlerta>();
			alert.showFlecha = true;
			alert.flecha_tex = Load("Textures/flecha");
			alert.position_x = 0.05f;
			alert.position_y = 0.17f;
			alert.flecha_anchor = TextAnchor.UpperLeft;
			alert.alert_text = "TUTORIAL_PAUSE";
			alert.alert_text_tutorial = "TUTORIAL_STARS";
		}
	}
}

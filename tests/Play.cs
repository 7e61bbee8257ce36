using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using UnityEngine;
using Xunit;

// The game keeps its state in statics: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the game as the host does: scenes from the host's builders, frames, taps on what the
/// last frame drew. Each Start is a new run with no saved progress.
/// </summary>
public static class Play
{
	/// <summary>Points the game's fixed web addresses at the stand-in server while set.</summary>
	class SwitchProxy : IWebProxy
	{
		public Uri target;
		public ICredentials Credentials { get; set; }
		public Uri GetProxy(Uri destination) { return target; }
		public bool IsBypassed(Uri host) { return target == null; }
	}

	static readonly SwitchProxy proxy = new SwitchProxy();
	static readonly int port;

	static Play()
	{
		port = StubWebServer.Start(0);
		HttpClient.DefaultProxy = proxy;
		Scenes.Register();
		Debug.echo = false;
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
	}

	public static void SetStatic(Type type, string field, object value)
	{
		type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
	}

	public static object GetStatic(Type type, string field)
	{
		return type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(null);
	}

	/// <summary>A new run: no saved progress, a lite build, the game's statics as at a first start.</summary>
	public static void Start(string scene = "intro_level", bool server = false, int world = 0, int level = 1)
	{
		PlayerPrefs.DeleteAll();
		TapjoyPlugin.ResetForTest();
		com.melrotia.AndroidPluginInApp.AndroidPluginInApp.ClearForTest();
		GlobalData.isLite = true;
		GlobalData.unlockAllLevels = 0;
		LevelSelection.num_coins = 0;
		mobileIntegration.id_banner = "";
		SetStatic(typeof(MainMenu), "firstTime", server);
		SetStatic(typeof(MainMenu), "alerta_visible", false);
		SetStatic(typeof(MainMenu), "last_level_show_info_purchase", false);
		foreach (string f in new[] { "scrollOffset", "scrollCurrent", "scrollDest" }) SetStatic(typeof(MainMenu), f, 0f);
		WorldUpdater.alerta_visible = false;
		Restart(scene, server, world, level);
	}

	/// <summary>A new start of the program that keeps what was saved.</summary>
	public static void Restart(string scene = "intro_level", bool server = false, int world = 0, int level = 1)
	{
		proxy.target = server ? new Uri("http://127.0.0.1:" + port) : null;
		PlayerPrefs.Reload();
		Engine.Reset();
		Debug.lines.Clear();
		MainMenu.state = 0;
		MainMenu.last_state = 0;
		MainMenu.currentWorld = world;
		MainMenu.currentLevel = level;
		MainMenu.worldRecentlyUnlocked = "None";
		WorldUpdater.state = 0;
		Engine.LoadScene(scene);
		Program.Run(1);
	}

	public static void Do(params string[] commands) { foreach (string c in commands) Program.Execute(c); }

	/// <summary>Simulated seconds to wait for a download: they run in real time, a millisecond or more a frame.</summary>
	public const float Download = 120;

	/// <summary>Runs frames until the condition holds, for at most so many seconds.</summary>
	public static void Until(Func<bool> condition, float seconds = 20)
	{
		// Downloads run in real time beside the simulated frames: give them a moment a frame.
		for (int i = 0; i < seconds * 60 && !condition(); i++)
		{
			Engine.Frame();
			System.Threading.Thread.Sleep(1);
		}
		Assert.True(condition(), "timed out waiting");
	}

	/// <summary>Runs frames until the advert plug-in has its images.</summary>
	public static void UntilAdvertImages(AdvertPlugin plugin)
	{
		Until(() => !(bool)typeof(AdvertPlugin).GetField("m_stillToDownloadImages", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(plugin), Download);
	}

	public static DrawItem Item(string textOrTexture)
	{
		return GUI.drawn.LastOrDefault(d => d.text == textOrTexture || d.texture == textOrTexture);
	}

	public static bool Drawn(string textOrTexture) { return Item(textOrTexture) != null; }
	/// <summary>Asserts that the last frame drew each of these texts or textures.</summary>
	public static void Seen(params string[] items)
	{
		foreach (string i in items) Assert.True(Drawn(i), "not drawn: " + i + "\n" + string.Join("\n", GUI.drawn));
	}

	public static int Count(string textOrTexture) { return GUI.drawn.Count(d => d.text == textOrTexture || d.texture == textOrTexture); }
	public static bool Logged(string part) { return Debug.lines.Any(l => l.Contains(part)); }

	/// <summary>Taps the middle of what was drawn with this text or texture (the last one drawn).</summary>
	public static void Tap(string textOrTexture)
	{
		DrawItem item = Item(textOrTexture);
		Assert.True(item != null, "nothing drawn as " + textOrTexture + ":\n" + string.Join("\n", GUI.drawn) + string.Join("\n", Debug.lines.Where(l => l.StartsWith("Exception")).Take(2)));
		Do("tap " + (int)(item.rect.x + item.rect.width / 2) + " " + (int)(item.rect.y + item.rect.height / 2));
	}

	public static T Find<T>(string objectName) where T : Component { return GameObject.Find(objectName).GetComponent<T>(); }

	public static string LevelScene(int world, int level) { return LevelSelection.LevelPath[world] + (level == 1 ? "intro" : level.ToString("00")); }

	/// <summary>A new run that opens a level from the level menu, as a tap on its button does; without the advert plug-in if asked.</summary>
	public static WorldUpdater StartLevel(int world = 0, int level = 1, bool advertPlugin = true)
	{
		Start();
		MainMenu.state = 4;
		MainMenu.currentWorld = world;
		MainMenu.currentLevel = level;
		Application.LoadLevel(LevelScene(world, level));
		Engine.Frame();
		// Before the level's scripts start: untagged, the plug-in is not found.
		if (!advertPlugin) GameObject.FindWithTag("advertPlugin").tag = "Untagged";
		Program.Run(1);
		return Find<WorldUpdater>("Main Camera");
	}

	/// <summary>From the start prompt: start, let the three passengers board, send the train on and wait for the result.</summary>
	public static void SolveLevel()
	{
		Do("tap 640 400");
		Until(() => WorldUpdater.passengers_earned.Sum() == 3);
		Do("click station");
		Until(() => WorldUpdater.finished);
		Program.Run(2);
	}
}

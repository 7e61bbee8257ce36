using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: does the engine's part for the game. It loads "intro_level", then reads commands,
/// one a line, runs the frames and prints what the game logs.
/// </summary>
public static class Program
{
	public const string Help = "commands: tap X Y | drag X1 Y1 X2 Y2 | key NAME | click OBJECT | wait SECONDS | show | resume | quit"
		+ " (screen points from the top-left of a 1280 x 720 screen)";

	public static void Main(string[] args)
	{
		Scenes.Register();
		Engine.LoadScene("intro_level");
		Run(1);
		Console.WriteLine(Help);
		string line;
		while (!Application.quitRequested && (line = Console.ReadLine()) != null)
		{
			if (Console.IsInputRedirected) Console.WriteLine("> " + line);
			try { Execute(line); }
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) { Console.WriteLine(Help); }
		}
	}

	/// <summary>Runs the frames of so many seconds, stopping early if the game quits.</summary>
	public static void Run(float seconds)
	{
		for (int i = 0; i < Math.Round(seconds * 60) && !Application.quitRequested; i++) Engine.Frame();
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>One command: an input is followed by a second of frames, so that the screen settles.</summary>
	public static void Execute(string line)
	{
		string[] a = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) return;
		switch (a[0])
		{
			case "tap":
				Engine.Tap(Number(a[1]), Number(a[2]));
				Run(1);
				break;
			case "drag":
				Drag(Number(a[1]), Number(a[2]), Number(a[3]), Number(a[4]));
				break;
			case "key":
				Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true));
				Engine.Frame();
				Run(1);
				break;
			case "click":
				if (!Engine.Click(a[1])) Console.WriteLine("no object named " + a[1]);
				Engine.Frame();
				Run(1);
				break;
			case "wait":
				Run(Number(a[1]));
				break;
			case "show":
				Show();
				break;
			case "resume":
				Engine.Broadcast("OnApplicationPause", false);
				Run(1);
				break;
			case "quit":
				Application.Quit();
				break;
			default:
				Console.WriteLine(Help);
				break;
		}
	}

	static void Drag(float x1, float y1, float x2, float y2)
	{
		for (int i = 0; i <= 20; i++)
		{
			Input.SetPointer(x1 + (x2 - x1) * i / 20, y1 + (y2 - y1) * i / 20, i == 0, true);
			Engine.Frame();
		}
		Input.SetPointer(x2, y2, false, false);
		Run(1);
	}

	/// <summary>What the last frame drew: the GUI calls (a label's outline copies folded into it) and the visible scene objects.</summary>
	public static void Show()
	{
		Console.WriteLine("-- scene " + Application.loadedLevelName + ", time scale " + Time.timeScale);
		DrawItem previous = null;
		foreach (DrawItem item in GUI.drawn)
		{
			if (previous != null && !(item.kind == "Label" && previous.kind == "Label" && item.text == previous.text))
				Console.WriteLine(previous);
			previous = item;
		}
		if (previous != null) Console.WriteLine(previous);
		foreach (GameObject go in Engine.LiveObjects().Where(g => g.renderer && g.renderer.enabled))
			Console.WriteLine("Mesh    " + go.name + " at " + go.transform.position + " colour " + go.renderer.material.color
				+ (go.renderer.material.mainTexture ? " tex=" + go.renderer.material.mainTexture.name : ""));
	}
}

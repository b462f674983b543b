using System;
using System.Globalization;
using System.IO;
using UnityEngine;

// The start: plays the Unity player's part and no more (README.md). It binds the PlayerPrefs file,
// points ConnectionChecker's pings at this machine, sets the screen size, fills the level table
// (Levels.cs), loads level 0 and then runs frames on a fixed time step as standard input asks, one
// command a line:
//
//     frames N        run N frames
//     click NAME      NGUI click on the active GameObject of that name (or path), then one frame
//     tap X Y         a touch and mouse press at screen point X, Y (y up) for one frame, released the next
//     key KEYCODE     the key held for one frame, released the next (e.g. key Escape)
//     quit            stop
//
// What the game logs is printed. It stops when the game calls Application.Quit (at the end of that
// frame) or at the end of its input; PlayerPrefs are saved then.
//
// Settings: --prefs FILE (default PlayerPrefs.txt in the working directory), --screen WxH (default
// 480x800), PING_ADDRESSES (default 127.0.0.1), ANALYTICS_COLLECT_URL (default this machine).
public static class Program
{
	public static int Main(string[] args)
	{
		string prefs = Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs.txt");
		int width = 480, height = 800;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--prefs")
				prefs = Path.GetFullPath(args[i + 1]);
			else if (args[i] == "--screen")
			{
				string[] wh = args[i + 1].Split('x');
				width = int.Parse(wh[0], CultureInfo.InvariantCulture);
				height = int.Parse(wh[1], CultureInfo.InvariantCulture);
			}
		}
		if (Environment.GetEnvironmentVariable("PING_ADDRESSES") == null)
			Environment.SetEnvironmentVariable("PING_ADDRESSES", "127.0.0.1");
		if (Environment.GetEnvironmentVariable("ANALYTICS_COLLECT_URL") == null)
			Environment.SetEnvironmentVariable("ANALYTICS_COLLECT_URL", "http://127.0.0.1:9/collect");

		EngineLoop.Reset(prefs);
		Screen.width = width;
		Screen.height = height;
		Levels.Fill();
		Application.LoadLevel(0);
		Report();

		string line;
		while (!Application.quitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0)
				continue;
			int sp = line.IndexOf(' ');
			string cmd = sp < 0 ? line : line.Substring(0, sp), arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
			if (cmd == "quit")
				break;
			try
			{
				Command(cmd, arg);
			}
			catch (FormatException)
			{
				Console.WriteLine("Player: cannot read '" + line + "'");
			}
			catch (ArgumentException)
			{
				Console.WriteLine("Player: cannot read '" + line + "'");
			}
		}
		if (Application.quitRequested)
			Console.WriteLine("Player: the game quit");
		PlayerPrefs.Save();
		return 0;
	}

	static void Command(string cmd, string arg)
	{
		switch (cmd)
		{
			case "frames":
				for (int n = int.Parse(arg, CultureInfo.InvariantCulture); n > 0 && !Application.quitRequested; n--)
					Frame();
				break;
			case "click":
				GameObject go = GameObject.Find(arg);
				if (go == null || !UICamera.Click(go))
					Console.WriteLine("Player: nothing to click named '" + arg + "'");
				Frame();
				break;
			case "tap":
				string[] xy = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				Vector2 p = new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
				Input.mousePosition = new Vector3(p.x, p.y, 0f);
				Input.SetMouseButton(0, true);
				Input.SetTouches(new Touch { fingerId = 0, position = p, phase = TouchPhase.Began });
				Frame();
				Input.SetMouseButton(0, false);
				Input.SetTouches(new Touch { fingerId = 0, position = p, phase = TouchPhase.Ended });
				Frame();
				Input.SetTouches();
				break;
			case "key":
				KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), arg, true);
				Input.SetKey(key, true);
				Frame();
				Input.SetKey(key, false);
				Frame();
				break;
			default:
				Console.WriteLine("Player: unknown command '" + cmd + "' (frames N, click NAME, tap X Y, key KEYCODE, quit)");
				break;
		}
	}

	static int s_reported = -1;

	static void Frame()
	{
		if (Application.quitRequested)
			return;
		EngineLoop.RunFrame();
		Report();
	}

	// Says which level is loaded when it changes.
	static void Report()
	{
		if (Application.loadedLevel == s_reported)
			return;
		s_reported = Application.loadedLevel;
		Console.WriteLine("Player: level " + s_reported + " '" + Application.loadedLevelName + "' loaded");
	}
}

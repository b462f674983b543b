// Stand-in for UnityEngine.Application: levels come from levelTable, which the Player and the tests fill;
// Quit is recorded (see README, stubs/UnityEngine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2
	}

	public static partial class Application
	{
		// The build's levels: index = build index; create makes the level's objects.
		public static readonly List<(string name, Action create)> levelTable = new List<(string name, Action create)>();

		internal static int s_loadedLevel = -1;
		internal static bool s_quitRequested;

		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate { get; set; } = -1;
		public static bool isPlaying { get { return true; } }

		// What the game asked for: the quit request.
		public static bool quitRequested { get { return s_quitRequested; } }

		public static int loadedLevel { get { return s_loadedLevel; } }
		public static string loadedLevelName { get { return s_loadedLevel >= 0 && s_loadedLevel < levelTable.Count ? levelTable[s_loadedLevel].name : ""; } }
		public static int levelCount { get { return levelTable.Count; } }

		internal static void Reset()
		{
			s_loadedLevel = -1;
			s_quitRequested = false;
			platform = RuntimePlatform.LinuxPlayer;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			targetFrameRate = -1;
		}

		// Within a frame (or a level load) the level changes at the frame's end; outside a frame (the Player's
		// start, a test) at once.
		public static void LoadLevel(int index)
		{
			if (index < 0 || index >= levelTable.Count)
			{
				Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (EngineLoop.s_inFrame || EngineLoop.s_loading)
				EngineLoop.s_pendingLevel = index;
			else
				EngineLoop.LoadLevelNow(index);
		}

		public static void LoadLevel(string name)
		{
			int index = levelTable.FindIndex(l => l.name == name);
			if (index < 0)
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			else
				LoadLevel(index);
		}

		public static void Quit() { s_quitRequested = true; }
		public static void OpenURL(string url) { }
	}
}

// Stand-in for UnityEngine.Debug: the log goes to the console (see README, stubs/UnityEngine).
using System;

namespace UnityEngine
{
	public static partial class Debug
	{

		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
	}
}

// Stand-in for UnityEngine.Debug: the engine's console, written to standard error (or to the
// writer the host sets), apart from what the player sees.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Debug
	{
		public static TextWriter console = Console.Error;

		public static void Log(object message) { console.WriteLine(message); }
		public static void LogWarning(object message) { console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { console.WriteLine("Error: " + message); }
		public static void LogException(Exception e) { console.WriteLine("Exception: " + e); }
	}
}

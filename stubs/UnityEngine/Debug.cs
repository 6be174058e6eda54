// Stand-in for the Unity engine: Debug (the console log goes to standard output).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static void Write(object message)
		{
			Console.Out.WriteLine(message == null ? "Null" : message.ToString());
			Console.Out.Flush();
		}

		public static void Log(object message) { Write(message); }
		public static void Log(object message, Object context) { Write(message); }
		/// <summary>
		/// Level and context are dropped here, unlike Unity's console.
		/// </summary>
		public static void LogWarning(object message) { Write(message); }
		public static void LogWarning(object message, Object context) { Write(message); }
		public static void LogError(object message) { Write(message); }
		public static void LogError(object message, Object context) { Write(message); }
		public static void LogException(Exception exception) { Write(exception); }
		public static void LogException(Exception exception, Object context) { Write(exception); }
	}
}

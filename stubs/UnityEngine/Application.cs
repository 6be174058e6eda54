// Stand-in for the Unity engine: Application, Screen, SystemInfo and Caching (values from the host and this machine).
using System;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, OSXDashboardPlayer, WindowsWebPlayer, WindowsEditor,
		IPhonePlayer, Android, LinuxPlayer, MetroPlayerX86, MetroPlayerX64, MetroPlayerARM, WP8Player, BB10Player
	}

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string persistentDataPath { get { return Host.PersistentDataPath; } }
		public static string loadedLevelName { get; private set; } = string.Empty;

		public static void LoadLevel(string name) { Load(name, false); }

		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			Load(name, true);
			// Loading finishes before this returns here, unlike Unity, which completes it over
			// later frames.
			return new AsyncOperation { isDone = true };
		}

		static void Load(string name, bool additive)
		{
			// Objects already in the scene stay, unlike Unity's LoadLevel, which destroys those of
			// the old scene.
			if (!additive) loadedLevelName = name;
			Action build;
			if (Host.Scenes.TryGetValue(name, out build)) build();
			else Debug.LogWarning("Scene '" + name + "' is not written; nothing was loaded");
		}
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 720;
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
		public static int graphicsMemorySize { get { return 0; } }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
		public static bool CleanCache() { return true; }
	}
}

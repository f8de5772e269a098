// Unity engine stand-in: UnityEngine.Application (levels by name with no scene files, platform, paths, quit) and
// RuntimePlatform.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public static class Application
	{
		static string s_LoadedLevelName = "";
		static int s_LoadedLevel;

		// Levels have no files here: a level name gets an index the first time it is loaded.
		static readonly System.Collections.Generic.List<string> s_LevelIndex = new System.Collections.Generic.List<string>();

		public static string loadedLevelName { get { return s_LoadedLevelName; } }
		public static int loadedLevel { get { return s_LoadedLevel; } }
		/// <summary>
		/// Always false here, even while a queued load is pending; Unity reports true while a level
		/// is loading.
		/// </summary>
		public static bool isLoadingLevel { get { return false; } }

		static int IndexOf(string name)
		{
			int i = s_LevelIndex.IndexOf(name);
			if (i < 0)
			{
				s_LevelIndex.Add(name);
				i = s_LevelIndex.Count - 1;
			}
			return i;
		}

		static string NameOf(int index) { return index >= 0 && index < s_LevelIndex.Count ? s_LevelIndex[index] : index.ToString(); }

		// Each load takes effect at the end of the current frame, as in Unity.
		public static void LoadLevel(string name) { PlayerLoop.QueueLevelLoad(name, IndexOf(name), false); }
		/// <summary>
		/// An index that no name has been given loads under its number as its name, where Unity
		/// reports an error for a level not in the build settings.
		/// </summary>
		public static void LoadLevel(int index) { PlayerLoop.QueueLevelLoad(NameOf(index), index, false); }
		public static void LoadLevelAdditive(string name) { PlayerLoop.QueueLevelLoad(name, IndexOf(name), true); }
		public static void LoadLevelAdditive(int index) { PlayerLoop.QueueLevelLoad(NameOf(index), index, true); }
		public static AsyncOperation LoadLevelAsync(string name) { return PlayerLoop.QueueLevelLoad(name, IndexOf(name), false); }
		public static AsyncOperation LoadLevelAsync(int index) { return PlayerLoop.QueueLevelLoad(NameOf(index), index, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return PlayerLoop.QueueLevelLoad(name, IndexOf(name), true); }
		public static AsyncOperation LoadLevelAdditiveAsync(int index) { return PlayerLoop.QueueLevelLoad(NameOf(index), index, true); }

		internal static void SetLoadedLevel(string name, int index)
		{
			s_LoadedLevelName = name;
			s_LoadedLevel = index;
		}

		internal static void ResetLevel()
		{
			s_LoadedLevelName = "";
			s_LoadedLevel = 0;
		}

		/// <summary>
		/// These values are fixed here, where Unity reports the running platform, language and
		/// network state.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isMobilePlatform { get { return false; } }
		public static string version { get { return "1.0"; } }
		public static string unityVersion { get { return "4.6.0f1"; } }
		public static string bundleIdentifier { get { return "game.standin"; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.Japanese; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		// Stops the player at the end of the current frame (PlayerLoop.IsQuitting).
		public static void Quit() { PlayerLoop.RequestQuit(); }

		/// <summary>
		/// Only logs the URL; Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

		// GAME_DATA_DIR if set, else PersistentData under the current directory; made on first use.
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir))
					dir = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static string temporaryCachePath
		{
			get
			{
				string dir = Path.Combine(persistentDataPath, "Cache");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
	}
}

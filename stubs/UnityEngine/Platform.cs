// Unity engine stand-in: device and platform facts (SystemInfo, SystemLanguage, ThreadPriority), the Android bridge
// (never reached: Application.platform is not Android here), Caching and UnityEngine.SocialPlatforms.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
		Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
		Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class SystemInfo
	{
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static string deviceModel { get { return "PC"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static string deviceUniqueIdentifier { get { return "00000000000000000000000000000000"; } }
		public static int systemMemorySize { get { return 2048; } }
		public static int graphicsMemorySize { get { return 512; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static bool supportsRenderTextures { get { return true; } }
	}

	public static class Caching
	{
		public static long maximumAvailableDiskSpace = long.MaxValue;
		public static long spaceOccupied { get { return 0; } }
		public static bool ready { get { return true; } }
		public static bool enabled = true;

		static readonly Dictionary<string, Object[]> s_bundles = new Dictionary<string, Object[]>();

		// Test hook standing in for the editor's bundle build (as Input.SetTouches stands in for the screen): Unity
		// builds bundles in the editor from prefab objects, and there is no editor here. Afterwards the bundle for
		// url and version is in the cache, holding these objects as its assets by name, and
		// WWW.LoadFromCacheOrDownload(url, version) returns it without a download. The objects are handed out as they
		// are, not copied: keep them out of the running scene (e.g. under an inactive holder). An asset that the game
		// destroys (DestroyImmediate(asset, true)) is loaded afresh from the bundle next time, as in Unity: a copy of
		// it kept beside it stands in for the bundle's stored asset.
		public static void AddBuiltBundle(string url, int version, params Object[] assets)
		{
			s_bundles[url + "#" + version] = assets;
			Object[] stored = new Object[assets.Length];
			for (int i = 0; i < assets.Length; i++)
			{
				GameObject go = assets[i] as GameObject;
				stored[i] = go != null && go.transform.parent != null ? Object.Instantiate(go, go.transform.parent) : assets[i];
				stored[i].name = assets[i].name;
			}
			s_stored[url + "#" + version] = stored;
		}

		static readonly Dictionary<string, Object[]> s_stored = new Dictionary<string, Object[]>();

		internal static Object[] CachedBundle(string url, int version)
		{
			Object[] assets;
			if (!s_bundles.TryGetValue(url + "#" + version, out assets))
				return null;
			Object[] stored = s_stored[url + "#" + version];
			for (int i = 0; i < assets.Length; i++)
			{
				GameObject go = stored[i] as GameObject;
				if (assets[i] == null && go != null)
				{
					assets[i] = Object.Instantiate(go, go.transform.parent);
					assets[i].name = go.name;
				}
			}
			return assets;
		}

		// Downloads are never kept; only bundles added through AddBuiltBundle are in the cache.
		public static bool CleanCache() { s_bundles.Clear(); s_stored.Clear(); return true; }
		public static bool IsVersionCached(string url, int version) { return CachedBundle(url, version) != null; }
	}

	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args)
		{
			throw new PlatformNotSupportedException("AndroidJavaObject " + className + ": not on Android");
		}

		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) { return default(T); }
		public void CallStatic(string methodName, params object[] args) { }
		public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
		public T Get<T>(string fieldName) { return default(T); }
		public T GetStatic<T>(string fieldName) { return default(T); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
		bool isFriend { get; }
	}
}

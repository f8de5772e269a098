// Unity engine stand-in: Resources and TextAsset. Resources.Load reads the game's resource files from the folder
// "Resources" beside the running assembly, or from the folder named by GAME_RESOURCES_DIR; a missing file gives null.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_bytes;

		public TextAsset() : this(new byte[0]) { }

		public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text ?? "")) { }

		internal TextAsset(byte[] bytes)
		{
			m_bytes = bytes ?? new byte[0];
		}

		public byte[] bytes { get { return (byte[])m_bytes.Clone(); } }

		// UTF-8 unless a byte order mark says otherwise; the mark itself is not part of the text.
		public string text
		{
			get
			{
				using (StreamReader reader = new StreamReader(new MemoryStream(m_bytes), Encoding.UTF8, true))
					return reader.ReadToEnd();
			}
		}

		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static readonly string[] s_textExtensions = { ".txt", ".csv", ".json", ".bytes", ".xml", "" };
		static readonly string[] s_imageExtensions = { ".png", ".jpg" };

		static string[] Roots()
		{
			string env = Environment.GetEnvironmentVariable("GAME_RESOURCES_DIR");
			string local = Path.Combine(AppContext.BaseDirectory, "Resources");
			return string.IsNullOrEmpty(env) ? new string[] { local } : new string[] { local, env };
		}

		static string FindFile(string path, string[] extensions)
		{
			foreach (string root in Roots())
			{
				foreach (string ext in extensions)
				{
					string file = Path.Combine(root, path + ext);
					if (File.Exists(file))
						return file;
				}
			}
			return null;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		// Text assets and textures are files; other kinds of asset (prefabs, materials, sounds) are not here.
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (string.IsNullOrEmpty(path))
				return null;
			string name = Path.GetFileName(path);
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
			{
				string file = FindFile(path, s_textExtensions);
				if (file != null)
				{
					TextAsset asset = new TextAsset(File.ReadAllBytes(file));
					asset.name = name;
					return asset;
				}
			}
			if (systemTypeInstance.IsAssignableFrom(typeof(Texture2D)))
			{
				string file = FindFile(path, s_imageExtensions);
				if (file != null)
				{
					Texture2D tex = new Texture2D(0, 0);
					tex.LoadImage(File.ReadAllBytes(file));
					tex.name = name;
					return tex;
				}
			}
			return null;
		}

		// An editor-only call in Unity: in a player it finds nothing.
		public static Object LoadAssetAtPath(string assetPath, Type type) { return null; }

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			System.Collections.Generic.List<Object> found = new System.Collections.Generic.List<Object>();
			foreach (string root in Roots())
			{
				string dir = Path.Combine(root, path);
				if (!Directory.Exists(dir))
					continue;
				foreach (string file in Directory.GetFiles(dir))
				{
					Object asset = Load(Path.Combine(path, Path.GetFileNameWithoutExtension(file)), systemTypeInstance);
					if (asset != null)
						found.Add(asset);
				}
			}
			return found.ToArray();
		}

		public static void UnloadAsset(Object assetToUnload) { }

		public static AsyncOperation UnloadUnusedAssets()
		{
			return AsyncOperation.Done();
		}
	}
}

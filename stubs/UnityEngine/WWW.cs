// Unity engine stand-in: WWW (real HTTP through HttpClient, run on a background task), WWWForm, AssetBundle and
// AssetBundleRequest. An asset bundle here is a zip archive whose entries are the assets, named by file name without
// extension (.png/.jpg entries load as Texture2D, any other as TextAsset; a texture and a text may share a name, as in a
// bundle Unity builds); other downloads hold no assets.
// LoadFromCacheOrDownload returns a bundle put in the cache by Caching.AddBuiltBundle (a test hook) without a download.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient s_client = new HttpClient();

		readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
		volatile bool m_done;
		byte[] m_bytes = new byte[0];
		string m_error;
		Dictionary<string, string> m_responseHeaders = new Dictionary<string, string>();
		AssetBundle m_assetBundle;

		/// <summary>
		/// No code here reads this field; in Unity it sets the priority of the thread that
		/// decompresses asset bundles.
		/// </summary>
		public ThreadPriority threadPriority = ThreadPriority.Normal;

		public string url { get; private set; }

		public WWW(string url) : this(url, null, (Dictionary<string, string>)null) { }

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

		public WWW(string url, byte[] postData) : this(url, postData, (Dictionary<string, string>)null) { }

		public WWW(string url, byte[] postData, Hashtable headers) : this(url, postData, ToDictionary(headers)) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
			if (postData != null)
			{
				request.Content = new ByteArrayContent(postData);
				request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			if (headers != null)
			{
				foreach (KeyValuePair<string, string> kv in headers)
				{
					if (request.Content != null && kv.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
					{
						request.Content.Headers.Remove(kv.Key);
						request.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
					}
					else
					{
						request.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
					}
				}
			}
			Task.Run(() => Send(request));
		}

		// A request served from the cache: done at once, holding the cached bundle.
		WWW(string url, AssetBundle bundle)
		{
			this.url = url;
			m_assetBundle = bundle;
			m_done = true;
		}

		static Dictionary<string, string> ToDictionary(Hashtable headers)
		{
			if (headers == null)
				return null;
			Dictionary<string, string> d = new Dictionary<string, string>();
			foreach (DictionaryEntry e in headers)
				d[e.Key.ToString()] = e.Value != null ? e.Value.ToString() : "";
			return d;
		}

		async Task Send(HttpRequestMessage request)
		{
			try
			{
				using (HttpResponseMessage response = await s_client.SendAsync(request, m_cancel.Token))
				{
					Dictionary<string, string> headers = new Dictionary<string, string>();
					headers["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
					foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers)
						headers[h.Key] = string.Join(", ", h.Value);
					foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers)
						headers[h.Key] = string.Join(", ", h.Value);
					m_bytes = await response.Content.ReadAsByteArrayAsync(m_cancel.Token);
					m_responseHeaders = headers;
					if (!response.IsSuccessStatusCode)
						m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				m_error = e is OperationCanceledException ? "aborted" : e.Message;
			}
			finally
			{
				request.Dispose();
				m_done = true;
			}
		}

		public bool isDone { get { return m_done; } }

		/// <summary>
		/// Jumps from 0 to 1 when the request ends, with no values between, unlike Unity, which
		/// reports the fraction downloaded or uploaded so far.
		/// </summary>
		public float progress { get { return m_done ? 1f : 0f; } }
		public float uploadProgress { get { return m_done ? 1f : 0f; } }

		// null while running and on success.
		public string error { get { return m_done ? m_error : null; } }

		public byte[] bytes { get { return m_done ? m_bytes : new byte[0]; } }

		/// <summary>
		/// Stays 0 until the request ends, while Unity's count grows as data arrives.
		/// </summary>
		public int bytesDownloaded { get { return bytes.Length; } }

		public string text
		{
			get
			{
				if (!m_done)
					return "";
				using (StreamReader reader = new StreamReader(new MemoryStream(m_bytes), Encoding.UTF8, true))
					return reader.ReadToEnd();
			}
		}

		public Dictionary<string, string> responseHeaders { get { return m_done ? m_responseHeaders : new Dictionary<string, string>(); } }

		public Texture2D texture
		{
			get
			{
				Texture2D tex = new Texture2D(2, 2);
				if (m_done)
					tex.LoadImage(m_bytes);
				return tex;
			}
		}

		// null until done, on error, and when the download is not a bundle.
		public AssetBundle assetBundle
		{
			get
			{
				if (m_assetBundle == null && m_done && m_error == null)
					m_assetBundle = AssetBundle.FromBytes(m_bytes);
				return m_assetBundle;
			}
		}

		public void Dispose()
		{
			if (!m_done)
				m_cancel.Cancel();
		}

		// Downloads are not kept in the cache: only a bundle added by Caching.AddBuiltBundle is found there.
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			Object[] assets = Caching.CachedBundle(url, version);
			return assets != null ? new WWW(url, AssetBundle.FromAssets(assets)) : new WWW(url);
		}

		/// <summary>
		/// The crc is ignored, whereas Unity compares a nonzero CRC against the bundle's contents
		/// and reports an error on a mismatch.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return LoadFromCacheOrDownload(url, version); }

		public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
		public static string UnEscapeURL(string s) { return System.Net.WebUtility.UrlDecode(s); }
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
		readonly List<Tuple<string, byte[], string, string>> m_files = new List<Tuple<string, byte[], string, string>>();
		readonly string m_boundary = "----UnityStandInBoundary" + Guid.NewGuid().ToString("N");

		public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, fieldName + ".dat", "application/octet-stream"); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, "application/octet-stream"); }

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			m_files.Add(Tuple.Create(fieldName, contents ?? new byte[0], fileName, mimeType));
		}

		// URL-encoded fields, or multipart/form-data once binary data is added.
		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> h = new Dictionary<string, string>();
				h["Content-Type"] = m_files.Count == 0 ? "application/x-www-form-urlencoded" : "multipart/form-data; boundary=\"" + m_boundary + "\"";
				return h;
			}
		}

		public byte[] data
		{
			get
			{
				if (m_files.Count == 0)
				{
					List<string> parts = new List<string>();
					foreach (KeyValuePair<string, string> f in m_fields)
						parts.Add(WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(f.Value));
					return Encoding.UTF8.GetBytes(string.Join("&", parts));
				}
				MemoryStream ms = new MemoryStream();
				Action<string> write = s => { byte[] b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); };
				foreach (KeyValuePair<string, string> f in m_fields)
					write("--" + m_boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\nContent-Type: text/plain; charset=\"utf-8\"\r\n\r\n" + f.Value + "\r\n");
				foreach (Tuple<string, byte[], string, string> f in m_files)
				{
					write("--" + m_boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Item1 + "\"; filename=\"" + f.Item3 + "\"\r\nContent-Type: " + f.Item4 + "\r\n\r\n");
					ms.Write(f.Item2, 0, f.Item2.Length);
					write("\r\n");
				}
				write("--" + m_boundary + "--\r\n");
				return ms.ToArray();
			}
		}
	}

	public class AssetBundle : Object
	{
		readonly List<Object> m_assets = new List<Object>();

		internal static AssetBundle FromBytes(byte[] bytes)
		{
			try
			{
				AssetBundle bundle = new AssetBundle();
				using (ZipArchive zip = new ZipArchive(new MemoryStream(bytes), ZipArchiveMode.Read))
				{
					foreach (ZipArchiveEntry entry in zip.Entries)
					{
						if (entry.Name.Length == 0)
							continue;
						MemoryStream ms = new MemoryStream();
						using (Stream s = entry.Open())
							s.CopyTo(ms);
						string ext = Path.GetExtension(entry.Name).ToLowerInvariant();
						Object asset;
						if (ext == ".png" || ext == ".jpg")
						{
							Texture2D tex = new Texture2D(2, 2);
							tex.LoadImage(ms.ToArray());
							asset = tex;
						}
						else
						{
							asset = new TextAsset(ms.ToArray());
						}
						asset.name = Path.GetFileNameWithoutExtension(entry.Name);
						bundle.m_assets.Add(asset);
					}
				}
				return bundle;
			}
			catch (InvalidDataException)
			{
				return null;
			}
		}

		internal static AssetBundle FromAssets(Object[] assets)
		{
			AssetBundle bundle = new AssetBundle();
			bundle.m_assets.AddRange(assets);
			return bundle;
		}

		// The asset named "mainAsset", if the bundle has one.
		public Object mainAsset { get { return Load("mainAsset"); } }

		public bool Contains(string name) { return Load(name) != null; }

		public Object Load(string name) { return Load(name, typeof(Object)); }

		// The first asset of that name and type.
		public Object Load(string name, Type type)
		{
			return name != null ? m_assets.Find(a => a.name == name && type.IsInstanceOfType(a)) : null;
		}

		public T Load<T>(string name) where T : Object { return Load(name, typeof(T)) as T; }

		public Object[] LoadAll() { return m_assets.ToArray(); }

		public Object[] LoadAll(Type type)
		{
			return m_assets.FindAll(a => type.IsInstanceOfType(a)).ToArray();
		}

		/// <summary>
		/// The request is already done when returned; in Unity it can complete on a later frame.
		/// </summary>
		public AssetBundleRequest LoadAsync(string name, Type type)
		{
			return new AssetBundleRequest(Load(name, type));
		}

		/// <summary>
		/// The argument is ignored: either way only the bundle's list is cleared, so later loads
		/// find nothing, whereas Unity given true also destroys the objects already loaded from the
		/// bundle.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			m_assets.Clear();
		}
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public readonly Object asset;

		internal AssetBundleRequest(Object asset)
		{
			this.asset = asset;
			isDone = true;
			progress = 1f;
		}
	}
}

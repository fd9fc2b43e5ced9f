// Stand-in for the Unity engine's services: PlayerPrefs (a file under persistentDataPath), WWW on
// HttpClient, Caching, AssetBundle (read from a zip), the Android Java bridge and the Unity Ads
// service (UnityEngine.Advertisements).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> values;

		private static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		// Read at first use; ints are kept as JSON numbers, strings as JSON strings.
		private static Dictionary<string, object> prefs
		{
			get {
				if (values == null) {
					values = new Dictionary<string, object>();
					if (File.Exists(file)) {
						foreach (JsonProperty p in JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateObject()) {
							values[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetInt32() : p.Value.GetString();
						}
					}
				}
				return values;
			}
		}

		public static bool HasKey(string key) { return prefs.ContainsKey(key); }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static int GetInt(string key) { return prefs.TryGetValue(key, out object v) && v is int i ? i : 0; }
		public static void SetString(string key, string value) { prefs[key] = value; }
		public static string GetString(string key) { return prefs.TryGetValue(key, out object v) && v is string s ? s : ""; }
		public static void Save() { File.WriteAllText(file, JsonSerializer.Serialize(prefs)); }
	}

	/// <summary>
	/// A download; a proxy given by the http_proxy setting is used for it.
	/// </summary>
	public class WWW : IDisposable
	{
		private static Dictionary<string, byte[]> cache = new Dictionary<string, byte[]>();
		private readonly Task<byte[]> download;

		public WWW(string url) { download = get(url); }

		private WWW(Task<byte[]> download) { this.download = download; }

		private static async Task<byte[]> get(string url)
		{
			var handler = new HttpClientHandler();
			string proxy = Environment.GetEnvironmentVariable("http_proxy");
			if (string.IsNullOrEmpty(proxy)) handler.UseProxy = false; else handler.Proxy = new WebProxy(proxy);
			using (var client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) })
			using (HttpResponseMessage response = await client.GetAsync(url)) {
				if (!response.IsSuccessStatusCode) throw new HttpRequestException((int)response.StatusCode + " " + response.ReasonPhrase);
				return await response.Content.ReadAsByteArrayAsync();
			}
		}

		/// <summary>
		/// The cached copy of url at this version, else a download that is cached when it succeeds.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			string key = version + " " + url;
			byte[] bytes;
			lock (cache) cache.TryGetValue(key, out bytes);
			if (bytes != null) return new WWW(Task.FromResult(bytes));
			var www = new WWW(url);
			www.download.ContinueWith(t => { lock (cache) cache[key] = t.Result; }, TaskContinuationOptions.OnlyOnRanToCompletion);
			return www;
		}

		public bool isDone { get { return download.IsCompleted; } }

		public string error
		{
			get {
				if (!download.IsCompleted || download.Status == TaskStatus.RanToCompletion) return null;
				Exception e = download.Exception == null ? new TimeoutException("cancelled") : download.Exception.GetBaseException();
				return e.Message;
			}
		}

		public byte[] bytes { get { return download.Result; } }
		public string data { get { return Encoding.UTF8.GetString(bytes); } }
		public AssetBundle assetBundle { get { return new AssetBundle(bytes); } }

		public void Dispose() { }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
	}

	/// <summary>
	/// A bundle read from a zip: each entry is an asset named after its file, less the extension.
	/// </summary>
	public class AssetBundle : Object
	{
		private Dictionary<string, byte[]> assets = new Dictionary<string, byte[]>();

		internal AssetBundle(byte[] zip)
		{
			using (var archive = new ZipArchive(new MemoryStream(zip))) {
				foreach (ZipArchiveEntry entry in archive.Entries.Where(e => e.Name != "")) {
					var data = new MemoryStream();
					using (Stream s = entry.Open()) s.CopyTo(data);
					assets[Path.GetFileNameWithoutExtension(entry.Name)] = data.ToArray();
				}
			}
		}

		public Object Load(string name, Type type)
		{
			if (!assets.TryGetValue(name, out byte[] data)) return null;
			if (type == typeof(TextAsset)) return new TextAsset(Encoding.UTF8.GetString(data)) { name = name };
			if (type == typeof(Sprite)) return new Sprite(name);
			return null;
		}

		public void Unload(bool unloadAllLoadedObjects) { assets.Clear(); }
	}

	/// <summary>
	/// The device's Java bridge. Only currentActivity.getPackageName() is modelled, and it answers
	/// this stand-in's own fixed package name; other calls do nothing.
	/// </summary>
	public class AndroidJavaObject
	{
		public const string PACKAGE_NAME = "org.standin.engine";
		protected readonly string className;

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		public T Call<T>(string methodName, params object[] args)
		{
			if (className == "android.app.Activity" && methodName == "getPackageName") return (T)(object)PACKAGE_NAME;
			return default(T);
		}

		public void Call(string methodName, params object[] args) { }

		public T GetStatic<T>(string fieldName)
		{
			if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity") {
				return (T)(object)new AndroidJavaObject("android.app.Activity");
			}
			return default(T);
		}

		public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

namespace UnityEngine.Advertisements
{
	/// <summary>
	/// Stand-in for the Unity Ads service: it only records that it was initialised.
	/// </summary>
	public static class Advertisement
	{
		public static bool isSupported { get { return true; } }
		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId, bool testMode)
		{
			isInitialized = true;
			Debug.Log("Unity Ads initialised with game id " + gameId);
		}
	}
}

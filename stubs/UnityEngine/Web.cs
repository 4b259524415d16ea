// Stands in for Unity's UnityEngine services: WWW/WWWForm (real HTTP), AssetBundle, Resources, PlayerPrefs, Application, Time, Debug, legacy Network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string name, string value) => fields.Add(new KeyValuePair<string, string>(name, value ?? ""));
		public void AddField(string name, int value) => AddField(name, value.ToString());
	}

	public class WWW
	{
		static readonly HttpClient http = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(30) };
		public string text { get; }
		public string error { get; }
		public byte[] bytes { get; }
		/// <summary>
		/// isDone is always true and progress always 1, since the constructor waits for the whole
		/// reply; in Unity the download runs in the background and isDone turns true only when it
		/// ends.
		/// </summary>
		public bool isDone => true;
		public float progress => 1;
		public AssetBundle assetBundle { get; private set; }
		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			Engine.wwwCreated++;
			try
			{
				var req = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (form != null) req.Content = new FormUrlEncodedContent(form.fields);
				using (var resp = http.Send(req))
				{
					var ms = new MemoryStream();
					resp.Content.ReadAsStream().CopyTo(ms);
					bytes = ms.ToArray();
					text = System.Text.Encoding.UTF8.GetString(bytes);
					if (!resp.IsSuccessStatusCode) error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
			}
			catch (Exception e) { error = e.GetBaseException().Message; text = ""; bytes = new byte[0]; }
			Debug.Log("WWW " + (form == null ? "GET " : "POST ") + url + " -> " + (error ?? text));
		}
		/// <summary>
		/// The version is ignored and nothing is cached, so each call downloads again; Unity reuses
		/// a bundle already cached at that version.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			var w = new WWW(url);
			if (w.error == null) w.assetBundle = new AssetBundle(Path.GetFileName(url));
			return w;
		}
		public void Dispose() { }
	}

	public class AssetBundle : Object
	{
		internal string kind;
		internal AssetBundle(string file)
		{
			name = file;
			foreach (var k in new[] { "sound", "card", "magic", "scene", "monster" }) if (file.Contains("asset_" + k)) kind = k;
		}
		public Object Load(string name)
		{
			if (destroyed) return null;
			switch (kind)
			{
				case "sound": return new AudioClip { name = name };
				case "scene": case "monster": return GameObject.Prefab(name);
				default: return new Texture2D(name);
			}
		}
		public void Unload(bool unloadAllLoadedObjects) => destroyed = true;
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			var name = path.Substring(path.LastIndexOf('/') + 1);
			if (path == "GUISkin") return new GUISkin { name = name };
			if (path == "SynthRender") return new RenderTexture { name = name, width = 256, height = 256 };
			if (path.StartsWith("Particals/")) return GameObject.Prefab(name);
			// Any path yields an object here, a texture by default, whereas Unity's Resources.Load
			// gives null when no asset is at the path.
			return new Texture2D(name);
		}
		public static Object LoadAssetAtPath(string path, Type type)
		{
			var name = Path.GetFileNameWithoutExtension(path);
			if (type == typeof(GameObject) || !typeof(Object).IsAssignableFrom(type)) return GameObject.Prefab(name);
			var o = type == typeof(Texture2D) ? new Texture2D(name) : (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
	}

	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
		static T Get<T>(string key, T def) => prefs.TryGetValue(key, out var v) && v is T t ? t : def;
		public static int GetInt(string key, int def = 0) => Get(key, def);
		public static float GetFloat(string key, float def = 0) => Get(key, def);
		public static string GetString(string key, string def = "") => Get(key, def);
		public static void SetInt(string key, int value) => prefs[key] = value;
		public static void SetFloat(string key, float value) => prefs[key] = value;
		public static void SetString(string key, string value) => prefs[key] = value;
		public static bool HasKey(string key) => prefs.ContainsKey(key);
		public static void DeleteAll() => prefs.Clear();
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static void OpenURL(string url) => Engine.Output.WriteLine("[OpenURL] " + url);
		public static void Quit() => Engine.QuitRequested = true;
		public static void LoadLevel(int index) => Engine.pendingLevel = index;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier = Guid.NewGuid().ToString("N");
		public static string deviceName = Environment.MachineName;
	}

	public static class Caching
	{
		public static long maximumAvailableDiskSpace => new DriveInfo(Path.GetPathRoot(Path.GetFullPath(Environment.CurrentDirectory))).AvailableFreeSpace;
		public static bool CleanCache() => true;
	}

	public static class Time
	{
		public static float time => (float)Engine.time;
		/// <summary>
		/// Fixed at 1/30 s; in Unity deltaTime is the measured length of the last frame.
		/// </summary>
		public static float deltaTime => 1f / 30;
		public static float fixedDeltaTime = 0.02f;
		public static float timeSinceLevelLoad => (float)(Engine.time - Engine.levelStart);
	}

	public static class Debug
	{
		public static void Log(object message) => Engine.Log.WriteLine(message);
		public static void LogError(object message) => Engine.Log.WriteLine("ERROR: " + message);
	}

	public enum NetworkPeerType { Disconnected, Server, Client, Connecting }
	public enum RPCMode { Server, Others, OthersBuffered, All, AllBuffered }
	public enum NetworkConnectionError { NoError = 0, ConnectionFailed = 15 }

	public struct NetworkPlayer
	{
		internal int index;
		public string ipAddress => index == 0 ? "0.0.0.0" : "127.0.0.1";
		public int port => 0;
		public string guid => index.ToString();
		public override string ToString() => index.ToString();
	}

	public static class Network
	{
		public static NetworkPeerType peerType => NetworkPeerType.Disconnected;
		public static NetworkPlayer player => new NetworkPlayer();
		public static NetworkPlayer[] connections => new NetworkPlayer[0];
		public static void Disconnect(int timeout) { }
		public static void RemoveRPCs(NetworkPlayer p) { }
	}

	public class NetworkView : Behaviour
	{
		public void RPC(string name, RPCMode mode, params object[] args) => Debug.Log("RPC " + name + " dropped: not connected");
		public void RPC(string name, NetworkPlayer target, params object[] args) => Debug.Log("RPC " + name + " dropped: not connected");
	}
}

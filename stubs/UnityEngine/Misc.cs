// A plain stand-in for the Unity engine: input, screen and platform set by the host, debug
// printing, PlayerPrefs in a file, WWW over HttpClient, and the art and sound objects, which keep
// their state and draw or sound nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		/// <summary>
		/// Draws nothing in this stub, unlike Unity, which draws the line or ray in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public static class Screen
	{
		public static int width { get; set; } = 1024;
		public static int height { get; set; } = 768;
		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout { public const int NeverSleep = -1; }

	/// <summary>
	/// Gives the machine's name in this stub, where Unity gives an identifier that it derives for
	/// the device.
	/// </summary>
	public static class SystemInfo { public static string deviceUniqueIdentifier { get { return Environment.MachineName; } } }

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f);
		public static bool fog { get; set; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public TouchPhase phase { get; set; }
	}
	public struct AccelerationEvent
	{
		public Vector3 acceleration { get; set; }
		public float deltaTime { get; set; }
	}

	// What the player does, set by the host before each frame.
	public static class Input
	{
		public static Touch[] touches { get; set; } = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static Vector3 acceleration { get; set; } = new Vector3(0, 0, -1);
		/// <summary>
		/// Always one event here, built from the current acceleration and the frame time; Unity
		/// lists the readings taken since the last frame, so its array can hold none or several.
		/// </summary>
		public static AccelerationEvent[] accelerationEvents { get { return new[] { new AccelerationEvent { acceleration = acceleration, deltaTime = Time.deltaTime } }; } }
		public static Vector3 mousePosition { get; set; }
		public static bool mouseDown { get; set; }
		/// <summary>
		/// Only button 0 can report a press in this stub; Unity reports presses of any mouse
		/// button.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
	}

	// Kept in a file, so what a profile saves outlives the run; PLAYERPREFS_PATH names another file.
	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> values;
		static string Path
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
				return string.IsNullOrEmpty(path) ? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-standin", "PlayerPrefs.json") : path;
			}
		}
		static string loadedFrom;
		static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (values == null || loadedFrom != Path)
				{
					loadedFrom = Path;
					values = File.Exists(Path) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(Path)) : new Dictionary<string, JsonElement>();
				}
				return values;
			}
		}
		/// <summary>
		/// Each set rewrites the whole file at once in this stub, whereas Unity keeps changes in
		/// memory until PlayerPrefs.Save or a normal quit.
		/// </summary>
		static void Set(string key, object value) { Values[key] = JsonSerializer.SerializeToElement(value); Save(); }
		public static int GetInt(string key) { JsonElement e; return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int i) ? i : 0; }
		public static float GetFloat(string key) { JsonElement e; return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : 0f; }
		public static string GetString(string key) { JsonElement e; return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : ""; }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		static void Save() { Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(Path))); File.WriteAllText(Path, JsonSerializer.Serialize(values)); }
	}

	// A real HTTP GET (HttpClient honours http_proxy); file:// reads the file.
	public class WWW
	{
		readonly Task<string> request;
		public WWW(string url)
		{
			this.url = url;
			// http_proxy is read for each request (HttpClient reads it once per process), so a run can move it.
			string proxy = Environment.GetEnvironmentVariable("http_proxy");
			HttpClient client = new HttpClient(new HttpClientHandler { Proxy = string.IsNullOrEmpty(proxy) ? null : new System.Net.WebProxy(proxy) }) { Timeout = TimeSpan.FromSeconds(10) };
			request = url.StartsWith("file://") ? Task.Run(() => File.ReadAllText(new Uri(url).LocalPath)) : client.GetStringAsync(url);
		}
		public string url { get; private set; }
		public bool isDone { get { return request.IsCompleted; } }
		public string error { get { return request.IsFaulted ? request.Exception.InnerException.Message : null; } }
		public string text { get { return request.IsCompletedSuccessfully ? request.Result : ""; } }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }
		/// <summary>
		/// The version is ignored and nothing is cached in this stub, unlike Unity, which keeps
		/// downloaded asset bundles in its cache by version.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
	}

	public class Texture : Object
	{
		public int width { get; set; } = 64;
		public int height { get; set; } = 64;
	}
	public class Texture2D : Texture
	{
		// A blank placeholder image: a PNG of one colour, as a screenshot of nothing rendered.
		internal static void WriteBlankPng(string file, int w, int h)
		{
			using (var ms = new MemoryStream())
			{
				byte[] raw = new byte[(w * 3 + 1) * h];
				using (var z = new System.IO.Compression.ZLibStream(ms, System.IO.Compression.CompressionLevel.Fastest, true)) z.Write(raw, 0, raw.Length);
				using (var f = File.Create(file))
				{
					f.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
					Chunk(f, "IHDR", new byte[] { (byte)(w >> 24), (byte)(w >> 16), (byte)(w >> 8), (byte)w, (byte)(h >> 24), (byte)(h >> 16), (byte)(h >> 8), (byte)h, 8, 2, 0, 0, 0 });
					Chunk(f, "IDAT", ms.ToArray());
					Chunk(f, "IEND", new byte[0]);
				}
			}
		}
		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] head = System.Text.Encoding.ASCII.GetBytes(type);
			s.Write(BigEndian((uint)data.Length));
			s.Write(head); s.Write(data);
			byte[] all = new byte[4 + data.Length];
			head.CopyTo(all, 0); data.CopyTo(all, 4);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in all) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
			s.Write(BigEndian(~crc));
		}
		static byte[] BigEndian(uint v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		public Material() { }
		public Material(Material source) { name = source.name; color = source.color; mainTextureOffset = source.mainTextureOffset; foreach (var p in source.properties) properties[p.Key] = p.Value; }
		public Color color { get; set; } = Color.white;
		public Vector2 mainTextureOffset { get; set; }
		public void SetColor(string property, Color value) { properties[property] = value; if (property == "_Color") color = value; }
		public void SetTexture(string property, Texture value) { properties[property] = value; }
		public void SetTextureOffset(string property, Vector2 value) { properties[property] = value; if (property == "_MainTex") mainTextureOffset = value; }
	}

	public class AudioClip : Object { public float length { get; set; } = 1f; }

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		bool playing;
		float playingUntil;
		public bool isPlaying { get { return playing && (loop || Time.time < playingUntil); } }
		public void Play() { playing = clip != null; playingUntil = Time.time + (clip != null ? clip.length : 0); }
		public void Stop() { playing = false; }
		public void PlayOneShot(AudioClip c) { }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Light : Behaviour { public Color color { get; set; } = Color.white; }
}

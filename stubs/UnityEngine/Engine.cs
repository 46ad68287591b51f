// Stand-in for the Unity engine (UnityEngine): time, input, screen, application, saved data, resources and web requests.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;
		/// <summary>
		/// Every frame lasts a fixed 0.02 s scaled by timeScale here, whereas Unity measures
		/// deltaTime from the real frame.
		/// </summary>
		public static float deltaTime => 0.02f * timeScale;
		public static float realtimeSinceStartup => (float)Host.realtime;
	}

	public enum KeyCode
	{
		None = 0,
		/// <summary>
		/// Only these two keys exist here, so Enum.Parse rejects every other name that Unity's
		/// KeyCode has.
		/// </summary>
		Escape = 27
	}

	public struct Touch
	{
		public Vector2 position;
		public int tapCount;
	}

	public static class Input
	{
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
		internal static HashSet<int> buttons = new HashSet<int>(), pressedButtons = new HashSet<int>();

		// What the host pressed since the last frame is down for this frame only.
		internal static void Next()
		{
			keys = pressed;
			pressed = new HashSet<KeyCode>();
			buttons = pressedButtons;
			pressedButtons = new HashSet<int>();
		}

		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
		public static bool GetMouseButtonDown(int button) => buttons.Contains(button);
		public static Touch[] touches => Host.touches.ToArray();
	}

	public static class Screen
	{
		/// <summary>
		/// The screen is a fixed 800x480, whereas Unity reports the real display or window size.
		/// </summary>
		public static int width = 800, height = 480;
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public enum RuntimePlatform
	{
		LinuxPlayer,
		Android,
		IPhonePlayer
	}

	public static class Application
	{
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static int loadedLevel;
		public static int levelCount => Host.LevelCount;
		public static void LoadLevel(int index) => Host.LoadLevel(index);
		public static void LoadLevel(string name) => Host.LoadLevel(name);
		public static void Quit() => Host.quit = true;
		/// <summary>
		/// Only logs the address, whereas Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
	}

	// Kept in a plain key=value file, written on every change.
	public static class PlayerPrefs
	{
		static string path;
		static Dictionary<string, int> values = new Dictionary<string, int>();

		public static string file
		{
			get => path;
			set
			{
				path = value;
				values = File.Exists(path)
					? File.ReadAllLines(path).Select(l => l.Split('=')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => int.Parse(p[1]))
					: new Dictionary<string, int>();
			}
		}

		public static int GetInt(string key) => values.TryGetValue(key, out int v) ? v : 0;

		public static void SetInt(string key, int value)
		{
			values[key] = value;
			if (path != null)
			{
				File.WriteAllLines(path, values.Select(p => p.Key + "=" + p.Value));
			}
		}
	}

	public static class Resources
	{
		public static Object Load(string path, Type systemTypeInstance) => Host.resources.TryGetValue(path, out Object o) && systemTypeInstance.IsInstanceOfType(o) ? o : null;

		public static Object GetBuiltinResource(Type type, string path) => Load(path, type) ?? (Object)Activator.CreateInstance(type);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	public static class GUI
	{
		public static int depth;
		public static bool enabled = true;
		/// <summary>
		/// Draws nothing in this stub, unlike Unity, which draws the texture during OnGUI.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// Fetched at once: a file path (relative to the program's folder) or file:// URL, or http(s).
	public class WWW
	{
		byte[] bytes;
		public string error;

		public WWW(string url)
		{
			try
			{
				if (url.StartsWith("http://") || url.StartsWith("https://"))
				{
					using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
					bytes = client.GetByteArrayAsync(url).GetAwaiter().GetResult();
				}
				else
				{
					bytes = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, url.StartsWith("file://") ? url.Substring(7) : url));
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		public string text => bytes == null ? "" : Encoding.UTF8.GetString(bytes);

		// Width and height come from the PNG header.
		public Texture2D texture => bytes != null && bytes.Length >= 24
			? new Texture2D(BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(20)))
			: new Texture2D(8, 8);
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SpaceAttribute : Attribute
	{
		public SpaceAttribute(float height) { }
	}
}

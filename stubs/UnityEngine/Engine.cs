// Stand-in for UnityEngine's services: PlayerPrefs, Screen, Application, Handheld, Input, Debug, Resources, attributes, SceneManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		/// <summary>
		/// Prefs stay in memory and reach a file only after UseFile and Save, unlike Unity, which
		/// keeps them on the device.
		/// </summary>
		private static Dictionary<string, object> values = new Dictionary<string, object>();
		private static string file;

		/// <summary>Host only: keeps the prefs in this file, read now and written at each Save.</summary>
		public static void UseFile(string path)
		{
			file = path;
			values.Clear();
			if (!File.Exists(path))
				return;
			foreach (string line in File.ReadAllLines(path))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
					continue;
				if (parts[0] == "i") values[parts[1]] = int.Parse(parts[2]);
				else if (parts[0] == "f") values[parts[1]] = float.Parse(parts[2]);
				else values[parts[1]] = parts[2];
			}
		}

		public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return values.TryGetValue(key, out object v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string ? (string)v : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteAll() { values.Clear(); }

		public static void Save()
		{
			if (file != null)
				File.WriteAllLines(file, values.Select(p => string.Format("{0}\t{1}\t{2}", p.Value is int ? "i" : p.Value is float ? "f" : "s", p.Key, p.Value)));
		}
	}

	public static class Screen
	{
		/// <summary>
		/// The size and dpi are fixed values, unlike Unity, which reports the device's.
		/// </summary>
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
		public static float dpi { get; set; } = 320f;
	}

	public enum SystemLanguage { English, French, German, Spanish, Italian, Portuguese, Unknown }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum RuntimePlatform { LinuxPlayer, IPhonePlayer }

	public static class Application
	{
		/// <summary>Set by a test to go offline.</summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>Set by a test to run as an iPhone.</summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

		public static SystemLanguage systemLanguage
		{
			get
			{
				// The language comes from the prefix of the LANG environment variable, unlike
				// Unity, which asks the operating system.
				string lang = (Environment.GetEnvironmentVariable("LANG") ?? "en").ToLowerInvariant();
				string[] codes = { "en", "fr", "de", "es", "it", "pt" };
				int index = Array.FindIndex(codes, lang.StartsWith);
				return index < 0 ? SystemLanguage.Unknown : (SystemLanguage)index;
			}
		}
	}

	public static class Handheld
	{
		public static int vibrations { get; private set; }
		public static void Vibrate() { vibrations++; Debug.Log("Handheld: vibrate"); }
	}

	public enum KeyCode { None, P }

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return Host.keysDown.Contains((int)key); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && Host.touched; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Load<Object>(path); }

		public static T Load<T>(string path) where T : class
		{
			if (Host.prefabs.TryGetValue(path, out GameObject prefab))
				return prefab as T ?? prefab.GetComponent<T>();
			string file = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources")).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == path);
			if (file == null)
				return null;
			return new TextAsset { name = path, text = File.ReadAllText(file) } as T;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type[] types;
		public RequireComponent(params Type[] types) { this.types = types; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public class DefaultExecutionOrder : Attribute
	{
		public int order;
		public DefaultExecutionOrder(int order) { this.order = order; }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>At the end of the frame: destroys what DontDestroyOnLoad did not keep and builds the scene the host registered.</summary>
		public static void LoadScene(string sceneName)
		{
			// An unregistered scene throws here, while Unity logs an error instead.
			if (!Host.scenes.ContainsKey(sceneName))
				throw new ArgumentException("Scene '" + sceneName + "' is not registered");
			Host.pendingScene = sceneName;
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface IScore
	{
		long value { get; }
	}
}

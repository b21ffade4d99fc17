// Stand-in for the Unity engine (not a rebuild): time, input, vectors, logging, the application,
// player preferences, system info and Resources, each doing the plain real thing here.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
	public static class Time
	{
		static readonly Stopwatch watch = Stopwatch.StartNew ();

		public static float time {
			get { return (float)watch.Elapsed.TotalSeconds; }
		}
	}

	public static class Input
	{
		internal static bool buttonDown;
		internal static bool buttonUp;

		public static Vector3 mousePosition { get; internal set; }

		public static bool GetMouseButtonDown (int button)
		{
			return button == 0 && buttonDown;
		}

		public static bool GetMouseButtonUp (int button)
		{
			return button == 0 && buttonUp;
		}
	}

	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2 (float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static bool operator == (Vector2 a, Vector2 b)
		{
			return a.x == b.x && a.y == b.y;
		}

		public static bool operator != (Vector2 a, Vector2 b)
		{
			return !(a == b);
		}

		public override bool Equals (object other)
		{
			return other is Vector2 && this == (Vector2)other;
		}

		public override int GetHashCode ()
		{
			return HashCode.Combine (x, y);
		}

		public override string ToString ()
		{
			return "(" + x + ", " + y + ")";
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static implicit operator Vector2 (Vector3 v)
		{
			return new Vector2 (v.x, v.y);
		}
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Console.WriteLine (message);
		}

		public static void LogWarning (object message)
		{
			Console.WriteLine ("Warning: " + message);
		}

		public static void LogError (object message)
		{
			Console.WriteLine ("Error: " + message);
		}

		public static void LogException (Exception exception)
		{
			Console.WriteLine ("Exception: " + exception);
		}
	}

	public enum RuntimePlatform
	{
		LinuxEditor,
		IPhonePlayer,
		Android
	}

	public static class Application
	{
		// The editor, or an Android player when UNITY_PLATFORM is Android; the host may switch it.
		public static RuntimePlatform platform { get; set; } =
			Environment.GetEnvironmentVariable ("UNITY_PLATFORM") == "Android" ? RuntimePlatform.Android : RuntimePlatform.LinuxEditor;

		public static bool isEditor {
			get { return platform == RuntimePlatform.LinuxEditor; }
		}

		public static string dataPath {
			get { return Path.Combine (Environment.CurrentDirectory, "Assets"); }
		}

		public static string streamingAssetsPath {
			get { return Path.Combine (dataPath, "StreamingAssets"); }
		}

		public static string persistentDataPath {
			get { return Directory.CreateDirectory (Path.Combine (Environment.CurrentDirectory, "PersistentData")).FullName; }
		}
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, string> values = new Dictionary<string, string> ();

		public static string GetString (string key, string defaultValue)
		{
			string value;
			return values.TryGetValue (key, out value) ? value : defaultValue;
		}

		public static void SetString (string key, string value)
		{
			values [key] = value;
		}
	}

	public static class SystemInfo
	{
		public static string operatingSystem {
			get { return RuntimeInformation.OSDescription; }
		}

		public static string deviceModel {
			get { return Environment.MachineName; }
		}
	}

	public static class Resources
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions {Converters = {new JsonStringEnumConverter ()}};

		/// <summary>
		/// The asset at Assets/Resources/path.json: a JSON object whose "class" names the asset's
		/// class and whose other members are the values of its serialized fields. Null if none.
		/// </summary>
		public static Object Load (string path)
		{
			string file = Path.Combine (Application.dataPath, "Resources", path + ".json");
			if (!File.Exists (file)) {
				return null;
			}
			using (JsonDocument document = JsonDocument.Parse (File.ReadAllText (file))) {
				string className = document.RootElement.GetProperty ("class").GetString ();
				Type type = null;
				foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies ()) {
					type = type ?? assembly.GetType (className);
				}
				Object asset = (Object)Activator.CreateInstance (type, true);
				asset.name = Path.GetFileName (path);
				foreach (JsonProperty property in document.RootElement.EnumerateObject ()) {
					FieldInfo field = type.GetField (property.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					if (field != null) {
						field.SetValue (asset, property.Value.Deserialize (field.FieldType, options));
					}
				}
				return asset;
			}
		}
	}
}

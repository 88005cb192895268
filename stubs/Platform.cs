// Stand-in for the game engine's (UnityEngine) platform: Application, PlayerPrefs, Resources,
// Input (set by the host: one touch, which also acts as mouse button 0, and keys), Time, Screen,
// Debug, and the Android bridge (AndroidJavaObject / AndroidJavaClass) as a plain device stand-in
// (Android 4.4 or later) that logs its calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Application
	{
		static readonly byte[] blankImage = Convert.FromBase64String ("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC");

		/// <summary>The folder named by PERSISTENT_DATA_PATH, else PersistentData under the current directory.</summary>
		public static string persistentDataPath {
			get {
				string path = Environment.GetEnvironmentVariable ("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty (path))
					path = Path.Combine (Directory.GetCurrentDirectory (), "PersistentData");
				Directory.CreateDirectory (path);
				return path;
			}
		}

		public static void LoadLevel (string name) => Engine.pendingLevel = name;
		public static void Quit () => Engine.quit = true;

		/// <summary>Writes a blank placeholder image under persistentDataPath: the file is there at once, empty
		/// until the end of the frame.</summary>
		public static void CaptureScreenshot (string filename)
		{
			string path = Path.Combine (persistentDataPath, filename);
			File.WriteAllBytes (path, new byte[0]);
			Engine.endOfFrame += () => File.WriteAllBytes (path, blankImage);
		}
	}

	/// <summary>Keeps its values in PlayerPrefs.txt under persistentDataPath, one key=value a line.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string file => Path.Combine (Application.persistentDataPath, "PlayerPrefs.txt");

		static Dictionary<string, string> prefs {
			get {
				if (values == null)
					values = File.Exists (file) ? File.ReadAllLines (file).Select (line => line.Split ('=', 2)).ToDictionary (kv => kv[0], kv => kv[1]) : new Dictionary<string, string> ();
				return values;
			}
		}

		internal static void Reload () => values = null;
		public static int GetInt (string key, int defaultValue) => prefs.TryGetValue (key, out var v) ? int.Parse (v, CultureInfo.InvariantCulture) : defaultValue;
		public static float GetFloat (string key, float defaultValue) => prefs.TryGetValue (key, out var v) ? float.Parse (v, CultureInfo.InvariantCulture) : defaultValue;
		public static void SetInt (string key, int value) => prefs[key] = value.ToString (CultureInfo.InvariantCulture);
		public static void SetFloat (string key, float value) => prefs[key] = value.ToString ("R", CultureInfo.InvariantCulture);
		public static void Save () => File.WriteAllLines (file, prefs.Select (kv => kv.Key + "=" + kv.Value));
	}

	public static class Resources
	{
		/// <summary>A material for a .mat file under the Resources folder beside the program, else null.</summary>
		public static Object Load (string path)
		{
			string folder = Path.Combine (AppContext.BaseDirectory, "Resources", Path.GetDirectoryName (path));
			string name = Path.GetFileName (path);
			return Directory.Exists (folder) && File.Exists (Path.Combine (folder, name + ".mat")) ? new Material (name) : null;
		}
	}

	public enum KeyCode
	{
		Escape = 27
	}

	public enum TouchPhase
	{
		Began, Moved, Stationary, Ended, Canceled
	}

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	public static class Input
	{
		static KeyCode? keyDown;
		static Touch? touch;

		public static void SetKeyDown (KeyCode key) => keyDown = key;
		public static void SetTouch (Touch? value) => touch = value;
		internal static void EndFrame () => keyDown = null;

		public static bool GetKeyDown (KeyCode key) => keyDown == key;
		public static int touchCount => touch.HasValue ? 1 : 0;
		public static Touch[] touches => touch.HasValue ? new[] { touch.Value } : new Touch[0];
		public static Vector3 mousePosition => touch.HasValue ? touch.Value.position : Vector3.zero;
		public static bool GetMouseButtonUp (int button) => button == 0 && touch?.phase is TouchPhase.Ended or TouchPhase.Canceled;
	}

	public static class Time
	{
		public static float deltaTime => Engine.dt;
		public static float time => Engine.frameCount * Engine.dt;
	}

	public static class Screen
	{
		public static int width => 480;
		public static int height => 800;
	}

	public static class Debug
	{
		public static void Log (object message) => Console.WriteLine (message);
		public static void LogError (object message) => Console.WriteLine ("[ERROR] " + message);
		public static void DrawLine (Vector3 start, Vector3 end, Color color, float duration) { }
	}

	public class AndroidJavaObject
	{
		string id;

		AndroidJavaObject () { }

		public AndroidJavaObject (string className, params object[] args)
		{
			id = className + (args.Length > 0 ? "(" + string.Join (", ", args) + ")" : "");
			Debug.Log ("[ANDROID] new " + id);
		}

		public T GetStatic<T> (string field) => Result<T> (id + "." + field);
		public T CallStatic<T> (string method, params object[] args) => Result<T> (id + "." + method + "(" + string.Join (", ", args) + ")");
		public T Call<T> (string method, params object[] args) => CallStatic<T> (method, args);
		/// <summary>As on Android 4.4 and later, an app may not send the system's MEDIA_MOUNTED broadcast.</summary>
		public void Call (string method, params object[] args)
		{
			if (method == "sendBroadcast" && args[0].ToString ().Contains ("android.intent.action.MEDIA_MOUNTED"))
				throw new InvalidOperationException ("java.lang.SecurityException: Permission Denial: not allowed to send broadcast android.intent.action.MEDIA_MOUNTED");
			CallStatic<object> (method, args);
		}
		public override string ToString () => id;

		/// <summary>The device's storage is the data folder, so a path asked for is that folder.</summary>
		static T Result<T> (string call)
		{
			Debug.Log ("[ANDROID] " + call);
			return (T)(typeof (T) == typeof (string) ? Application.persistentDataPath : (object)new AndroidJavaObject { id = call });
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass (string className) : base (className) { }
	}
}

// Stand-in for the engine's static services (Time, Input, PlayerPrefs, Debug, Application, Resources,
// Physics, Screen, GUILayout, Gizmos), its coroutine yields and attributes, and the Social achievement
// service (a sign-in service: a plain stand-in that records what is reported and always succeeds).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {

	public static class Time {
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }

		internal static void Advance(float seconds) {
			deltaTime = seconds;
			time += seconds;
			realtimeSinceStartup += seconds;
		}

		internal static void Reset() { deltaTime = 0; time = 0; realtimeSinceStartup = 0; }
	}

	public enum KeyCode {
		None,
		Escape
	}

	public static class Input {
		internal static Vector3 v_mouse;
		internal static bool b_held, b_down, b_up;
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get { return v_mouse; } }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		/// <summary>
		/// Only button 0 is tracked, so any other button index is always false here. Unity also
		/// reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && b_held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && b_down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && b_up; }

		internal static void Reset() {
			v_mouse = Vector3.zero;
			b_held = b_down = b_up = false;
			keys.Clear();
		}
	}

	/// <summary>An in-memory store for the life of the process.</summary>
	public static class PlayerPrefs {
		static Dictionary<string, object> d_prefs = new Dictionary<string, object>();

		public static bool HasKey(string key) { return d_prefs.ContainsKey(key); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object o; return d_prefs.TryGetValue(key, out o) && o is int ? (int)o : defaultValue; }
		public static void SetInt(string key, int value) { d_prefs[key] = value; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object o; return d_prefs.TryGetValue(key, out o) && o is string ? (string)o : defaultValue; }
		public static void SetString(string key, string value) { d_prefs[key] = value; }
		public static void DeleteKey(string key) { d_prefs.Remove(key); }
		public static void DeleteAll() { d_prefs.Clear(); }
		public static void Save() { }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }

		public static void LogError(object message) {
			Host.Errors.Add("" + message);
			Console.WriteLine("Error: " + message);
		}

		public static void Break() { }
	}

	public static class Application {
		/// <summary>
		/// Always false here, while in Unity it is true when running inside the editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static int loadedLevel { get; set; }
		public static int targetFrameRate { get; set; }

		public static void Quit() { Host.QuitRequested = true; }
		public static void LoadLevel(string name) { Host.LevelRequested = name; }
		public static void LoadLevel(int index) { Host.LevelIndexRequested = index; }
		public static void LoadLevelAsync(string levelName) { Host.LevelRequested = levelName; }
	}

	/// <summary>Loads TextAssets from Resources/&lt;path&gt;.txt beside the program.</summary>
	public static class Resources {
		public static Object Load(string path) { return Load(path, typeof(TextAsset)); }

		public static Object Load(string path, Type systemTypeInstance) {
			string s_file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) || !File.Exists(s_file)) {
				return null;
			}
			TextAsset asset = new TextAsset(File.ReadAllText(s_file));
			asset.name = Path.GetFileName(path);
			return asset;
		}
	}

	/// <summary>Rays against the collider boxes; the nearest enabled one is hit.</summary>
	public static class Physics {
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) {
			hitInfo = new RaycastHit();
			float f_best = float.PositiveInfinity;
			foreach (Collider col in Host.LiveColliders()) {
				float f_t = col.bounds.Hit(ray);
				if (f_t >= 0 && f_t < f_best) {
					f_best = f_t;
					hitInfo.hitCollider = col;
					hitInfo.f_distance = f_t;
				}
			}
			return hitInfo.hitCollider != null;
		}
	}

	public static class Screen {
		/// <summary>
		/// Fixed at 1024 by 768 in this stub, unlike Unity, where these follow the actual window or
		/// screen size.
		/// </summary>
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
	}

	/// <summary>Draws nothing; a Button returns true once after the host presses a button of that text.</summary>
	public sealed class GUILayout {
		public static void BeginHorizontal() { }
		public static void EndHorizontal() { }
		public static bool Button(string text) { return Host.l_buttons.Remove(text); }
	}

	public sealed class Gizmos {
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public sealed class WaitForSeconds {
		internal float f_seconds;

		public WaitForSeconds(float seconds) { f_seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute {
		internal Type m_Type0;

		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	public static class Social {
		class LocalUser : SocialPlatforms.ILocalUser {
			public void Authenticate(Action<bool> callback) { callback(true); }
		}

		static SocialPlatforms.ILocalUser user = new LocalUser();

		public static SocialPlatforms.ILocalUser localUser { get { return user; } }

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			Host.Reported.Add(new KeyValuePair<string, double>(achievementID, progress));
			callback(true);
		}
	}
}

namespace UnityEngine.SocialPlatforms {
	public interface ILocalUser {
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter {
	/// <summary>Placeholder: the game imports the namespace and uses nothing from it.</summary>
	public class GameCenterPlatform { }
}

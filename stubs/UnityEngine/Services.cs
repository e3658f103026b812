// Stand-in for the Unity engine (see README): time, input, physics queries, saved preferences, resources and the player's settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, WindowsWebPlayer, WindowsEditor, IPhonePlayer, Android }

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		/// <summary>
		/// Starts as Android and changes only if the engine sets it, where Unity reports the
		/// platform the player really runs on. On Android, Input below also reports the pointer as
		/// a touch.
		/// </summary>
		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.Android;
		public static int targetFrameRate;
		public static void LoadLevel(int index) { Engine.LoadLevel(index); }
	}

	public static class Screen
	{
		/// <summary>
		/// Starts at 640 by 960 instead of the real display size that Unity reports.
		/// </summary>
		public static int width { get; internal set; } = 640;
		public static int height { get; internal set; } = 960;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get { return BitConverter.ToString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName))).Replace("-", "").ToLowerInvariant(); }
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Log(message == null ? "Null" : message.ToString()); }
	}

	/// <summary>Frames of 0.025 s real time; scaled time follows timeScale.</summary>
	public static class Time
	{
		public static float timeScale = 1;
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get { return Engine.frame; } }

		internal static void Reset() { timeScale = 1; deltaTime = 0; time = 0; realtimeSinceStartup = 0; }

		internal static void Advance()
		{
			deltaTime = Engine.frameTime * timeScale;
			time += deltaTime;
			// Advances by the fixed frame length rather than by the wall clock Unity reads, so it
			// counts frames, not elapsed seconds.
			realtimeSinceStartup += Engine.frameTime;
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>One pointer set by the host; on a touch platform it is also the first touch.</summary>
	public static class Input
	{
		static Vector3 pointer, framePointer, lastPointer;
		static bool down, frameDown, wasDown;

		internal static void Reset() { pointer = framePointer = lastPointer = Vector3.zero; down = frameDown = wasDown = false; }

		internal static void SetPointer(Vector3 position, bool isDown) { pointer = position; down = isDown; }

		internal static void BeginFrame()
		{
			wasDown = frameDown;
			lastPointer = framePointer;
			frameDown = down;
			framePointer = pointer;
		}

		public static Vector3 mousePosition { get { return framePointer; } }
		/// <summary>
		/// Only button 0 exists here, while Unity also reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && frameDown; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && frameDown && !wasDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !frameDown && wasDown; }

		static bool touchPlatform { get { return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer; } }

		public static int touchCount { get { return touchPlatform && (frameDown || wasDown) ? 1 : 0; } }

		public static Touch[] touches
		{
			get
			{
				if (touchCount == 0) return new Touch[0];
				TouchPhase phase = !wasDown ? TouchPhase.Began : !frameDown ? TouchPhase.Ended
					: framePointer != lastPointer ? TouchPhase.Moved : TouchPhase.Stationary;
				return new[] { new Touch { position = framePointer, phase = phase } };
			}
		}
	}

	/// <summary>No simulation: queries over collider boxes, and the ignore lists the scripts set.</summary>
	public static class Physics
	{
		static readonly HashSet<string> ignoredLayers = new HashSet<string>();
		static readonly HashSet<string> ignoredPairs = new HashSet<string>();

		internal static void Reset() { ignoredLayers.Clear(); ignoredPairs.Clear(); }

		static string Key(int a, int b) { return Math.Min(a, b) + ":" + Math.Max(a, b); }
		static string Key(Collider a, Collider b) { return Key(a.GetHashCode(), b.GetHashCode()); }

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			if (ignore) ignoredLayers.Add(Key(layer1, layer2));
			else ignoredLayers.Remove(Key(layer1, layer2));
		}

		public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ignoredLayers.Contains(Key(layer1, layer2)); }

		public static void IgnoreCollision(Collider collider1, Collider collider2) { ignoredPairs.Add(Key(collider1, collider2)); }

		internal static bool Ignored(GameObject a, GameObject b)
		{
			if (GetIgnoreLayerCollision(a.layer, b.layer)) return true;
			return a.collider != null && b.collider != null && ignoredPairs.Contains(Key(a.collider, b.collider));
		}

		static IEnumerable<Collider> Colliders()
		{
			foreach (GameObject go in Engine.SceneObjects())
			{
				Collider c = go.collider;
				if (go.activeSelf && c != null && c.enabled) yield return c;
			}
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			float best = float.MaxValue;
			foreach (Collider c in Colliders())
			{
				float t;
				if (Crosses(ray, c.transform.position, c.transform.lossyScale, out t) && t <= distance && t < best)
				{
					best = t;
					hitInfo.collider = c;
					hitInfo.distance = t;
					hitInfo.point = ray.origin + ray.direction * t;
				}
			}
			return hitInfo.collider != null;
		}

		/// <summary>Slab test against the box centred on the object with its scale as size.</summary>
		static bool Crosses(Ray ray, Vector3 centre, Vector3 size, out float enter)
		{
			// Unity's Raycast does not hit a collider the ray starts inside. Here near starts at
			// 0, so such a box is hit at distance 0.
			float near = 0, far = float.MaxValue;
			enter = 0;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] c = { centre.x, centre.y, centre.z }, h = { Math.Abs(size.x) / 2, Math.Abs(size.y) / 2, Math.Abs(size.z) / 2 };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9)
				{
					if (o[i] < c[i] - h[i] || o[i] > c[i] + h[i]) return false;
					continue;
				}
				float t1 = (c[i] - h[i] - o[i]) / d[i], t2 = (c[i] + h[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
				if (near > far) return false;
			}
			enter = near;
			return true;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			// Compares each object's position with the radius, not the extent of its collider as
			// Unity does.
			return Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && Vector3.Distance(c.transform.position, position) <= radius).ToArray();
		}
	}

	/// <summary>Ints kept in memory and written to the file that PLAYER_PREFS_FILE names.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, int> values;

		static string file { get { return Environment.GetEnvironmentVariable("PLAYER_PREFS_FILE") ?? "PlayerPrefs.txt"; } }

		internal static void Reload()
		{
			values = new Dictionary<string, int>();
			if (!File.Exists(file)) return;
			foreach (string line in File.ReadAllLines(file))
			{
				int tab = line.LastIndexOf('\t');
				if (tab > 0) values[line.Substring(0, tab)] = int.Parse(line.Substring(tab + 1));
			}
		}

		static Dictionary<string, int> all { get { if (values == null) Reload(); return values; } }

		public static int GetInt(string key) { int v; return all.TryGetValue(key, out v) ? v : 0; }
		public static void SetInt(string key, int value) { all[key] = value; }
		public static void Save() { File.WriteAllLines(file, all.Select(p => p.Key + "\t" + p.Value)); }
	}

	/// <summary>What the host registered under a path; anything else is missing, as an asset not in the build.</summary>
	public static class Resources
	{
		public static Object Load(string path)
		{
			Object asset;
			return Engine.assets.TryGetValue(path, out asset) ? asset : null;
		}

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			return Engine.assets.Where(p => p.Key.StartsWith(path + "/") && systemTypeInstance.IsInstanceOfType(p.Value)).Select(p => p.Value).ToArray();
		}
	}

	public class GUIStyle { }

	/// <summary>Immediate-mode GUI calls draw nothing here.</summary>
	public static class GUI
	{
		public static Matrix4x4 matrix;
		public static void BeginGroup(Rect position, string text, GUIStyle style) { }
		public static void EndGroup() { }
	}

	public static class GUIUtility
	{
		/// <summary>
		/// Unity rotates GUI.matrix about the pivot, but here the matrix stays as it was.
		/// </summary>
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
	}
}

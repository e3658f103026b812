// Stand-in for the Unity engine (see README): the player loop. Scenes, messages, coroutines and frames, driven by a host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal object wait;
		internal int yieldFrame;
		internal float yieldTime;
	}

	/// <summary>What a host calls to run the game's scripts: scenes, prefabs, frames, the pointer and contacts.</summary>
	public static class Engine
	{
		public const float frameTime = 0.025f;
		/// <summary>How far a sum of frame times may fall short of a length and still reach it (float rounding).</summary>
		public const float timeAllowance = 0.0001f;
		public static Action<string> log = Console.WriteLine;
		public static Action<int> levelLoaded;

		static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static bool building;
		static int pendingLevel = -1;
		internal static int frame;

		public static void RegisterScene(int index, Action build) { scenes[index] = build; }

		/// <summary>Builds an asset; a game object built here stays outside the scene as a prefab.</summary>
		public static void RegisterPrefab(string path, Func<Object> build)
		{
			building = true;
			try
			{
				Object asset = build();
				GameObject go = asset as GameObject;
				if (go != null) MarkPrefab(go);
				if (asset.name == "") asset.name = path.Substring(path.LastIndexOf('/') + 1);
				assets[path] = asset;
			}
			finally { building = false; }
		}

		static void MarkPrefab(GameObject go)
		{
			go.isPrefab = true;
			Forget(go);
			foreach (Transform c in go.transform.children) MarkPrefab(c.gameObject);
		}

		/// <summary>Clears the scene, the time and the pointer, rereads PlayerPrefs and loads the first scene.</summary>
		public static void Boot(int scene)
		{
			foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) DestroyTree(go);
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			Time.Reset();
			Input.Reset();
			Physics.Reset();
			PlayerPrefs.Reload();
			pendingLevel = -1;
			Load(scene);
		}

		public static void Step()
		{
			frame++;
			Time.Advance();
			Input.BeginFrame();
			RunStarts();
			// No FixedUpdate is sent and no physics step runs before Update, unlike Unity, which
			// calls FixedUpdate on its fixed timestep as often as each frame needs.
			Broadcast("Update", null, false, true);
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && Ready(c)) Advance(c);
			coroutines.RemoveAll(c => c.done);
			Broadcast("LateUpdate", null, false, true);
			// OnGUI is called once per frame here; Unity calls it once per GUI event, so at least
			// twice per frame, for layout and for repaint.
			Broadcast("OnGUI", null, false, true);
			// Animations advance after Update, coroutines, LateUpdate and OnGUI, so their events
			// fire at the end of the frame; Unity samples animations after Update and before
			// LateUpdate.
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.activeSelf) continue;
				Animation a = go.animation;
				if (a != null) a.Tick(Time.deltaTime);
			}
			if (pendingLevel >= 0)
			{
				int level = pendingLevel;
				pendingLevel = -1;
				Load(level);
			}
		}

		public static void Run(float seconds)
		{
			for (int i = 0; i < Math.Round(seconds / frameTime); i++) Step();
		}

		public static void SetPointer(Vector3 screenPosition, bool down) { Input.SetPointer(screenPosition, down); }

		public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }

		public static void SetPlatform(RuntimePlatform platform) { Application.platform = platform; }

		/// <summary>The engine reports that a and b collided: OnCollisionEnter on both, unless their collision is ignored.</summary>
		public static bool ReportCollision(GameObject a, GameObject b, float speed)
		{
			if (Physics.Ignored(a, b)) return false;
			Send(a, "OnCollisionEnter", new Collision(b, speed), true, SendMessageOptions.DontRequireReceiver);
			Send(b, "OnCollisionEnter", new Collision(a, speed), true, SendMessageOptions.DontRequireReceiver);
			return true;
		}

		/// <summary>The engine reports that a entered b's trigger.</summary>
		public static bool ReportTrigger(GameObject a, GameObject b)
		{
			if (Physics.Ignored(a, b)) return false;
			// Only a is told here; in Unity, both the trigger and the object that entered it
			// receive OnTriggerEnter.
			Send(a, "OnTriggerEnter", b.collider, true, SendMessageOptions.DontRequireReceiver);
			return true;
		}

		/// <summary>Sends a message to every script of every active object, as Unity does with OnApplicationPause.</summary>
		public static void Broadcast(string methodName, object value)
		{
			Broadcast(methodName, value, true, false);
		}

		public static IEnumerable<GameObject> SceneObjects() { return objects.ToArray(); }

		internal static void Log(string line) { log(line); }

		internal static void LoadLevel(int level) { pendingLevel = level; }

		static void Load(int level)
		{
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && !go.keptOnLoad) DestroyTree(go);
			Application.loadedLevel = level;
			Action build;
			if (!scenes.TryGetValue(level, out build)) throw new InvalidOperationException("no scene " + level);
			building = true;
			try { build(); }
			finally { building = false; }
			foreach (MonoBehaviour mb in behaviours.ToArray()) Wake(mb);
			if (levelLoaded != null) levelLoaded(level);
			Broadcast("OnLevelWasLoaded", level, true, false);
		}

		internal static void Introduce(GameObject go)
		{
			if (!objects.Contains(go)) objects.Add(go);
			go.isPrefab = false;
			foreach (Component c in go.components)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !behaviours.Contains(mb)) behaviours.Add(mb);
			}
			foreach (Transform child in go.transform.children) Introduce(child.gameObject);
			if (!building && go.transform.parent == null) WakeTree(go);
		}

		static void WakeTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour) Wake((MonoBehaviour)c);
			foreach (Transform child in go.transform.children.ToArray()) WakeTree(child.gameObject);
		}

		static void Wake(MonoBehaviour mb)
		{
			if (mb.awoken || mb.destroyed || !mb.gameObject.activeSelf || mb.gameObject.isPrefab) return;
			mb.awoken = true;
			Call(mb, "Awake", null, false);
			if (mb.enabled && !mb.destroyed) Call(mb, "OnEnable", null, false);
		}

		static bool InScene(GameObject go) { return !building && !go.isPrefab && !go.destroyed && objects.Contains(go); }

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || c.gameObject.isPrefab || !objects.Contains(c.gameObject)) return;
			behaviours.Add(mb);
			if (!building) Wake(mb);
		}

		internal static void ActiveChanged(GameObject go)
		{
			if (!InScene(go)) return;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null) continue;
				if (go.activeSelf)
				{
					if (!mb.awoken) Wake(mb);
					else if (mb.enabled) Call(mb, "OnEnable", null, false);
				}
				else
				{
					StopCoroutines(mb, null);
					if (mb.awoken && mb.enabled) Call(mb, "OnDisable", null, false);
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !mb.awoken || !InScene(mb.gameObject) || !mb.gameObject.activeSelf) return;
			Call(mb, mb.enabled ? "OnEnable" : "OnDisable", null, false);
		}

		internal static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
			foreach (Component c in go.components)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.awoken && mb.enabled && go.activeSelf && !go.destroyed) Call(mb, "OnDisable", null, false);
				if (mb != null) StopCoroutines(mb, null);
				// OnDestroy is never sent here, whereas Unity calls OnDestroy on each awoken
				// script of a destroyed object.
				c.destroyed = true;
			}
			go.destroyed = true;
			go.transform.SetParentRaw(null);
			Forget(go);
		}

		static void Forget(GameObject go)
		{
			objects.Remove(go);
			foreach (Component c in go.components)
				if (c is MonoBehaviour) behaviours.Remove((MonoBehaviour)c);
		}

		internal static void Removed(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			// A removed script gets neither OnDisable nor OnDestroy here; Unity sends OnDisable to
			// an enabled script on an active object and OnDestroy to an awoken one.
			StopCoroutines(mb, null);
			behaviours.Remove(mb);
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in behaviours.ToArray())
				{
					if (mb.started || !mb.awoken || mb.destroyed || !mb.enabled || !mb.gameObject.activeSelf) continue;
					mb.started = true;
					any = true;
					Call(mb, "Start", null, false);
				}
				if (!any) return;
			}
		}

		static void Broadcast(string methodName, object value, bool hasValue, bool startedOnly)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.destroyed || !mb.gameObject.activeSelf) continue;
				if (startedOnly && (!mb.started || !mb.enabled)) continue;
				Call(mb, methodName, value, hasValue);
			}
		}

		/// <summary>SendMessage: every script on the object with a method of that name, at any access level.</summary>
		internal static void Send(GameObject go, string methodName, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = false;
			// The object's active state is not checked, so an inactive object still receives the
			// message; Unity does not send messages to inactive objects.
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && Call(mb, methodName, value, hasValue)) received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Log("SendMessage " + methodName + " has no receiver!");
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
				if (found != null) break;
			}
			methods[key] = found;
			return found;
		}

		static bool Call(MonoBehaviour mb, string methodName, object value, bool hasValue)
		{
			MethodInfo m = FindMethod(mb.GetType(), methodName);
			if (m == null) return false;
			object[] args = new object[m.GetParameters().Length];
			if (args.Length == 1) args[0] = hasValue ? value : null;
			try
			{
				IEnumerator routine = m.Invoke(mb, args) as IEnumerator;
				if (routine != null) StartCoroutine(mb, routine, null);
			}
			catch (TargetInvocationException e) { LogException(e.InnerException); }
			return true;
		}

		static void LogException(Exception e)
		{
			Log(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			if (!owner.gameObject.activeSelf || owner.destroyed)
			{
				Log("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				c.done = true;
				return c;
			}
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			try
			{
				if (!c.routine.MoveNext()) { c.done = true; return; }
			}
			catch (Exception e)
			{
				LogException(e);
				c.done = true;
				return;
			}
			c.wait = c.routine.Current;
			c.yieldFrame = frame;
			c.yieldTime = Time.time;
		}

		static bool Ready(Coroutine c)
		{
			if (c.wait is Coroutine) return ((Coroutine)c.wait).done;
			if (c.wait is WWW) return ((WWW)c.wait).isDone;
			if (frame <= c.yieldFrame) return false;
			if (c.wait is WaitForSeconds) return Time.time >= c.yieldTime + ((WaitForSeconds)c.wait).seconds - timeAllowance;
			return true;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine c in coroutines)
				if (c.owner == (object)owner && (methodName == null || c.methodName == methodName)) c.done = true;
		}
	}
}

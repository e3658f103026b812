// Stand-in for the Unity engine (see README): the built-in components and assets the scripts use. Nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class Font : Object { }

	public class AudioClip : Object
	{
		public float length;
	}

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public Material material = new Material();

		internal override Component CloneFor(GameObject go)
		{
			var copy = (Renderer)base.CloneFor(go);
			copy.material = new Material { name = material.name, mainTexture = material.mainTexture };
			return copy;
		}
	}

	public class ConstantForce : Component
	{
		public Vector3 force;
	}

	/// <summary>A box the size of the object's scale, for raycasts, overlaps and reported contacts.</summary>
	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class Collision
	{
		public Collider collider { get; private set; }
		public GameObject gameObject { get; private set; }
		public Vector3 relativeVelocity { get; private set; }
		public Transform transform { get { return gameObject.transform; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }

		internal Collision(GameObject other, float speed)
		{
			gameObject = other;
			collider = other.collider;
			// relativeVelocity carries only the reported speed, along y, with x and z zero; in
			// Unity it is the actual relative linear velocity of the two bodies at contact.
			relativeVelocity = new Vector3(0, speed, 0);
		}
	}

	/// <summary>No simulation: a body keeps what the scripts set, and explosions change its velocity.</summary>
	public class Rigidbody : Component
	{
		public bool isKinematic;
		public Vector3 velocity, angularVelocity;
		public float drag;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		/// <summary>One physics step (0.02 s) of the force, falling off linearly to nothing at the radius.</summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			Vector3 away = position - explosionPosition;
			float distance = away.magnitude;
			if (distance > explosionRadius || isKinematic) return;
			// The velocity change is not scaled by any mass, since this stub has none; in Unity
			// the same force changes a heavier body's velocity less.
			velocity += away.normalized * explosionForce * (1 - distance / explosionRadius) * 0.02f;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1, time;
		public bool loop, mute;
		/// <summary>
		/// isPlaying stays true and time stays at 0 until Stop, however long the clip is; in Unity,
		/// time advances during play, and a non-looping source stops by itself at the end of its
		/// clip.
		/// </summary>
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; time = 0; }
		public void Stop() { isPlaying = false; }
		/// <summary>
		/// This plays nothing and changes no state here; Unity plays the given clip once alongside
		/// whatever the source is playing.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }
	}

	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	public class AnimationClip : Object
	{
		public float length;
		internal List<AnimationEvent> events = new List<AnimationEvent>();
		public void AddEvent(AnimationEvent evt) { events.Add(evt); }
	}

	public class AnimationState
	{
		public float speed = 1, time;
		internal AnimationClip clip;
		internal bool playing;
		public float length { get { return clip.length; } }
		public string name { get; internal set; }
	}

	/// <summary>Clips by name; frames advance the playing ones and send their events to the object's scripts.</summary>
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name]
		{
			get { AnimationState s; return states.TryGetValue(name, out s) ? s : null; }
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			states[newName] = new AnimationState { clip = clip, name = newName };
			if (this.clip == null) this.clip = clip;
		}

		/// <summary>Stops the others; a state already playing goes on from where it is.</summary>
		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null)
			{
				Debug.Log("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState other in states.Values)
				if (other != s) other.playing = false;
			if (!s.playing) s.time = s.speed < 0 ? s.length : 0;
			s.playing = true;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in states.Values) s.playing = false;
		}

		public void Stop(string name)
		{
			AnimationState s = this[name];
			if (s != null) s.playing = false;
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.playing;
		}

		/// <summary>The name of the state that plays, or null.</summary>
		public string playing
		{
			get
			{
				foreach (AnimationState s in states.Values) if (s.playing) return s.name;
				return null;
			}
		}

		internal void Tick(float deltaTime)
		{
			foreach (AnimationState s in new List<AnimationState>(states.Values))
			{
				if (!s.playing) continue;
				float from = s.time;
				s.time += deltaTime * s.speed;
				// There is no wrap mode: a state stops once it runs past either end, so no clip
				// loops here, whereas Unity wraps a state that is set to loop.
				bool ended = s.time >= s.length || s.time < 0;
				float to = Mathf.Clamp(s.time, 0, s.length);
				foreach (AnimationEvent e in s.clip.events)
					if (e.time > from && e.time <= to)
						gameObject.SendMessage(e.functionName, null, SendMessageOptions.DontRequireReceiver);
				if (ended) s.playing = false;
			}
		}

		internal override Component CloneFor(GameObject go)
		{
			var copy = (Animation)base.CloneFor(go);
			copy.states = new Dictionary<string, AnimationState>();
			foreach (var pair in states)
				copy.states[pair.Key] = new AnimationState { clip = pair.Value.clip, name = pair.Key, speed = pair.Value.speed };
			return copy;
		}
	}

	/// <summary>An orthographic camera looking along +z; its view is 2 x orthographicSize high.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.SceneObjects())
				{
					Camera c = go.camera;
					if (go.activeSelf && go.tag == "MainCamera" && c != null && c.enabled) return c;
				}
				return null;
			}
		}

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			// These mappings ignore the camera's rotation, so they hold only for an unrotated
			// camera; Unity maps points through the camera's full transform.
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - 0.5f) * 2 * orthographicSize * aspect, c.y + (p.y - 0.5f) * 2 * orthographicSize, c.z + p.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / (2 * orthographicSize * aspect) + 0.5f, (p.y - c.y) / (2 * orthographicSize) + 0.5f, p.z - c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			return ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z));
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), new Vector3(0, 0, 1));
		}
	}

	public class GUIElement : Behaviour { }

	/// <summary>Drawn at its viewport position, its scale giving its size on screen.</summary>
	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);

		public Rect GetScreenRect()
		{
			Vector3 p = transform.position, s = transform.lossyScale;
			return new Rect((p.x - s.x / 2) * Screen.width, (p.y - s.y / 2) * Screen.height, s.x * Screen.width, s.y * Screen.height);
		}
	}

	public class GUIText : GUIElement
	{
		public string text;
	}

	public class GUILayer : Behaviour
	{
		/// <summary>The top GUITexture (highest z) whose screen rectangle holds the point.</summary>
		public GUIElement HitTest(Vector3 screenPosition)
		{
			// Only GUITexture elements are hit-tested here; Unity's HitTest can also return a
			// GUIText.
			GUITexture best = null;
			foreach (GameObject go in Engine.SceneObjects())
			{
				GUITexture t = go.guiTexture;
				if (!go.activeSelf || t == null || !t.enabled || !t.GetScreenRect().Contains(screenPosition)) continue;
				if (best == null || go.transform.position.z > best.transform.position.z) best = t;
			}
			return best;
		}
	}
}

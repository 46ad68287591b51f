// Stand-in for the Unity engine (UnityEngine): the engine's loop, which the host (example/, tests) drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public int frame;
			public double until;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Component> components = new List<Component>();
		static List<Routine> routines = new List<Routine>();
		static List<(Object target, double due)> destroys = new List<(Object, double)>();
		static List<(string name, Action build)> levels = new List<(string, Action)>();
		internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static int frameCount, levelToLoad = -1;
		internal static double time, realtime;

		/// <summary>Set once Application.Quit has been called.</summary>
		public static bool quit;

		/// <summary>The fingers on the screen, which Input.touches reports.</summary>
		public static List<Touch> touches = new List<Touch>();

		/// <summary>Forgets every object, level, resource and input, for a new run in the same process.</summary>
		public static void Reset()
		{
			foreach (Object o in objects.Concat<Object>(components))
			{
				o.destroyed = true;
			}
			objects.Clear(); components.Clear(); routines.Clear(); destroys.Clear(); levels.Clear(); resources.Clear(); touches.Clear();
			Input.axes.Clear(); Input.keys.Clear(); Input.buttons.Clear(); Input.pressed.Clear(); Input.pressedButtons.Clear();
			frameCount = 0; levelToLoad = -1; time = realtime = 0; quit = false;
			Time.timeScale = 1f; AudioListener.volume = 1f; Application.loadedLevel = 0;
		}

		public static void AddLevel(string name, Action build) => levels.Add((name, build));

		internal static int LevelCount => levels.Count;

		internal static void LoadLevel(string name) => levelToLoad = levels.FindIndex(l => l.name == name);

		internal static void LoadLevel(int index) => levelToLoad = index;

		/// <summary>Makes a GameObject an asset: it leaves the scene and is only found by Resources.Load or cloned.</summary>
		public static void AddResource(string name, Object asset)
		{
			if (asset is GameObject g)
			{
				g.asset = true;
			}
			resources[name] = asset;
		}

		/// <summary>The live components of active objects, in creation order.</summary>
		public static List<Component> ActiveComponents() => components.Where(c => !c.destroyed && c.gameObject.activeInHierarchy).ToList();

		public static void Seed(int seed) => Random.source = new System.Random(seed);

		public static void PressKey(KeyCode key) => Input.pressed.Add(key);

		public static void PressMouse(int button) => Input.pressedButtons.Add(button);

		public static void SetAxis(string axis, float value) => Input.axes[axis] = value;

		/// <summary>Collider a hits collider b: each side's scripts get OnCollisionEnter, b's with the mirrored contacts.</summary>
		public static void Hit(Collider a, Collider b, Vector3 relativeVelocity, params ContactPoint[] contacts)
		{
			Collide(a, b, relativeVelocity, contacts.Select(c => new ContactPoint { point = c.point, normal = c.normal, thisCollider = a }).ToArray());
			Collide(b, a, -relativeVelocity, contacts.Select(c => new ContactPoint { point = c.point, normal = -c.normal, thisCollider = b }).ToArray());
		}

		static void Collide(Collider self, Collider other, Vector3 velocity, ContactPoint[] contacts)
		{
			Transform t = self.transform;
			while (t.parent != null && t.gameObject.GetComponent<Rigidbody>() == null)
			{
				t = t.parent;
			}
			GameObject target = t.gameObject.GetComponent<Rigidbody>() != null ? t.gameObject : self.gameObject;
			if (!target.activeInHierarchy || self.destroyed)
			{
				return;
			}
			var collision = new Collision { gameObject = other.gameObject, relativeVelocity = velocity, contacts = contacts };
			// Only OnCollisionEnter is sent, and only when Hit is called. Unity's physics detects
			// contacts itself and also sends OnCollisionStay and OnCollisionExit.
			foreach (MonoBehaviour m in target.components.OfType<MonoBehaviour>().ToList())
			{
				Send(m, "OnCollisionEnter", collision);
			}
		}

		/// <summary>Runs frames of 0.02 s in the engine's order.</summary>
		public static void Frame(int count = 1)
		{
			for (int n = 0; n < count && !quit; n++)
			{
				frameCount++;
				// Each frame advances a fixed 0.02 s, scaled by timeScale for game time, whereas
				// Unity's frame length follows real time.
				time += 0.02 * Time.timeScale;
				realtime += 0.02;
				Input.Next();
				for (int i = 0; i < components.Count; i++)
				{
					if (components[i] is MonoBehaviour m && m.awoken && !m.started && m.enabled && Live(m))
					{
						m.started = true;
						Send(m, "Main", null);
						Send(m, "Start", null);
					}
				}
				if (Time.timeScale > 0f)
				{
					// FixedUpdate runs exactly once per frame here and is skipped at timeScale 0.
					// Unity runs it zero or more times per frame to keep a fixed physics step.
					Broadcast("FixedUpdate", null, true);
				}
				Broadcast("Update", null, true);
				foreach (Routine r in routines.ToList())
				{
					if (!Live(r.owner))
					{
						routines.Remove(r);
					}
					else if (r.frame < frameCount && time + 1e-6 >= r.until && !Step(r))
					{
						routines.Remove(r);
					}
				}
				Broadcast("LateUpdate", null, true);
				Broadcast("OnGUI", null, true);
				EndOfFrame();
			}
		}

		static bool Live(MonoBehaviour m) => !m.destroyed && m.gameObject.activeInHierarchy;

		/// <summary>Sends a message to every running script, as the engine does for focus and level loads.</summary>
		public static void Broadcast(string message, object value, bool perFrame = false)
		{
			foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToList())
			{
				if (Live(m) && (perFrame ? m.enabled && m.started : m.awoken))
				{
					Send(m, message, value);
				}
			}
		}

		static void EndOfFrame()
		{
			foreach (var d in destroys.ToList())
			{
				if (time + 1e-6 >= d.due)
				{
					destroys.Remove(d);
					DestroyNow(d.target);
				}
			}
			int level = levelToLoad;
			levelToLoad = -1;
			if (level >= 0)
			{
				foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.kept && !g.asset && !g.destroyed).ToList())
				{
					DestroyNow(g);
				}
			}
			objects.RemoveAll(g => g.destroyed);
			components.RemoveAll(c => c.destroyed);
			if (level >= 0)
			{
				Application.loadedLevel = level;
				levels[level].build();
				Broadcast("OnLevelWasLoaded", level);
			}
		}

		internal static void Destroy(Object target, float t)
		{
			if (target is not null)
			{
				destroys.Add((target, time + t));
			}
		}

		static void DestroyNow(Object target)
		{
			if (target is GameObject g)
			{
				foreach (Transform child in g.transform.children.ToList())
				{
					DestroyNow(child.gameObject);
				}
				g.transform.parent?.children.Remove(g.transform);
				foreach (Component c in g.components)
				{
					c.destroyed = true;
				}
			}
			else if (target is Component c)
			{
				c.gameObject.components.Remove(c);
			}
			target.destroyed = true;
		}

		internal static T Attach<T>(GameObject g) where T : Component => (T)Attach(g, typeof(T));

		static Component Attach(GameObject g, Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = g;
			if (c is Transform t)
			{
				if (g.transform != null)
				{
					Transform old = g.transform;
					t.localPosition = old.localPosition; t.localRotation = old.localRotation; t.localScale = old.localScale;
					t.SetParent(old.parent, false);
					old.SetParent(null, false);
					foreach (Transform child in old.children.ToList())
					{
						child.SetParent(t, false);
					}
					g.components.Remove(old);
					old.destroyed = true;
				}
				g.transform = t;
			}
			g.components.Add(c);
			components.Add(c);
			return c;
		}

		internal static void Awake(MonoBehaviour m)
		{
			m.awoken = true;
			Send(m, "Awake", null);
		}

		// Runs the pending Awake of every script under g that is now active.
		internal static void Awaken(GameObject g)
		{
			if (!g.activeInHierarchy)
			{
				return;
			}
			foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().Where(m => !m.awoken).ToList())
			{
				Awake(m);
			}
			foreach (Transform child in g.transform.children.ToList())
			{
				Awaken(child.gameObject);
			}
		}

		internal static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
		{
			var clone = new GameObject(source.name) { tag = source.tag, activeSelf = source.activeSelf };
			foreach (Component c in source.components)
			{
				Component copy = c is Transform && !(c is RectTransform) ? clone.transform : Attach(clone, c.GetType());
				map[c] = copy;
			}
			map[source] = clone;
			Transform t = clone.transform;
			t.localPosition = source.transform.localPosition; t.localRotation = source.transform.localRotation; t.localScale = source.transform.localScale;
			foreach (Transform child in source.transform.children)
			{
				Clone(child.gameObject, map).transform.SetParent(t, false);
			}
			return clone;
		}

		// Copies what Unity would serialize: public fields and [SerializeField] ones, pointing references inside the clone at the clone.
		internal static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component) && type != typeof(GameObject) && type != typeof(Transform); type = type.BaseType)
			{
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
					{
						object value = f.GetValue(from);
						// The value is assigned as is, so an array or list is shared by the
						// original and the clone. Unity's Instantiate gives the clone its own copy
						// of serialized collections.
						f.SetValue(to, value is Object o && map.TryGetValue(o, out Object mapped) ? mapped : value);
					}
				}
			}
		}

		/// <summary>Calls the named method of m at any access level, with value when it takes one; a returned IEnumerator runs as a coroutine.</summary>
		internal static bool Send(MonoBehaviour m, string name, object value)
		{
			if (!methods.TryGetValue((m.GetType(), name), out MethodInfo method))
			{
				for (Type type = m.GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
				{
					method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length <= 1);
				}
				methods[(m.GetType(), name)] = method;
			}
			if (method == null)
			{
				return false;
			}
			try
			{
				object result = method.Invoke(m, method.GetParameters().Length == 0 ? null : new[] { value });
				if (result is IEnumerator routine)
				{
					StartCoroutine(m, routine);
				}
			}
			catch (TargetInvocationException e)
			{
				// Only the exception's type and message are logged, with no stack trace, unlike
				// Unity's console.
				Debug.Log(e.InnerException.GetType().Name + " in " + m.GetType().Name + "." + name + ": " + e.InnerException.Message);
			}
			return true;
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			var r = new Routine { owner = owner, body = body };
			if (Step(r))
			{
				routines.Add(r);
			}
		}

		static bool Step(Routine r)
		{
			try
			{
				if (!r.body.MoveNext())
				{
					return false;
				}
			}
			catch (Exception e)
			{
				Debug.Log(e.GetType().Name + " in " + r.owner.GetType().Name + ": " + e.Message);
				return false;
			}
			r.frame = frameCount;
			r.until = r.body.Current is WaitForSeconds w ? time + w.seconds : 0;
			return true;
		}
	}
}

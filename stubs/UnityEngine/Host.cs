// Stand-in for Unity's engine: the player loop (the scene, frames of 1/30 s game time, messages, input) for the host program and tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		static string s_DataPath;
		internal static bool s_QuitRequested;
		internal static int s_Ticks;                   // frames completed since Reset
		internal static bool s_InFrame;
		internal static bool s_EndOfFrame;
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();      // scene objects, creation order
		internal static readonly List<Component> s_Components = new List<Component>();    // scene components, creation order
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static readonly List<Object> s_DestroyQueue = new List<Object>();
		internal static readonly List<KeyValuePair<Object, double>> s_DelayedDestroys = new List<KeyValuePair<Object, double>>();
		static readonly List<KeyValuePair<int, Action>> s_Later = new List<KeyValuePair<int, Action>>();

		internal static Vector3 s_MousePosition;
		internal static Vector3 s_Acceleration = new Vector3(0, -1, 0);
		internal static bool s_MouseDown, s_MouseHeld, s_MouseUp;
		internal static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();

		/// <summary>The save folder (Application.persistentDataPath); setting it creates the folder and drops the PlayerPrefs cache.</summary>
		public static string DataPath
		{
			get
			{
				if (s_DataPath == null)
					DataPath = "save";
				return s_DataPath;
			}
			set
			{
				s_DataPath = Path.GetFullPath(value);
				Directory.CreateDirectory(s_DataPath);
				PlayerPrefs.s_Values = null;
			}
		}

		/// <summary>Game time in seconds since Reset.</summary>
		public static float Time
		{
			get { return (float)(s_Ticks / 30.0); }
		}

		public static bool QuitRequested
		{
			get { return s_QuitRequested; }
		}

		// The frame in progress, or the last one completed.
		internal static int CurrentFrame
		{
			get { return s_InFrame ? s_Ticks + 1 : s_Ticks; }
		}

		/// <summary>Destroys every scene object at once (no messages); clears coroutines, time, input, gravity, the quit request and the PlayerPrefs cache.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_Objects)
			{
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components)
					c.m_Destroyed = true;
			}
			s_Objects.Clear();
			s_Components.Clear();
			s_Coroutines.Clear();
			s_DestroyQueue.Clear();
			s_DelayedDestroys.Clear();
			s_Later.Clear();
			s_Ticks = 0;
			s_InFrame = false;
			s_EndOfFrame = false;
			s_MousePosition = Vector3.zero;
			s_Acceleration = new Vector3(0, -1, 0);
			s_MouseDown = s_MouseHeld = s_MouseUp = false;
			s_Keys.Clear();
			Physics.gravity = new Vector3(0, -9.81f, 0);
			Physics.Reset();
			s_QuitRequested = false;
			PlayerPrefs.s_Values = null;
		}

		/// <summary>One frame of 1/30 s: Starts, physics, Update, coroutines, end-of-frame coroutines, destroys; then time advances and one-frame input is cleared.</summary>
		public static void Frame()
		{
			s_InFrame = true;
			s_EndOfFrame = false;
			int frame = s_Ticks + 1;
			try
			{
				foreach (KeyValuePair<int, Action> later in s_Later.ToArray())
				{
					if (later.Key > frame)
						continue;
					s_Later.Remove(later);
					Run(later.Value);
				}
				foreach (Component c in s_Components.ToArray())
				{
					if (!c.m_Started && c.m_Born < frame && Live(c))
					{
						c.m_Started = true;
						object result = Message(c, "Start");
						if (result is IEnumerator && c is MonoBehaviour)
							((MonoBehaviour)c).StartCoroutine((IEnumerator)result);
					}
				}
				Run(() => Physics.Step(1 / 30f));
				foreach (Component c in s_Components.ToArray())
				{
					if (c.m_Started && Live(c))
						Message(c, "Update");
				}
				foreach (Coroutine co in s_Coroutines.ToArray())
				{
					if (co.Due(frame, false) && Runs(co))
						co.Step();
				}
				s_EndOfFrame = true;
				foreach (Coroutine co in s_Coroutines.ToArray())
				{
					if (co.Due(frame, true) && Runs(co))
						co.Step();
				}
				double now = (s_Ticks + 1) / 30.0;   // a time is reached in the frame that ends at or after it
				foreach (KeyValuePair<Object, double> d in s_DelayedDestroys.ToArray())
				{
					if (d.Value <= now + 1e-6)
					{
						s_DelayedDestroys.Remove(d);
						s_DestroyQueue.Add(d.Key);
					}
				}
				for (int round = 0; round < 100 && s_DestroyQueue.Count > 0; round++)
				{
					Object[] queue = s_DestroyQueue.ToArray();
					s_DestroyQueue.Clear();
					foreach (Object o in queue)
						Object.DestroyImmediate(o);
				}
			}
			finally
			{
				s_Ticks++;
				s_InFrame = false;
				s_EndOfFrame = false;
				s_MouseDown = s_MouseUp = false;
				s_Keys.Clear();
				s_Objects.RemoveAll(o => o.m_Destroyed);
				s_Components.RemoveAll(c => c.m_Destroyed);
				s_Coroutines.RemoveAll(co => co.m_Done);
			}
		}

		/// <summary>Runs frames until that much game time has passed (at least one frame).</summary>
		public static void Wait(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Ceiling(seconds * 30.0 - 1e-4));
			for (int i = 0; i < frames; i++)
				Frame();
		}

		/// <summary>The scene's root objects in creation order.</summary>
		public static List<GameObject> RootObjects()
		{
			List<GameObject> roots = new List<GameObject>();
			foreach (GameObject go in s_Objects)
			{
				if (!go.m_Destroyed && go.transform.m_Parent == null)
					roots.Add(go);
			}
			return roots;
		}

		/// <summary>Calls that method (any access, matching argument count) on every component of every active scene object.</summary>
		public static void Broadcast(string method, params object[] args)
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy)
					continue;
				foreach (Component c in go.m_Components.ToArray())
				{
					if (c.m_Destroyed)
						continue;
					MethodInfo m = Find(c.GetType(), method, args.Length);
					if (m != null)
						Invoke(c, m, args);
				}
			}
		}

		/// <summary>Mouse input for the next frame: down and up last one frame, held stays until changed.</summary>
		public static void SetMouse(Vector3 position, bool down, bool held, bool up)
		{
			s_MousePosition = position;
			s_MouseDown = down;
			s_MouseHeld = held;
			s_MouseUp = up;
		}

		/// <summary>The phone's tilt (Input.acceleration, in g) from the next frame on; upright is (0, -1, 0).</summary>
		public static void SetAcceleration(Vector3 acceleration)
		{
			s_Acceleration = acceleration;
		}

		/// <summary>GetKey(key) is true during the next frame only.</summary>
		public static void PressKey(KeyCode key)
		{
			s_Keys.Add(key);
		}

		// ---- engine internals ----

		internal static void SetQuitRequested()
		{
			s_QuitRequested = true;
		}

		// Runs the action at the start of the next frame.
		internal static void NextFrame(Action action)
		{
			s_Later.Add(new KeyValuePair<int, Action>(CurrentFrame + 1, action));
		}

		internal static void Report(Exception e)
		{
			Console.Error.WriteLine(e);
		}

		static void Run(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Report(e);
			}
		}

		static bool Live(Component c)
		{
			return !c.m_Destroyed && c.IsOn && c.m_GameObject.activeInHierarchy;
		}

		static bool Runs(Coroutine co)
		{
			MonoBehaviour owner = co.m_Owner;
			if (owner.m_Destroyed || !owner.m_GameObject.activeInHierarchy)
			{
				co.m_Done = true;
				return false;
			}
			return true;
		}

		internal static void AddToScene(Component c)
		{
			c.m_Born = CurrentFrame;
			if (!(c is Transform))
				s_Components.Add(c);
		}

		// Awake (once) and OnEnable of a component on an object that is active.
		internal static void Wake(Component c)
		{
			if (!c.m_Awoken)
			{
				c.m_Awoken = true;
				Message(c, "Awake");
			}
			if (!c.m_Destroyed && c.IsOn && c.m_GameObject.activeInHierarchy)
				Message(c, "OnEnable");
		}

		// The object has just become active in the hierarchy: wake its active part, parents before children.
		internal static void Activate(GameObject go)
		{
			List<GameObject> list = new List<GameObject>();
			Subtree(go.transform, list);
			foreach (GameObject o in list)
			{
				foreach (Component c in o.m_Components.ToArray())
				{
					if (!c.m_Destroyed && o.activeInHierarchy)
						Wake(c);
				}
			}
		}

		// The object has just become inactive in the hierarchy: OnDisable and stop the coroutines of its part that was active.
		internal static void Deactivate(GameObject go)
		{
			List<GameObject> list = new List<GameObject>();
			list.Add(go);
			for (int i = 0; i < go.transform.childCount; i++)
				Subtree(go.transform.GetChild(i), list);
			foreach (GameObject o in list)
			{
				foreach (Component c in o.m_Components.ToArray())
				{
					if (c.m_Destroyed)
						continue;
					if (c.m_Awoken && c.IsOn)
						Message(c, "OnDisable");
					if (c is MonoBehaviour)
						StopCoroutines((MonoBehaviour)c);
				}
			}
		}

		// The object and its descendants that are active themselves (an inactive one hides its subtree).
		static void Subtree(Transform t, List<GameObject> list)
		{
			if (!t.m_GameObject.m_ActiveSelf)
				return;
			list.Add(t.m_GameObject);
			foreach (Transform child in t.m_Children.ToArray())
				Subtree(child, list);
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_Coroutines)
			{
				if (ReferenceEquals(co.m_Owner, owner))
					co.m_Done = true;
			}
		}

		internal static void DestroyGameObject(GameObject go)
		{
			List<GameObject> all = new List<GameObject>();
			AllOf(go.transform, all);
			bool active = !go.m_Asset && go.activeInHierarchy;
			List<GameObject> wasActive = new List<GameObject>();
			if (active)
				Subtree(go.transform, wasActive);
			foreach (GameObject o in wasActive)
			{
				foreach (Component c in o.m_Components.ToArray())
				{
					if (!c.m_Destroyed && c.m_Awoken && c.IsOn)
						Message(c, "OnDisable");
				}
			}
			foreach (GameObject o in all)
			{
				foreach (Component c in o.m_Components.ToArray())
				{
					if (!c.m_Destroyed && c.m_Awoken && !o.m_Asset)
						Message(c, "OnDestroy");
				}
			}
			foreach (GameObject o in all)
			{
				o.m_Destroyed = true;
				foreach (Component c in o.m_Components)
				{
					c.m_Destroyed = true;
					if (c is MonoBehaviour)
						StopCoroutines((MonoBehaviour)c);
				}
			}
			go.transform.SetParentRaw(null);
		}

		static void AllOf(Transform t, List<GameObject> list)
		{
			list.Add(t.m_GameObject);
			foreach (Transform child in t.m_Children)
				AllOf(child, list);
		}

		internal static void DestroyComponent(Component c)
		{
			if (c is Transform)
			{
				Debug.LogError("Can't destroy Transform component of " + c.name);
				return;
			}
			GameObject go = c.m_GameObject;
			if (!go.m_Asset && c.m_Awoken)
			{
				if (c.IsOn && go.activeInHierarchy)
					Message(c, "OnDisable");
				Message(c, "OnDestroy");
			}
			c.m_Destroyed = true;
			go.m_Components.RemoveAll(x => ReferenceEquals(x, c));
			if (c is MonoBehaviour)
				StopCoroutines((MonoBehaviour)c);
		}

		// ---- messages by reflection ----

		static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

		// The most derived method of that name (any access) taking that many parameters, or null.
		static MethodInfo Find(Type type, string name, int parameters)
		{
			(Type, string, int) key = (type, name, parameters);
			MethodInfo found;
			if (s_Methods.TryGetValue(key, out found))
				return found;
			for (Type t = type; t != null && found == null && t != typeof(Object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition)
					{
						found = m;
						break;
					}
				}
			}
			s_Methods[key] = found;
			return found;
		}

		// Sends a message without arguments (Awake, Start, Update...); returns what the method returned.
		internal static object Message(Component c, string name)
		{
			MethodInfo m = Find(c.GetType(), name, 0);
			return m == null ? null : Invoke(c, m, null);
		}

		// SendMessage: the one-parameter method when there is a value (converted from a string if need be), else the one without.
		internal static bool Send(Component c, string name, object value)
		{
			MethodInfo with = Find(c.GetType(), name, 1), without = Find(c.GetType(), name, 0);
			if (with != null && (value != null || without == null))
			{
				object arg;
				try
				{
					arg = Convert(value, with.GetParameters()[0].ParameterType);
				}
				catch (Exception e)
				{
					Report(e);
					return true;
				}
				Invoke(c, with, new object[] { arg });
				return true;
			}
			if (without != null)
			{
				Invoke(c, without, null);
				return true;
			}
			return false;
		}

		static object Convert(object value, Type type)
		{
			if (value == null)
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type.IsInstanceOfType(value))
				return value;
			string s = value as string;
			if (s != null)
			{
				if (type.IsEnum)
					return Enum.Parse(type, s);
				return System.Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
			}
			return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		static object Invoke(Component c, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
			}
			catch (Exception e)
			{
				Report(e);
			}
			return null;
		}
	}
}

// Stand-in for Unity's engine: Input, KeyCode, PlayerPrefs, Application, Debug, Screen, SystemInfo and the Android bridge (AndroidJavaClass, AndroidJavaObject).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	/// <summary>What the host set for the current frame (Host.SetMouse, Host.PressKey, Host.SetAcceleration).</summary>
	public static class Input
	{
		public static Vector3 mousePosition
		{
			get { return Host.s_MousePosition; }
		}

		public static Vector3 acceleration
		{
			get { return Host.s_Acceleration; }
		}

		public static bool GetKey(KeyCode key)
		{
			return Host.s_Keys.Contains(key);
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && (Host.s_MouseHeld || Host.s_MouseDown);
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && Host.s_MouseUp;
		}
	}

	/// <summary>Ints and strings kept in PlayerPrefs.txt in the save folder, one line a key: type, key and value, escaped; written at every change.</summary>
	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> s_Values;

		static string FilePath
		{
			get { return Path.Combine(Host.DataPath, "PlayerPrefs.txt"); }
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values != null)
					return s_Values;
				s_Values = new Dictionary<string, object>();
				string file = FilePath;
				if (File.Exists(file))
				{
					foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
					{
						string[] parts = line.Split('\t');
						if (parts.Length != 3)
							continue;
						string key = Unescape(parts[1]);
						if (parts[0] == "i")
							s_Values[key] = int.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture);
						else if (parts[0] == "s")
							s_Values[key] = Unescape(parts[2]);
					}
				}
				return s_Values;
			}
		}

		static void Write()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Values)
			{
				if (kv.Value is int)
					sb.Append("i\t").Append(Escape(kv.Key)).Append('\t').Append(((int)kv.Value).ToString(System.Globalization.CultureInfo.InvariantCulture)).Append('\n');
				else
					sb.Append("s\t").Append(Escape(kv.Key)).Append('\t').Append(Escape((string)kv.Value)).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else
				{
					sb.Append(c);
				}
			}
			return sb.ToString();
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
			Write();
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value ?? "";
			Write();
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
			Write();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Write();
		}
	}

	public static class Application
	{
		public static string persistentDataPath
		{
			get { return Host.DataPath; }
		}

		/// <summary>Sends OnApplicationQuit to the scene, once, as Unity's player does before it ends; asks the host to end (Host.QuitRequested).</summary>
		public static void Quit()
		{
			if (!Host.QuitRequested)
				Host.Broadcast("OnApplicationQuit");
			Host.SetQuitRequested();
		}
	}

	/// <summary>Writes to standard error.</summary>
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Error.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.Error.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + message);
		}
	}

	public static class Screen
	{
		public static int width
		{
			get { return 720; }
		}

		public static int height
		{
			get { return 1280; }
		}
	}

	public static class SystemInfo
	{
		/// <summary>A GUID made once and kept in device_id.txt in the save folder.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				string file = Path.Combine(Host.DataPath, "device_id.txt");
				if (File.Exists(file))
				{
					string id = File.ReadAllText(file).Trim();
					if (id.Length > 0)
						return id;
				}
				string made = Guid.NewGuid().ToString("N");
				File.WriteAllText(file, made);
				return made;
			}
		}
	}

	/// <summary>A Java object of the phone; the activity (UnityPlayer's currentActivity) answers the game's calls.</summary>
	public class AndroidJavaObject
	{
		readonly string m_ClassName;

		internal AndroidJavaObject(string className)
		{
			m_ClassName = className;
		}

		public T GetStatic<T>(string fieldName)
		{
			if (fieldName == "currentActivity" && typeof(T).IsAssignableFrom(typeof(AndroidJavaObject)))
				return (T)(object)new AndroidJavaObject("activity");
			Debug.Log("[android] " + m_ClassName + "." + fieldName + " is not known");
			return default(T);
		}

		/// <summary>The activity: Pay(goodID, object, method) says which good the pay dialog asks for and answers "3" (not paid);
		/// OnExitGame(object, method) says the exit dialog would open and answers "1" (quit), each to that object's method on the
		/// next frame; OnMoreGameClicked() says the page would open.</summary>
		public void Call(string methodName, params object[] args)
		{
			if (m_ClassName == "activity" && methodName == "Pay" && args.Length >= 3)
			{
				Console.Out.WriteLine("[activity] pay " + args[0]);
				Answer(args[1] as string, args[2] as string, "3");
			}
			else if (m_ClassName == "activity" && methodName == "OnExitGame" && args.Length >= 2)
			{
				Console.Out.WriteLine("[activity] exit dialog would open");
				Answer(args[0] as string, args[1] as string, "1");
			}
			else if (m_ClassName == "activity" && methodName == "OnMoreGameClicked")
				Console.Out.WriteLine("[activity] more games page would open");
			else
				Debug.Log("[android] " + m_ClassName + "." + methodName + "(" + string.Join(", ", args) + ")");
		}

		static void Answer(string objectName, string method, string answer)
		{
			Host.NextFrame(() =>
			{
				GameObject go = GameObject.Find(objectName);
				if (go != null)
					go.SendMessage(method, answer);
				else
					Debug.LogWarning("[activity] no object " + objectName + " for " + method);
			});
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}

namespace UnityEngine
{
	/// <summary>Game time: every frame lasts 1/30 s.</summary>
	public static class Time
	{
		public static float deltaTime { get { return 1f / 30f; } }
	}
}

// Stand-in for Unity's engine: Component, Behaviour, MonoBehaviour and coroutines (run on game time).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal bool m_Awoken;
		internal bool m_Started;
		internal int m_Born;

		public GameObject gameObject
		{
			get { return m_GameObject; }
		}

		public Transform transform
		{
			get { return m_GameObject.transform; }
		}

		public Collider collider
		{
			get { return m_GameObject.collider; }
		}

		public override string name
		{
			get { return m_GameObject.name; }
			set { m_GameObject.name = value; }
		}

		public string tag
		{
			get { return m_GameObject.tag; }
			set { m_GameObject.tag = value; }
		}

		// Whether OnEnable/Start/Update apply (Behaviours: their enabled flag).
		internal virtual bool IsOn
		{
			get { return true; }
		}

		public T GetComponent<T>()
		{
			return m_GameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return m_GameObject.GetComponent(type);
		}

		public T GetComponentInChildren<T>()
		{
			return m_GameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return m_GameObject.GetComponentsInChildren<T>(includeInactive);
		}

		/// <summary>This object first, then its parents; only components on active objects.</summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.m_Parent)
			{
				if (!t.m_GameObject.activeInHierarchy)
					continue;
				T c = t.m_GameObject.GetComponent<T>();
				if (c != null)
					return c;
			}
			return default(T);
		}
	}

	public class Behaviour : Component
	{
		[SerializeField]
		bool m_Enabled = true;

		/// <summary>Setting it on an active object sends OnEnable or OnDisable.</summary>
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				if (m_Awoken && !m_Destroyed && !m_GameObject.m_Asset && m_GameObject.activeInHierarchy)
					Host.Message(this, value ? "OnEnable" : "OnDisable");
			}
		}

		internal override bool IsOn
		{
			get { return m_Enabled; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs the body up to its first yield now, the rest on later frames.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Begin(routine, null);
		}

		/// <summary>Starts the coroutine method of that name (any access), with one argument if given.</summary>
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			MethodInfo method = null;
			for (Type t = GetType(); t != null && method == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == methodName && m.GetParameters().Length == (value == null ? 0 : 1))
						method = m;
				}
			}
			if (method == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine;
			try
			{
				routine = (IEnumerator)method.Invoke(this, value == null ? null : new object[] { value });
			}
			catch (TargetInvocationException e)
			{
				Host.Report(e.InnerException);
				return null;
			}
			return Begin(routine, methodName);
		}

		Coroutine Begin(IEnumerator routine, string methodName)
		{
			if (routine == null)
				return null;
			if (!m_GameObject.activeInHierarchy || m_GameObject.m_Asset)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(this, routine, methodName);
			Host.s_Coroutines.Add(co);
			co.Step();
			return co;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in Host.s_Coroutines)
			{
				if (co.m_Owner == this && co.m_MethodName == methodName)
					co.m_Done = true;
			}
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in Host.s_Coroutines)
			{
				if (co.m_Owner == this && ReferenceEquals(co.m_Root, routine))
					co.m_Done = true;
			}
		}

		public void StopAllCoroutines()
		{
			Host.StopCoroutines(this);
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>A running coroutine: a stack of enumerators (nested ones run inside) and what it waits for.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Frame, Seconds, EndOfFrame, Other }

		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Root;
		internal readonly string m_MethodName;
		internal bool m_Done;
		readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal Wait m_Wait;
		internal int m_Frame;        // the first frame it may resume in
		double m_Time;               // WaitForSeconds: the game time to wait for (reached in the frame that ends at or after it)
		Coroutine m_Other;           // a coroutine it waits for

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_Owner = owner;
			m_Root = routine;
			m_MethodName = methodName;
			m_Stack.Push(routine);
		}

		/// <summary>Whether it may go on in the current frame's coroutine phase (endOfFrame: the end-of-frame phase).</summary>
		internal bool Due(int frame, bool endOfFrame)
		{
			if (m_Done || frame < m_Frame)
				return false;
			if (endOfFrame)
				return m_Wait == Wait.EndOfFrame;
			switch (m_Wait)
			{
				case Wait.Seconds:
					return (Host.s_Ticks + 1) / 30.0 >= m_Time - 1e-6;
				case Wait.Other:
					return m_Other.m_Done;
				case Wait.EndOfFrame:
					return false;
				default:
					return true;
			}
		}

		internal void Step()
		{
			while (!m_Done)
			{
				IEnumerator top = m_Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					m_Done = true;
					Host.Report(e);
					return;
				}
				if (m_Done)
					return;
				if (!more)
				{
					m_Stack.Pop();
					if (m_Stack.Count == 0)
						m_Done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					m_Stack.Push((IEnumerator)y);
					continue;
				}
				int current = Host.CurrentFrame;
				m_Frame = current + 1;
				m_Wait = Wait.Frame;
				if (y is WaitForSeconds)
				{
					m_Wait = Wait.Seconds;
					m_Time = Host.s_Ticks / 30.0 + ((WaitForSeconds)y).m_Seconds;
				}
				else if (y is WaitForEndOfFrame)
				{
					m_Wait = Wait.EndOfFrame;
					if (Host.s_InFrame && !Host.s_EndOfFrame)
						m_Frame = current;
				}
				else if (y is Coroutine)
				{
					m_Wait = Wait.Other;
					m_Other = (Coroutine)y;
				}
				return;
			}
		}
	}
}

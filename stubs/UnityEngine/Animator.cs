// Stand-in for Unity's engine: Animator, Animation and AnimationClip (named states with a length and
// timed events listed in the view; nothing is drawn).
using System;

namespace UnityEngine
{
	/// <summary>An event of a state: at `time` seconds, SendMessage(method, argument) to the Animator's object (no argument if empty).</summary>
	[Serializable]
	public class AnimEvent
	{
		public float time;
		public string method;
		public string argument;
	}

	/// <summary>A state of an Animator; its events are listed in time order.</summary>
	[Serializable]
	public class AnimatorState
	{
		public string name;
		public float length;
		public AnimEvent[] events;
	}

	public class Animator : Behaviour
	{
		public AnimatorState[] states;
		public string defaultState;

		AnimatorState m_State;
		int m_Frame;
		int m_NextEvent;
		int m_Plays;

		/// <summary>Starts the named state at time 0; its events come on the following frames.</summary>
		public void Play(string stateName)
		{
			m_State = null;
			m_Plays++;
			if (states != null)
			{
				foreach (AnimatorState state in states)
				{
					if (state != null && state.name == stateName)
					{
						m_State = state;
						break;
					}
				}
			}
			if (m_State == null)
				Debug.LogWarning("Animator on " + gameObject.name + ": no state " + stateName);
			m_Frame = 0;
			m_NextEvent = 0;
		}

		// As in Unity, an Animator starts over from its default state each time it is enabled.
		void OnEnable()
		{
			if (!string.IsNullOrEmpty(defaultState))
				Play(defaultState);
		}

		void Update()
		{
			if (m_State == null)
				return;
			m_Frame++;
			int plays = m_Plays;
			AnimEvent[] events = m_State.events ?? new AnimEvent[0];
			while (plays == m_Plays && m_NextEvent < events.Length && events[m_NextEvent].time <= m_Frame / 30f + 0.0001f)
			{
				AnimEvent e = events[m_NextEvent++];
				if (string.IsNullOrEmpty(e.argument))
					gameObject.SendMessage(e.method);
				else
					gameObject.SendMessage(e.method, e.argument);
			}
			if (plays == m_Plays && m_State != null && m_NextEvent >= events.Length && m_Frame / 30f + 0.0001f >= m_State.length)
				m_State = null;
		}
	}

	/// <summary>A clip with only a length in seconds (set in a view: {length = 1}).</summary>
	public class AnimationClip : Object
	{
		public float length;
	}

	/// <summary>The legacy Animation: the game reads only its clip.</summary>
	public class Animation : Behaviour
	{
		public AnimationClip clip;
	}
}

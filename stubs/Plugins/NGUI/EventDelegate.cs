// Stand-in for NGUI (callbacks): EventDelegate, a code callback or a method named on a target object.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	// Set in views: the method of that name on target, given parameter when it takes one argument.
	public MonoBehaviour target;
	public string methodName;
	public UnityEngine.Object parameter;

	[NonSerialized]
	Callback mCallback;

	public EventDelegate()
	{
	}

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public void Execute()
	{
		if (mCallback != null)
		{
			mCallback();
			return;
		}
		if (target == null || string.IsNullOrEmpty(methodName))
		{
			return;
		}
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		for (Type type = target.GetType(); type != null; type = type.BaseType)
		{
			foreach (MethodInfo method in type.GetMethods(flags | BindingFlags.DeclaredOnly))
			{
				if (method.Name != methodName)
				{
					continue;
				}
				int count = method.GetParameters().Length;
				if (count == 0)
				{
					method.Invoke(target, null);
					return;
				}
				if (count == 1)
				{
					object arg = parameter;
					Component component = parameter as Component;
					if (component != null && method.GetParameters()[0].ParameterType == typeof(GameObject))
					{
						arg = component.gameObject;
					}
					method.Invoke(target, new object[] { arg });
					return;
				}
			}
		}
		Debug.LogWarning("EventDelegate: no method " + methodName + " on " + target.GetType().Name);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		EventDelegate del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
		{
			return;
		}
		// A copy, as a callback may change the list.
		foreach (EventDelegate del in list.ToArray())
		{
			if (del != null)
			{
				del.Execute();
			}
		}
	}
}

// Stand-in for NGUI (input): UIEventListener, the per-object click delegate.
using System;
using UnityEngine;

// The host calls onClick on a tap (then sends the OnClick message), so this class has no OnClick of its own.
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	[NonSerialized]
	public VoidDelegate onClick;

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null)
		{
			listener = go.AddComponent<UIEventListener>();
		}
		return listener;
	}
}

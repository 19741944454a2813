/*
 * Runs a delegate once after a delay. Init stores the callback and its argument and starts the
 * wait; the component then destroys itself before invoking the callback.
 */
using UnityEngine;
using System.Collections;

public class CoroutineTools : MonoBehaviour
{
	public delegate void CoroutineDelegate(Object callBackArg1);

	public CoroutineDelegate m_Delegate;
	Object m_CallBackArg1;

	public void Init(CoroutineDelegate coroutineDelegate, float waitTimes, Object callBackArg1 = null)
	{
		this.m_Delegate = coroutineDelegate;
		this.m_CallBackArg1 = callBackArg1;
		StartCoroutine(BeginCoroutine(waitTimes));
	}
	
	IEnumerator BeginCoroutine(float waitTimes)
	{
		yield return new WaitForSeconds(waitTimes);
		Object.DestroyImmediate(gameObject.GetComponent<CoroutineTools>());
		if (m_Delegate != null)
		{
			m_Delegate(m_CallBackArg1);
		}
	}
}

// Stand-in for China Mobile's billing plugin: CmBillingAndroid, which answers every bill unpaid.
using System.Collections;
using UnityEngine;

public class CmBillingAndroid
{
	// The code sent to the callback: 3 = payment failed (1 success, 2 cancel, 0 unknown).
	const string FailedAnswer = "3";

	static CmBillingAndroid mInstance;

	public static CmBillingAndroid Instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = new CmBillingAndroid();
			}
			return mInstance;
		}
	}

	public void InitializeApp()
	{
		Debug.Log("CmBillingAndroid.InitializeApp");
	}

	public void InitializeApp(string gameName, string provider, string serviceTel, string loginNo, string callBackObjName, string callBackFunName)
	{
		Debug.Log("CmBillingAndroid.InitializeApp " + gameName + " " + provider + " " + serviceTel + " " + loginNo + " " + callBackObjName + " " + callBackFunName);
	}

	public bool IsMusicEnabled()
	{
		return true;
	}

	// Never pays: on the next frame sends callBackFunName("3") to the object named callBackObjName.
	public void DoBilling(bool useSms, bool isRepeated, string goodID, string cpParam, string callBackObjName, string callBackFunName)
	{
		Debug.Log("CmBillingAndroid.DoBilling " + goodID + " -> unpaid");
		GameObject host = new GameObject("CmBillingAndroid");
		CmBillingAnswer answer = host.AddComponent<CmBillingAnswer>();
		answer.StartCoroutine(answer.Answer(callBackObjName, callBackFunName, FailedAnswer));
	}
}

// Delivers one billing answer a frame later, then removes itself.
public class CmBillingAnswer : MonoBehaviour
{
	public IEnumerator Answer(string objectName, string method, string code)
	{
		yield return null;
		GameObject target = GameObject.Find(objectName);
		if (target != null)
		{
			target.SendMessage(method, code);
		}
		else
		{
			Debug.LogWarning("CmBillingAndroid: no object " + objectName);
		}
		Destroy(gameObject);
	}
}

/*
 * Adapts CarrierIAPBase to the CmBillingAndroid singleton. Both InitIAP overloads call its
 * InitializeApp and return true, and the music check only logs the setting it reports. Pay starts
 * billing for a goods id, passing the callback object and function names on unchanged.
 */
using UnityEngine;

public class ChinaMobileIAP : CarrierIAPBase {
    public ChinaMobileIAP() { }

    public override bool InitIAP() {
        CmBillingAndroid.Instance.InitializeApp();
        return true;
    }

    public override void CheckGameBackgroundMusic() {
        //检测背景音开关
        if (CmBillingAndroid.Instance.IsMusicEnabled()) {
            Debug.Log("IsMusicEnabled=true");
        } else {
            Debug.Log("IsMusicEnabled=false");
        }
    }

    public override bool InitIAP(string gameName, string provider, string serviceTel, string loginNo, string callBackObjName, string callBackFunName) {
        CmBillingAndroid.Instance.InitializeApp(gameName, provider, serviceTel, loginNo, callBackObjName, callBackFunName);
        return true;
    }

    public override void Pay(string goodID, string callBackObjName, string callBackFunName) {
        CmBillingAndroid.Instance.DoBilling(true, true, goodID, string.Empty, callBackObjName, callBackFunName);
    }
}

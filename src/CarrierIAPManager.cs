/*
 * Wraps a single carrier billing implementation in a singleton. The constructor picks
 * ChinaMobileIAP when BallGameDefine.CarrierCode is 1. It then runs the parameterless InitIAP,
 * followed by the background music check. With any other code no implementation is set, and the
 * guarded methods return false or do nothing.
 */
using UnityEngine;

public class CarrierIAPManager : CarrierIAPInterface {

    private CarrierIAPBase CarrierIAP;

    private CarrierIAPManager() {
        if (BallGameDefine.CarrierCode == 1) {
            CarrierIAP = new ChinaMobileIAP();
        }
        InitIAP();

        CheckGameBackgroundMusic();
    }
    public static CarrierIAPManager m_Manager = new CarrierIAPManager();
    public static CarrierIAPManager Instance {
        get {
            if (null == m_Manager) {
                Game.LogError("CarrierIAPManager is Null");
                m_Manager = new CarrierIAPManager();
            }
            return m_Manager;
        }
    }

    public bool InitIAP() {
        return CarrierIAP != null && CarrierIAP.InitIAP();
    }
    public void CheckGameBackgroundMusic() {
        if (CarrierIAP != null) CarrierIAP.CheckGameBackgroundMusic();
    }
    public bool InitIAP(string gameName, string provider, string serviceTel, string loginNo, string callBackObjName, string callBackFunName) {
        return CarrierIAP != null && CarrierIAP.InitIAP(gameName, provider, serviceTel, loginNo, callBackObjName, callBackFunName);
    }
    /// <summary>
    /// Unlike the other forwarding methods, this one expects CarrierIAP to be set, which happens
    /// only when CarrierCode is 1.
    /// </summary>
    public void Pay(string goodID, string callBackObjName, string callBackFunName) {
        CarrierIAP.Pay(goodID, callBackObjName, callBackFunName);
    }
}

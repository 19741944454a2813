/*
 * Declares what a carrier billing back end must provide; CarrierIAPManager holds one subclass
 * instance and forwards its calls to it.
 */
using UnityEngine;

public abstract class CarrierIAPBase : CarrierIAPInterface {
    public abstract bool InitIAP();

    public abstract void CheckGameBackgroundMusic();

    public abstract bool InitIAP(string gameName, string provider, string serviceTel, string loginNo, string callBackObjName, string callBackFunName);

    public abstract void Pay(string goodID, string callBackObjName, string callBackFunName);
}

/// <summary>
/// Pay and the long InitIAP overload name their callback by object and method strings, not
/// delegates.
/// </summary>
public interface CarrierIAPInterface
{
    bool InitIAP();
    bool InitIAP(string gameName, string provider, string serviceTel, string loginNo, string callBackObjName, string callBackFunName);

    void CheckGameBackgroundMusic();

    void Pay(string goodID, string callBackObjName, string callBackFunName);
}

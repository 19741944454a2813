/// <summary>
/// Analytics event ids of the level result, numbered after UMengAnalyticsInterface.SupportEvent's.
/// </summary>
public class AnalyticsDefine
{
    public enum EventDefine
    {
        ClearanceSucceed = 101,
        ClearanceFailure,
    }
}

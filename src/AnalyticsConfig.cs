/// <summary>
/// Analytics event ids of the props used in a level, numbered after AnalyticsDefine's.
/// </summary>
public class AnalyticsConfig
{
    public enum Channel
    {
        CrossProps = 201,
        BombProps,
        RandomProps,
    }
}

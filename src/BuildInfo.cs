public static class BuildInfo
{
    public const int VERSION = 1;

    public static PlatformId Platform
    {
        get
        {
#if UNITY_IOS
            return PlatformId.IOS;
#else
            return PlatformId.Android;
#endif
        }
    }

    public static string PlatformString { get { return Platform.ToString(); } }
}

public enum PlatformId
{
    IOS,
    Android
}

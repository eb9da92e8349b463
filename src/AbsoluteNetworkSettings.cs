/// <summary>
/// Holds one global network version string, 1.0 by default; only the first SetAbsoluteVersion call
/// changes it, and later calls are ignored.
/// </summary>
public class AbsoluteNetworkSettings
{
    private static string absoluteNetworkVersion = "1.0";
    public static bool isSet;

    public static void SetAbsoluteVersion(string networkVersion)
    {
        if(isSet == false)
        {
            absoluteNetworkVersion = networkVersion;
            isSet = true;
        }
    }

    public static string GetNetworkVersion()
    {
        return absoluteNetworkVersion;
    }
}

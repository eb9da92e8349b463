/// <summary>
/// The logged-in GameSparks player; null until GameSparksDeviceLogin succeeds.
/// </summary>
public static class GameSparksPlayerData
{
    public static string playerID;
}

/// <summary>
/// Tracks how many times an unrecognized id and data pair was requested.
/// </summary>
public class UnknownBlock
{
    public readonly int MinecraftId;
    public readonly int MinecraftData;
    public int TimesRequested;

    public UnknownBlock(int MinecraftId, int MinecraftData, int TimesRequested = 1)
    {
        this.MinecraftId = MinecraftId;
        this.MinecraftData = MinecraftData;
        this.TimesRequested = TimesRequested;
    }

    public override string ToString()
    {
        // Formats a bullet line, e.g. " • 5:2 ✕ 3" for id 5, data 2, three requests.
        return string.Format(" • {1}:{2} ✕ {0}", TimesRequested, MinecraftId, MinecraftData);
    }
}

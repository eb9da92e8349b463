/// <summary>
/// Holds one character snapshot per slot, sized by its constructor argument.
/// </summary>
public class AllCharactersSnapshot : Snapshot
{
    public Snapshot[] characterSnapshot;

    public AllCharactersSnapshot(int maxChars)
    {
        characterSnapshot = new Snapshot[maxChars];
    }
}

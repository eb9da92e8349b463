/// <summary>
/// Match end screen contract: earned coins and ether as ints, result images, and a Continue action.
/// </summary>
public interface IHudMatchEnd
{
    bool redraw { get; set; }
    int coinText { get; }
    int etherText { get; }
    EndMatchImage[] endMatchImages { get; }

    void Continue();
}

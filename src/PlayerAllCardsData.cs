/// <summary>
/// Level and collected count of every deck card, parallel to the deck order.
/// </summary>
public class PlayerAllCardsData
{
    public int[] cardsLevel;
    public int[] cardsCollected;
}

/// <summary>
/// One shop offer: coinsToGive coins for medalsToAsk medals.
/// </summary>
[System.Serializable]
public class CoinsPerMedalTransaction
{
    public int transactionId;
    public int coinsToGive;
    public int medalsToAsk;
}

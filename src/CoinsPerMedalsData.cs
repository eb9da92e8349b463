/*
 * Asset holding a list of coin-for-medal transactions, looked up by id.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CoinsPerMedalData", menuName = "Coins Per Medal Data", order = 1)]
public class CoinsPerMedalsData : ScriptableObject
{
    public CoinsPerMedalTransaction[] transactions;

    public CoinsPerMedalTransaction GetTransactionById(int id)
    {
        for (int i = 0; i < transactions.Length; i++)
            if (transactions[i].transactionId == id)
                return transactions[i];
        
        // A miss returns id -1 with zero amounts rather than null. If ids repeat, the first entry
        // wins.
        return new CoinsPerMedalTransaction
        {
            transactionId = -1,
            coinsToGive = 0,
            medalsToAsk = 0
        };
    }
}

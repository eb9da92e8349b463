/*
 * Runs a test scene that grants card rewards many times and shows the running totals per card.
 * Start reads the deck from the card database already in ServiceLocator, sorts it by reward type
 * and then rarity, clones each card with zero collectables, spawns a TestCard for each, and fills
 * per-type rarity counts. WinCards asks the rewards manager for earned card ids and quantities for
 * arenaToRun, adds each quantity to the matching clone through cardsMap, and builds a text report.
 * The batch and single-round buttons spawn that report as a result line and log it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class RewardsTestController : MonoBehaviour
{
    private int testsToRun = 100;
    /// <summary>
    /// Stays 0 until OnEndArenaEdit accepts a positive value.
    /// </summary>
    private int arenaToRun;
    private List<Text> allResults = new List<Text>();

    public TestCard cardPrefab;
    public Transform cardsHolder;

    private CardData[] allCards;
    private TestCard[] allGraphicCards;

    public InputField arenaInput;
    public InputField testsInput;

    public Text rangeSummary;
    public Text meleeSummary;
    public Text tankSummary;
    public Text spellsSummary;

    public Text resultsPrefab;
    public Transform resultsHolder;

    private Dictionary<int, int> cardsMap;

    private void Start()
    {
        // Uses whatever database is already in ServiceLocator, so it must be set before this Start
        // runs.
        List<CardData> sortedAllCards = new List<CardData>(ServiceLocator.cardDatabase.GetDeck());
        sortedAllCards.Sort((a, b) =>
        {
            var aRewardType = CardRewardsManager.GetRewardedCardType(a);
            var bRewardType = CardRewardsManager.GetRewardedCardType(b);
            int aValue = (int)aRewardType;
            int bValue = (int)bRewardType;
            if (aValue < bValue)
            {
                return -1;
            }
            if (aValue > bValue)
            {
                return 1;
            }
            // When reward types are equal, rarity order decides.
            return ((int)a.rarity).CompareTo((int)b.rarity);
        });

        CardData[] originalCards = sortedAllCards.ToArray();

        allCards = new CardData[originalCards.Length];
        allGraphicCards = new TestCard[originalCards.Length];
        cardsMap = new Dictionary<int, int>();

        int[] rangeCardsRarity = new int[4];
        int[] meleeCardsRarity = new int[4];
        int[] tankCardsRarity = new int[4];
        int[] spellsCardsRarity = new int[4];

        for (int i = 0; i < allCards.Length; i++)
        {
            allCards[i] = Instantiate(originalCards[i]);
            allCards[i].collectables = 0;
            // Dictionary.Add throws ArgumentException on a repeated id, so every card id in the
            // deck must be unique or Start stops here.
            cardsMap.Add(allCards[i].id, i);
            TestCard instantiatedCard = Instantiate(cardPrefab);
            instantiatedCard.InitWithCard(allCards[i]);
            // Local position and scale are not reset after parenting, so the layout depends on the
            // prefab and the holder.
            instantiatedCard.transform.SetParent(cardsHolder);
            allGraphicCards[i] = instantiatedCard;
            switch (CardRewardsManager.GetRewardedCardType(allCards[i]))
            {
                case RewardedCardType.Range:
                    // Rarity must be 0 to 3, because it indexes a four-slot array; any other value
                    // throws IndexOutOfRangeException.
                    rangeCardsRarity[(int)allCards[i].rarity]++;
                    break;
                case RewardedCardType.Melee:
                    meleeCardsRarity[(int)allCards[i].rarity]++;
                    break;
                case RewardedCardType.Tank:
                    tankCardsRarity[(int)allCards[i].rarity]++;
                    break;
                case RewardedCardType.Spell:
                    spellsCardsRarity[(int)allCards[i].rarity]++;
                    break;
                default:
                    break;
            }

            // Rewritten on every pass, so the final pass leaves the complete counts.
            rangeSummary.text = string.Format("Range: {0}xC {1}xU {2}xR {3}xL",
                rangeCardsRarity[0], rangeCardsRarity[1], rangeCardsRarity[2], rangeCardsRarity[3]);
            meleeSummary.text = string.Format("Melee: {0}xC {1}xU {2}xR {3}xL",
                meleeCardsRarity[0], meleeCardsRarity[1], meleeCardsRarity[2], meleeCardsRarity[3]);
            tankSummary.text = string.Format("Tank: {0}xC {1}xU {2}xR {3}xL",
                tankCardsRarity[0], tankCardsRarity[1], tankCardsRarity[2], tankCardsRarity[3]);
            spellsSummary.text = string.Format("Spell: {0}xC {1}xU {2}xR {3}xL",
                spellsCardsRarity[0], spellsCardsRarity[1], spellsCardsRarity[2], spellsCardsRarity[3]);
        }
    }

    public void OnResetPressed()
    {
        for (int i = 0; i < allCards.Length; i++)
        {
            allCards[i].collectables = 0;
            allGraphicCards[i].UpdateCards();
        }
    }

    public void OnStartTestPressed()
    {
        for (int i = 0; i < testsToRun; i++)
        {
            StringBuilder newResult = new StringBuilder("\n---- Run [" + (i + 1) + "] ----\n");
            WinCards(newResult);
            CreateResult(newResult.ToString());
            Debug.Log(newResult.ToString());
        }
    }

    private void WinCards(StringBuilder str)
    {
        int[] cardIds;
        int[] cardQuantities;
        // The ids and quantities come back as parallel out arrays; if either one is null, no card
        // changes and str keeps only its header.
        ServiceLocator.cardRewardsManager.GetEarnedCardsIdsAndQuantities(arenaToRun, allCards, out cardIds, out cardQuantities);
        if (cardIds != null && cardQuantities != null)
        {
            int totalCollectablesWon = 0;
            // For example, quantities {2, 4, 1} give "Cards Earned [7] with [3] different".
            for (int i = 0; i < cardQuantities.Length; i++)
            {
                totalCollectablesWon += cardQuantities[i];
            }
            str.AppendFormat("Cards Earned [{0}] with [{1}] different:", totalCollectablesWon, cardIds.Length);


            for (int i = 0; i < cardIds.Length; i++)
            {
                // Each returned id resolves to its slot through cardsMap; an unknown id throws
                // KeyNotFoundException, and cardQuantities must be at least as long as cardIds.
                var cardIndex = cardsMap[cardIds[i]];
                allCards[cardIndex].collectables += cardQuantities[i];
                allGraphicCards[cardIndex].UpdateCards();
                str.AppendFormat("\nName:{0} x {1}, NewTotal:{2}",
                    allCards[cardIndex].name,
                    cardQuantities[i],
                    allCards[cardIndex].collectables);
            }
        }
    }

    public void OnWinOneRoundPressed()
    {
        StringBuilder newResult = new StringBuilder();
        // Unlike batch runs, this report has no run header.
        WinCards(newResult);
        Debug.Log(newResult.ToString());
        CreateResult(newResult.ToString());
    }

    private void CreateResult(string data)
    {
        Text newResult = Instantiate(resultsPrefab);
        newResult.text = data;
        newResult.transform.SetParent(resultsHolder);
        // Kept so OnClearResultsPressed can destroy it.
        allResults.Add(newResult);
    }

    public void OnClearResultsPressed()
    {
        for (int i = 0; i < allResults.Count; i++)
        {
            Destroy(allResults[i].gameObject);
        }
        // Clearing removes only the report lines; card totals stay until OnResetPressed.
        allResults.Clear();
    }

    public void OnEndTestEdit(string newTests)
    {
        var value = 0;
        // Text that does not parse is ignored; zero or a negative number restores the previous
        // value in the field.
        if (int.TryParse(newTests, out value))
        {
            if (value > 0)
            {
                testsToRun = value;
            }
            else
            {
                testsInput.text = testsToRun.ToString();
            }
        }
    }

    public void OnEndArenaEdit(string newArena)
    {
        var value = 0;
        if (int.TryParse(newArena, out value))
        {
            if (value > 0)
            {
                arenaToRun = value;
            }
            else
            {
                arenaInput.text = arenaToRun.ToString();
            }
        }
    }
}
